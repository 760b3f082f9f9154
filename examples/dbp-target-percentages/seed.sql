INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO bizgazetm_dbptargets (dbptargetid, segmenttagid, january, june, december, targetdefinitionid) VALUES (1, 5, 10, 40, 50, 3);
INSERT INTO bizgazetm_dbp_targetplannings (planid, segmenttagid, totalqty, targetdefinitionid) VALUES (1, 5, 200, 3), (2, 6, 100, 3);
