INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO unibase_installedapps (installedappid, uniqueid, tablename) VALUES (10, 'mbc-app', 'bizgazemobil_mbcmccmtcleads');
INSERT INTO unibase_stagestatus (stagestatusid, refstatusid, stagestatusname) VALUES (1, 1, 'Draft'), (2, 2, 'Approved');
INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (100, 'Draft', 1, 10), (101, 'Approved', 2, 10);
INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, versionguid, stageid, installedappid) VALUES (31, 'lead-31', 101, 10);
