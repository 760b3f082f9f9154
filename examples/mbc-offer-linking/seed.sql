INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO bizgazetransact_offers (offerid, offername, offergroupid, ownerid) VALUES (5, 'MBC Gold', 2, 2), (6, 'MBC Silver', 2, 2), (7, 'MBC Bronze', 2, 9);
