INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO bizgazecrm_contacts (contactid, contactname, cin) VALUES (501, 'Speed Motors', 'U50404TN2010PTC1');
INSERT INTO bizgazecrm_organizations (organizationid) VALUES (501);
INSERT INTO bizgazecrm_states (stateid, statename) VALUES (4, 'Tamil Nadu');
INSERT INTO bizgazecrm_districts (districtid, districtname, stateid) VALUES (40, 'Chennai', 4);
INSERT INTO bizgazecrm_cities (cityid, cityname, districtid) VALUES (400, 'Chennai', 40);
INSERT INTO bizgazecrm_contactaddress (contactid, addressname, zipcode, cityid, isdefault) VALUES (501, 'Anna Salai', '600002', 400, 1);
INSERT INTO vw_bizgazetransact_dsroverallvolume (organizationid, ownerid, quantity) VALUES (501, 21, 120), (501, 21, 30), (501, 22, 40);
