INSERT INTO unibase_installedapps (installedappid, uniqueid, tablename) VALUES (20, 'mbc-app', 'bizgazemobil_mbcmccmtcleads');
INSERT INTO unibase_stagestatus (stagestatusid, refstatusid, stagestatusname) VALUES (11, 1, 'Draft'), (12, 2, 'Approved');
INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (200, 'Draft', 11, 20), (201, 'Approved', 12, 20);
INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, versionguid, stageid, installedappid, ownerid, agreementstartdate, agreementenddate) VALUES (31, 'lead-31', 201, 20, 1, '2025-04-01', '2026-03-31');
