INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO unibase_documents (documentid, documentname, refid) VALUES (4, 'GST', 31);
INSERT INTO unibase_documentfiles (documentfileid, documentid, documentfilename, documentfilepath, filetype, filetitle) VALUES (5, 4, 'GST card', '~/_files/tenant1/5/card.txt', 'txt', 'GST');
