INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid, parenttenantid) VALUES (21, 'Sri Lubes', 9, 1);
INSERT INTO bizgazetransact_orders (orderid, ordertypeid, lobid, organizationid) VALUES (70, 2, 3, 5);
