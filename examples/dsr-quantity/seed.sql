INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO bizgazetransact_items (itemid, itemname, sku) VALUES (9, 'Engine Oil 1L', '42');
INSERT INTO bizgazemobil_dsrvolumesetting (dsrvolumesettingid, dsrtargetconfigid, quarter, year, customertag, employeetagid, isincluded, isrequired, itemids)
VALUES (6, 4, 'Q1', '2024', 'Gold', 2, 1, 0, '3,5');
