/*
 * Records a contact as invited to a meeting when the "Meeting Invite People" form action runs.
 * ExecuteAsync finds the meeting's entry in the request object's document parameters and looks up
 * the installed id of the meetings app. It takes the meeting id from the meeting's own primary
 * key, or from its "meetingid" parameter when that key is zero. When a contact id is supplied, it
 * reuses the id of any existing invite row for that contact on an existing meeting, then saves the
 * invite through IDramedexManager. Unless a step throws, the request object comes back unchanged
 * in a success response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Text.Json;
using System.Threading.Tasks;
using Dramedex.Managers;
using Dramedex.Requests;
using Dramedex.Transact;
using Unibase.Dependency;
using Unibase.Helpers.JsonHelper;
using Unibase.Platform.Apps.Enums;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Entities.Enums;
using Unibase.Platform.Fields.Enums;
using Unibase.Platform.Fields.Helpers;
using Unibase.Platform.Fields.Managers;
using Unibase.Platform.Filters.Objects.Data;
using Unibase.Platform.Filters.Objects.Enums;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Keys;

namespace Dramedex.Providers.ActionProviders
{
    class MeetingInvitePeoplePostActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => "Dramedex.Providers.ActionProviders.MeetingInvitePeoplePostActionProvider";

        public string FormActionName => "Meeting Invite People";

        public string Description => "Meetings Invite People ActionProvider";

        public UniqueKey UniqueId => Actions.MeetingsInvitePeople;

        public int ActionType => 2;

        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var id = providerObject.IdValue;
            var expando = providerObject.RequestObject;
            var docParameters = providerObject.DocParametersList;
            long defPkValue = providerObject.DefaultPKValue;
            
            SelectRequest selectRequest = SelectRequest.FromRequest(request);
            IDictionary<string, dynamic> entity = expando;
            List<DocParameter> docParametersList = entity["DocParameters"];

            // DocType is lowercased, so any casing of the meeting doc type matches. Find returns
            // null when nothing matches, so a meeting entry must be present for the next line.
            DocParameter meetingParameter = docParametersList.Find(x => x.DocType.ToLower() == "mobilcommunications_meetings");
            var parameters = meetingParameter.Parameters;
            var reqJson = entity["RequestObj"];
            var installedappId = (await DependencyConfig.Resolve<IAppManager>().GetInstalledAppAsync(selectRequest, "Bizgaze_Extension_Communication_DramedexMeetings_App_DramedexMeetings")).Result.InstalledAppId;

            var dbo = DependencyConfig.Resolve<Unibase.Data.IDbContext>();
            dynamic meetingId = 0;
            var invitepeopleId = (long) 0;
            // "__Id" is converted to the CLR type whose name is held in Pk_DatatypeUniqueKey, then
            // tested as an Int64 below.
            var pkVal = Convert.ChangeType(parameters["__Id"], Type.GetType(meetingParameter.Pk_DatatypeUniqueKey));
            var _dramedexManager = DependencyConfig.Resolve<IDramedexManager>();
            var pkColumn = meetingParameter.PrimaryKeyColumn;
            bool isNewCreation;
            // A zero key means the meeting is being created in this request, so its id comes from
            // the "meetingid" parameter. For example, __Id "0" with meetingid "15" gives meetingId
            // 15, while __Id "42" gives 42.
            if (Convert.ToInt64(pkVal)==0)
            {
                isNewCreation = true;
                meetingId = Convert.ChangeType(parameters["meetingid"].ToString(), Type.GetType("System.Int64"));
            } else
            {
                isNewCreation = false;
                meetingId = Convert.ToInt64(pkVal);
            }

            if (parameters.ContainsKey("contactid"))
            {
                var contactid = parameters["contactid"].ToString();
                // Only an existing meeting can already hold an invite row for this contact.
                // Finding that row lets the save below reuse its id.
                if (!isNewCreation && contactid != "")
                {
                    var existingInvitePeople = await _dramedexManager.GetInvitePeopleAsync(selectRequest, meetingId, Convert.ToInt64(contactid));
                    var invitePeopleList = JsonSerializer.Deserialize<List<Dictionary<string, object>>>(existingInvitePeople.Result.ToString());
                    // Only the first returned row is used. With no rows, invitepeopleId stays 0.
                    if(invitePeopleList.Count>0)
                    {
                        invitepeopleId = Convert.ToInt64(invitePeopleList[0]["invitepeopleid"].ToString());
                    }
                }

                // An empty or "0" contact id skips the save, so no invite is written for a blank
                // contact.
                if (contactid != "0" && contactid != "")
                {

                    // InvitePeopleId is 0 for a new meeting or when no earlier row was found.
                    InvitePeople invitepeople = new InvitePeople { InvitePeopleId = invitepeopleId, 
                                                        ContactId = Convert.ToInt64(contactid),
                                                        MeetingId = meetingId,                                                        
                                                        InstalledappId = Convert.ToInt64(installedappId) };

                    await _dramedexManager.SaveInvitePeopleAsync(request, invitepeople);
                }
                contactid = null;
            }
            
            // The response returns the incoming request object and the default primary key value,
            // whether or not an invite was saved.
            var res = new FormActionResponse();
            res.Obj = expando;
            res.PkValue = defPkValue;

            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", res);
        }
        
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();
    }
}
