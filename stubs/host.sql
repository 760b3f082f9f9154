-- Stand-in for the Bizgaze/Unibase platform: the platform tables that the jobs read and write (SQLite).
CREATE TABLE unibase_tenants (tenantid INTEGER PRIMARY KEY, tenantname TEXT, parenttenantid INTEGER DEFAULT 0, adminuserid INTEGER DEFAULT 0, sourceid INTEGER DEFAULT 0);
CREATE TABLE unibase_settings (settingname TEXT PRIMARY KEY, settingvalue TEXT);
