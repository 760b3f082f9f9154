INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO dramedex_arsettings (basepoints) VALUES (100);
INSERT INTO dramedex_arcustomers (assignedtenantid) VALUES (21);
INSERT INTO bizgazecrm_organizations (organizationid, assaignedtenantid) VALUES (40, 21);
INSERT INTO bizgazetransact_orders (orderid, ordertypeid, organizationid, orgcontactid, lobid, branchid, companyid, installedappid, salespersonid, seriesid, paymenttermid, shippingaddressid, billingaddressid)
VALUES (11, 1, 40, 41, 3, 2, 1, 15, 501, 8, 1, 60, 61);
INSERT INTO dramedex_aritemsettings (itemid, points, autoorderqty) VALUES (9, 10, 2), (10, 5, 1);
INSERT INTO bizgazetransact_items (itemid, itemname, ispointsitem) VALUES (9, 'Cap', 1), (10, 'Mug', 1);
INSERT INTO bizgazetransact_pricelists (pricelistid, lobid, ispointspricelist) VALUES (4, 3, 1);
INSERT INTO bizgazetransact_pricelistitems (pricelistid, itemid, unitprice) VALUES (4, 9, 25);
