INSERT INTO unibase_tenants (tenantid, tenantname, adminuserid) VALUES (1, 'Dramedex', 7);
INSERT INTO unibase_installedapps (installedappid, uniqueid) VALUES (12, 'Bizgaze_Extension_Communication_DramedexMeetings_App_DramedexMeetings');
INSERT INTO mobilcommunications_invitepeople (invitepeopleid, meetingid, contactid, installedappid) VALUES (3, 40, 501, 0);
