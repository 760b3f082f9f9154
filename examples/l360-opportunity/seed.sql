INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Tenant 1', 7);
INSERT INTO unibase_forms (formid, formname, installedappid, scriptname) VALUES (9, 'Opportunity', 0, '_Opportunity');
INSERT INTO unibase_stagestatus (stagestatusid, refstatusid, stagestatusname) VALUES (1, 1, 'Open');
INSERT INTO unibase_stages (stageid, stagename, stagestatusid, installedappid) VALUES (11, 'L360 Cancellation', 1, 6);
INSERT INTO dramedex_opportunityl360info (opportunityid, opportunityno, objectkey, leadobjectkey, detailobjectkey, formkey, step, emiitems)
 VALUES (5, 'OPP-5', 50, 70, 51, 9, 11, '[{"EmiNo":1,"DueDate":"2024-01-05","Amount":1000,"Status":"Paid"},{"EmiNo":2,"DueDate":"2024-02-05","Amount":1000,"Status":"Due"}]');
INSERT INTO dramedex_leads (lead_key, leadid, leadname) VALUES (70, 'L-70', 'Acme lead');
INSERT INTO dramedex_opportunitytransactions (opportunityid, transactiontype, amount, transactiondate) VALUES (5, 1, 500, '2024-03-01'), (5, 2, 2000, '2024-01-01');
INSERT INTO dramedex_opportunitydetails (objectkey, opportunityid, ordertype, securitydepositclause, evaluatetransitactions, itemmodelbrandkey) VALUES (50, 5, 'L360', 30, '["ReviewAction"]', 80);
INSERT INTO dramedex_itemserials (objectkey, serialno, material) VALUES (80, 'SN-1', 'Refurbished laptop');
