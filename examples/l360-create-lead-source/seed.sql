INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7), (21, 'Sri Lubes', 9);
INSERT INTO unibase_forms (formid, formname) VALUES (60, 'L360 Lead');
INSERT INTO unibase_syncsettings (syncsettingid, sourceid, value, refguid) VALUES (1, 3, 'DA-77', 'org-21');
INSERT INTO bizgazecrm_organizations (organizationid, assaignedtenantid, versionguid) VALUES (210, 21, 'org-21');
