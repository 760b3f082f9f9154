-- Stand-in for the Bizgaze/Unibase platform: the platform tables that the jobs read and write (SQLite).
CREATE TABLE unibase_tenants (tenantid INTEGER PRIMARY KEY, tenantname TEXT, parenttenantid INTEGER DEFAULT 0, adminuserid INTEGER DEFAULT 0, sourceid INTEGER DEFAULT 0);
CREATE TABLE unibase_settings (settingname TEXT PRIMARY KEY, settingvalue TEXT);
CREATE TABLE unibase_installedapps (installedappid INTEGER PRIMARY KEY, uniqueid TEXT, appname TEXT, tablename TEXT, pkcolumn TEXT);
CREATE TABLE unibase_stagestatus (stagestatusid INTEGER PRIMARY KEY, refstatusid INTEGER DEFAULT 0, stagestatusname TEXT);
CREATE TABLE unibase_stages (stageid INTEGER PRIMARY KEY, stagename TEXT, stagestatusid INTEGER DEFAULT 0, installedappid INTEGER DEFAULT 0);
CREATE TABLE unibase_stagechanges (stagechangeid INTEGER PRIMARY KEY, installedappid INTEGER, versionguid TEXT, oldstageid INTEGER, stageid INTEGER, stoploop INTEGER DEFAULT 0);
CREATE TABLE unibase_syncsettings (syncsettingid INTEGER PRIMARY KEY, sourceid INTEGER, value TEXT, refid INTEGER DEFAULT 0, refguid TEXT);
CREATE TABLE unibase_integrationrequests (integrationrequestid INTEGER PRIMARY KEY, servicecode TEXT, payload TEXT);
CREATE TABLE unibase_forms (formid INTEGER PRIMARY KEY, uniqueid TEXT, formname TEXT, installedappid INTEGER DEFAULT 0, tablename TEXT, pkcolumn TEXT);
CREATE TABLE unibase_series (seriesid INTEGER PRIMARY KEY, seriesname TEXT, installedappid INTEGER DEFAULT 0, branchid INTEGER DEFAULT 0, seriesstatusid INTEGER DEFAULT 1);
CREATE TABLE unibase_documents (documentid INTEGER PRIMARY KEY, documentname TEXT, refid INTEGER, formpropertyid INTEGER DEFAULT 0, fileproviderid INTEGER DEFAULT 0);
CREATE TABLE unibase_documentfiles (documentfileid INTEGER PRIMARY KEY, documentid INTEGER, documentfilename TEXT, documentfilepath TEXT, filetype TEXT, filetitle TEXT, documenttypeid INTEGER DEFAULT 0, fileproviderid INTEGER DEFAULT 0, sourcefileid INTEGER DEFAULT 0);
