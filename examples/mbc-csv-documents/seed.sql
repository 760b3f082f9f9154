INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO bizgazemobil_mbcmccmtcleads (mbcmccmtcleadid, leadname, versionguid, contactid, committedvolume) VALUES (31, 'Speed Motors MBC', 'lead-31', 501, 1200);
