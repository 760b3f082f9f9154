INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (2, 'Dramedex Offers', 8);
INSERT INTO bizgazetransact_offers (offerid, offername, offergroupid, ownerid) VALUES (5, 'MBC Gold', 2, 2), (6, 'MBC Silver', 2, 2);
INSERT INTO bizgazetransact_offercontacts (offercontactid, offerid, organizationid, statusid) VALUES (60, 6, 501, 1);
