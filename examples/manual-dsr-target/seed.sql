INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7), (21, 'Sri Lubes', 9);
INSERT INTO bizgazecrm_contacts (contactid, contactname) VALUES (501, 'Ravi Kumar');
INSERT INTO bizgazecrm_employees (employeeid, ownerid) VALUES (501, 21);
INSERT INTO bizgazemobil_manualdsrtarget (dsrtargetid, distributorid, contactid, dsrconfigid, employeetypeid) VALUES (88, 21, 501, 4, 2);
