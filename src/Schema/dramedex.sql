-- The Dramedex plug-in's own tables (SQLite), plainest form.

-- The publish transactions of records (the actions their publish took) and the L360 opportunity views, withdrawals/deposits and item serials.
CREATE TABLE dramedex_publishtransactions (publishtransactionid INTEGER PRIMARY KEY, installedappid INTEGER DEFAULT 0, recordid INTEGER DEFAULT 0, actionname TEXT, actionprimarykey INTEGER, actionrowid INTEGER, apicontroller TEXT, apicontrolleraction TEXT, message TEXT);
CREATE TABLE dramedex_opportunityl360info (opportunityid INTEGER, opportunityno TEXT, objectkey INTEGER, appid INTEGER DEFAULT 0, leadobjectkey INTEGER DEFAULT 0, detailobjectkey INTEGER DEFAULT 0, formappkey INTEGER DEFAULT 0, formkey INTEGER DEFAULT 0, formpublishkey INTEGER DEFAULT 0, step INTEGER DEFAULT 0, emiitems TEXT);
CREATE TABLE dramedex_opportunitydetails (objectkey INTEGER PRIMARY KEY, opportunityid INTEGER DEFAULT 0, appid INTEGER DEFAULT 0, ordertype TEXT, securitydepositclause REAL DEFAULT 0, evaluatetransitactions TEXT, itemmodelbrandkey INTEGER DEFAULT 0);
CREATE TABLE dramedex_leads (lead_key INTEGER PRIMARY KEY, appid INTEGER DEFAULT 0, leadid TEXT, leadname TEXT);
CREATE TABLE dramedex_itemserials (objectkey INTEGER PRIMARY KEY, appid INTEGER DEFAULT 0, serialno TEXT, material TEXT);
CREATE TABLE dramedex_opportunitytransactions (transactionid INTEGER PRIMARY KEY, opportunityid INTEGER DEFAULT 0, transactiontype INTEGER DEFAULT 0, amount REAL DEFAULT 0, transactiondate TEXT);
