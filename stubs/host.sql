-- Stand-in for the Bizgaze/Unibase platform: the platform tables that the jobs read and write (SQLite).
CREATE TABLE unibase_tenants (tenantid INTEGER PRIMARY KEY, tenantname TEXT, parenttenantid INTEGER DEFAULT 0, adminuserid INTEGER DEFAULT 0, sourceid INTEGER DEFAULT 0);
CREATE TABLE unibase_settings (settingname TEXT PRIMARY KEY, settingvalue TEXT);
-- CRM (helper crm): contacts, organizations, addresses and their places, numbers, emails, employees, LOBs, branches, loyalty points.
CREATE TABLE IF NOT EXISTS bizgazecrm_contacts (contactid INTEGER PRIMARY KEY, contactname TEXT, cin TEXT, versionguid TEXT, remoteid TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_organizations (organizationid INTEGER PRIMARY KEY, stageid INTEGER DEFAULT 0, defaultorgcontactid INTEGER DEFAULT 0, assaignedtenantid INTEGER DEFAULT 0, versionguid TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_countries (countryid INTEGER PRIMARY KEY, countryname TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_states (stateid INTEGER PRIMARY KEY, statename TEXT, countryid INTEGER DEFAULT 0, versionguid TEXT, remoteid TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_districts (districtid INTEGER PRIMARY KEY, districtname TEXT, stateid INTEGER DEFAULT 0, versionguid TEXT, remoteid TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_cities (cityid INTEGER PRIMARY KEY, cityname TEXT, districtid INTEGER DEFAULT 0, versionguid TEXT, remoteid TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_contactaddress (contactaddressid INTEGER PRIMARY KEY, contactid INTEGER, addressname TEXT, addressline1 TEXT, zipcode TEXT, cityid INTEGER DEFAULT 0, isdefault INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazecrm_contactnumbers (contactnumberid INTEGER PRIMARY KEY, contactid INTEGER, phonenumber TEXT, isdefault INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazecrm_contactemails (contactemailid INTEGER PRIMARY KEY, contactid INTEGER, emailaddress TEXT, isdefault INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazecrm_employees (employeeid INTEGER PRIMARY KEY, ownerid INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazecrm_lobs (lobid INTEGER PRIMARY KEY, lobname TEXT);
CREATE TABLE IF NOT EXISTS bizgazecrm_contactaddresslobs (contactaddresslobid INTEGER PRIMARY KEY, contactaddressid INTEGER, lobid INTEGER, managerid INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazecrm_branches (branchid INTEGER PRIMARY KEY, branchname TEXT, companyid INTEGER DEFAULT 0);
CREATE TABLE IF NOT EXISTS bizgazepaybacks_loyaltypoints (loyaltypointid INTEGER PRIMARY KEY, organizationid INTEGER, points REAL, createddate TEXT);
