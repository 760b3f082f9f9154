/*
 * Fills in a submitted organization form object and runs a chain of database writes after it. It
 * then returns the published transaction view with extra action entries appended. The public
 * ExecuteAsync unpacks the provider object and passes the request dictionary to the private
 * ExecuteAsync. That method works through the dictionary in fixed sections: organization phone and
 * name, address pairing, stage name resolution, contact, number and email rows, latest sale ids,
 * stage schedule updates, lead data copy and the mobile hold. Every section reads and writes the
 * same dictionary, so keys set early, such as stageid and workflowscheduleid, feed later sections.
 * The view response is loaded midway, and every later section appends to its Entity list before it
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Constants.Apps;
using Dramedex.Transact.Apps;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Constants.Contacts;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.Paybacks.Infos;
using Bizgaze.TM.Constants.Forms;
using Dramedex.Providers.ActionProviders.Common;
using Dramedex.Publish.Managers;
using Dramedex.Transact;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Sql;
using Unibase.Platform.Apps.Constants;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Constants.Series;
using Unibase.Platform.Data;
using Unibase.Platform.Forms;
using Unibase.Platform.Forms.Constants;
using Unibase.Platform.Forms.Infos;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Keys;
using Unibase.Platform.Membership.Constants;
using Unibase.Platform.Security.Managers;
using Unibase.Platform.Series.Managers;
using Unibase.Platform.Series.Requests;
using Unibase.Platform.Services;
using static Dramedex.Infos.DramedexPublishDataInfo;
using Actions = Dramedex.Transact.Actions;

#nullable enable
namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Form action provider registered under Actions.L360_OrganizationPre. The properties report
    /// its identity to the form pipeline, and all the work happens in the private ExecuteAsync.
    /// </summary>
    public class L360_OrganizationPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        /// <summary>
        /// Returns the full type name of this class as the controller class string.
        /// </summary>
        public string ControllerClass
            => "Dramedex.Providers.ActionProviders.L360_OrganizationPreActionProvider";

        public string FormActionName
            => "L360_OrganizationPre";

        public string Description
            => "L360_Organization PreActionProvider";

        public UniqueKey UniqueId
            => Actions.L360_OrganizationPre;

        /// <summary>
        /// The action type reported for this provider is always the constant 1.
        /// </summary>
        public int ActionType
            => 1;

        /// <summary>
        /// Mutates obj through its dictionary view and returns the view of the published
        /// transaction identified by defaultPKValue. Schedule, sale and lead actions are added to
        /// the view's Entity list along the way. Doc parameter values are read from
        /// request.DocParametersList.
        /// </summary>
        private async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request,
            object? IdValue, ExpandoObject obj,
            List<DocParameter> docParametersList,
            long defaultPKValue)
        {
            // The published event app id scopes the whole run. It picks the form's applied app,
            // names the per-app tables stages_actschedule_<id> and Contacts_<id>, and is passed to
            // the view, schedule and lead calls.
            long InstalledAppId = Bizgaze.CRM.Apps.App.PublishEventApp;
            // ExpandoObject implements IDictionary<string, object>, so this view can read, add and
            // overwrite the form's fields by key. Every change made through dictObj is a change to
            // obj itself.
            IDictionary<string, dynamic>
                dictObj = obj;
            //Set organization phone number
            SelectResponse<Organization>? orgResponse = await new SelectRequest(Organization.Schema)
                .AddWhere(Organization.Fields.Id, dictObj["organizationid"]).ExecuteAsync<Organization>();
            // Only a matching organization overwrites organizationphone and customername; when
            // none matches the submitted organizationid, any values already in the form stay. The
            // indexer above throws KeyNotFoundException if organizationid is absent.
            if (orgResponse?.Item != null)
            {
                dictObj["organizationphone"] = orgResponse.Item.PhoneNumber;
                dictObj["customername"] = orgResponse.Item.OrganizationName;
            }
            #region Pair addresses on mobile

            // Address pairing runs only when the L4MACCESSTOKEN environment variable exists. Only
            // its presence is checked; its value is never read.
            var accessToken = Environment.GetEnvironmentVariable("L4MACCESSTOKEN");
            if (accessToken != null)
            {
                var addSchema = Address.Schema;

                // The keys are copied with ToList before looping, so enumeration does not depend
                // on the live dictionary while rows inside the lists are changed.
                foreach (var key in dictObj.Keys.ToList())
                {
                    // Insert keys are expected to have at least three underscore-separated parts,
                    // the third being the address schema name. A key that starts with insert but
                    // has fewer parts makes the [2] index throw IndexOutOfRangeException.
                    if (key.StartsWith("insert") && key.Split('_')[2] == addSchema.Name)
                    {
                        // The value under a matching key must be a List of row dictionaries; any
                        // other type fails this cast.
                        var list = (List<IDictionary<string, object>>) dictObj[key];
                        // Rows are grouped by addressname, keeping list order within each group,
                        // so two addresses entered under the same name end up in one group.
                        var grps = list.GroupBy(u => u["addressname"]).Select(grp => grp.ToList())
                            .ToList();
                        foreach (var grp in grps)
                        {
                            // A group of exactly two rows cross-links them: with address ids 11
                            // and 12, the first row gets cpe_add 12 and the second gets 11. Any
                            // other group size clears cpe_add on the first row only, so in a group
                            // of three the second and third rows keep whatever they had.
                            if (grp.Count == 2)
                            {
                                grp[1]["cpe_add"] = grp[0]["addressid"];
                                grp[0]["cpe_add"] = grp[1]["addressid"];
                            }
                            else
                            {
                                grp[0]["cpe_add"] = null;
                            }
                        }
                    }
                }
            }

            #endregion

            #region Resolve stage by name when the stage field is dynamic

            // The submitted stageid holds a stage name, not an id. This section replaces it with
            // the matching stage's id and also sets workflowscheduleid from that stage.
            if (dictObj.ContainsKey("stageid"))
            {
                // The form named by formid supplies its applied apps, and only the entry for the
                // published event app is kept. If no entry matches, installedApp is null.
                var installedApp = (await new SelectRequest(Form.Schema)
                    .AddWhere(Form.Fields.FormId, (object) dictObj["formid"]).ExecuteAsync<Form>())?.Item.AppliedApps
                    .FirstOrDefault(x => x.InstalledAppId == InstalledAppId);

                // Lists the stages of that installed app; when installedApp is null, every
                // argument passed here is null.
                ActionResponse<IEnumerable<Stage>> stageResponse = new StageManager()
                    .List(installedApp?.InstalledAppId,
                        installedApp?.InstalledAppToken, installedApp?.AppId,
                        installedApp?.InstalledForPartnerId);
                // A failed stage list, or a name with no match, leaves stageid as the submitted
                // name and workflowscheduleid untouched.
                if (stageResponse.IsSuccess && stageResponse.Entity != null)
                {
                    // Matching compares ToString forms exactly, so a stage named "Qualified"
                    // matches a submitted "Qualified" but not "qualified".
                    Stage? currentStage =
                        stageResponse.Entity.FirstOrDefault(x =>
                            x.StageName.ToString() == dictObj["stageid"].ToString());
                    if (currentStage != null)
                    {
                        dictObj["stageid"] = currentStage.StageId;
                        dictObj["workflowscheduleid"] = currentStage.WorkflowScheduleId;
                    }
                }
            }

            #endregion

            #region Update contacts information for the dedup wizard

            // If the contact has already created any organization, the whole reassignment block
            // below is skipped. The dictionary then keeps its submitted contact and organization
            // data. The contactid key must be present and convertible to a long.
            var skipReassign = false;
            long contactid = Convert.ToInt64(dictObj["contactid"]);
            var organizationsRequest = new SelectRequest(Organization.Schema);
            organizationsRequest.AddWhere(Organization.Fields.CreatedBy, contactid);
            SelectResponse<Organization>? orgResp = await organizationsRequest.ExecuteAsync<Organization>();
            // A null response, or one with no items, leaves skipReassign false, so the block below
            // runs.
            if (orgResp != null)
                if (orgResp.Items.HasItems())
                    skipReassign = true;

            if (!skipReassign)
            {
                IDocTypeManager docTypeManager = MakeService.FormManager.DocTypeManager();

                // Asks for the next manual series with app id 0 and an empty token. When the call
                // fails, seriesId stays 0.
                var seriesRequest = new GenerateSeries
                {
                    AppId = 0,
                    AppToken = Guid.Empty,
                    InstalledForPartnerId = null,
                    InstalledForUserId = null,
                    SeriesCategory = (short) SeriesCategory.ManualSeries,
                    DearlerCategoryId = 0
                };

                ISeriesManager seriesManager =
                    MakeService.SeriesManager();
                ActionResponse<Unibase.Platform.Series.Infos.Series> seriesResponse =
                    await seriesManager.GetNextSeriesAsync(seriesRequest);
                long seriesId = 0;
                if (seriesResponse.IsSuccess)
                {
                    seriesId = seriesResponse.Entity!.SeriesId;
                }
                // The doc types for form 180 supply the contact, contact number, email and
                // organization doc types, which are looked up below by name.
                SelectResponse<DocType>? getDocTypeResponse =
                    await docTypeManager.ListDocTypeByFormIdAsync(180);

                // When the organization insert list holds two or more rows, the first row is
                // treated as the previous organization. Its organizationid goes to
                // previousorganizationid and the row is removed. With three rows, one id is
                // recorded and two rows remain; a single row is left in place.
                if (dictObj.ContainsKey(Organization.Schema.InsertSchemaName))
                {
                    var list = (List<IDictionary<string, object>>) dictObj[Organization.Schema.InsertSchemaName];
                    if (list.HasItems() && list.Count > 1)
                    {
                        dictObj.Add("previousorganizationid", list.First()["organizationid"]);
                        list.RemoveAt(0);
                    }
                    // Stores the trimmed list back under the organization insert key.
                    dictObj[Organization.Schema.InsertSchemaName] = list;
                }

                // Without a contact doc type, no contact, number or email rows are added, and the
                // code moves on to the organization doc type.
                DocType? contactDocType = getDocTypeResponse.Items.Find(x =>
                    x.DocTypeName == "bizgazecrm_contacts");
                if (contactDocType != null)
                {
                    var contactIdDocProp = contactDocType
                        .DocProperties.Find(x => x.DocPropertyName == "contactid");
                    var contactNameDocProp =
                        contactDocType.DocProperties.Find(x =>
                            x.DocPropertyName == "contactname");
                    // The contact id and name are taken from the request's doc parameters, located
                    // through the contactid and contactname doc properties. They replace the
                    // top-level contact fields in the dictionary.
                    long contactIdValue =
                        AppsHelpers.GetIDValue(request?.DocParametersList, contactIdDocProp);
                    var contactNameValue = AppsHelpers.GetObjectValue(request?.DocParametersList,
                        contactNameDocProp);
                    dictObj[Contact.Fields.Id] = contactIdValue;
                    dictObj[Contact.Fields.ContactName] = contactNameValue;
                    // Builds a one-row child list for the contact, tagged with the doc type's
                    // schema id and name, and stores it under the doc type name. Dictionary Add
                    // throws ArgumentException if that key is already present.
                    var contactList = new List<IDictionary<string, object>>();
                    var contactRow = new Dictionary<string, object?>();
                    contactRow.Add(Contact.Fields.Id,
                        AppsHelpers.GetIDValue(request?.DocParametersList, contactIdDocProp));
                    contactRow.Add(DocType.Fields.SchemaId, contactDocType.SchemaId);
                    contactRow.Add(DocType.Fields.DocTypeName, contactDocType.DocTypeName);
                    contactRow.Add(Contact.Fields.ContactName, contactNameValue);
                    contactList.Add(contactRow);

                    dictObj.Add(contactDocType.DocTypeName, contactList);

                    //ContactNumber
                    SelectResponse<ContactNumber> sqContactNumber =
                        await new SelectRequest(ContactNumber.Schema)
                            .AddWhere(ContactNumber.Fields.ContactId,
                                AppsHelpers.GetIDValue(request?.DocParametersList, contactIdDocProp))
                            .OrderByDescending(ContactNumber.Fields.CreatedDate)
                            .ExecuteAsync<ContactNumber>();
                    var contactNumbers = new List<IDictionary<string, object>>();
                    // Each number becomes a row with its id, phone number, type and primary flag.
                    // An empty result still stores an empty list under the contact number insert
                    // key.
                    foreach (ContactNumber? item in sqContactNumber.Items)
                    {
                        DocType? contactNumberDocType = getDocTypeResponse.Items.Find(x =>
                            x.DocTypeName == "bizgazecrm_contactnumbers");
                        DocProperty? contactNumberIdDocProp =
                            contactNumberDocType.DocProperties.Find(x =>
                                x.DocPropertyName == "contactnumberid");
                        DocProperty? phoneNumberDocProp =
                            contactNumberDocType.DocProperties.Find(x =>
                                x.DocPropertyName == "phonenumber");
                        DocProperty? phoneTypeDocProp =
                            contactNumberDocType.DocProperties.Find(x =>
                                x.DocPropertyName == "phonetype");
                        var contactNumberRow = new Dictionary<string, object?>();
                        contactNumberRow.Add(ContactNumber.Fields.Id, item.Id);
                        contactNumberRow.Add(ContactNumber.Fields.PhoneNumber, item.PhoneNumber);
                        contactNumberRow.Add(ContactNumber.Fields.PhoneType, item.PhoneType);
                        contactNumberRow.Add(ContactNumber.Fields.IsPrimary, item.IsPrimary);
                        contactNumbers.Add(contactNumberRow);
                    }

                    dictObj.Add(ContactNumber.Schema.InsertSchemaName, contactNumbers);

                    //Email
                    SelectResponse<Email> sqEmail =
                        await new SelectRequest(Email.Schema)
                            .AddWhere(Email.Fields.ContactId,
                                AppsHelpers.GetIDValue(request?.DocParametersList, contactIdDocProp))
                            .OrderByDescending(Email.Fields.CreatedDate)
                            .ExecuteAsync<Email>();
                    var emails = new List<IDictionary<string, object>>();
                    // Emails follow the same pattern, newest first, with each row holding only the
                    // id and the address.
                    foreach (Email? item in sqEmail.Items)
                    {
                        DocType? emailDocType = getDocTypeResponse.Items.Find(x =>
                            x.DocTypeName == "bizgazecrm_contactemails");
                        DocProperty? contactEmailIdDocProp =
                            emailDocType.DocProperties.Find(x =>
                                x.DocPropertyName == "contactemailid");
                        DocProperty? emailDocProp =
                            emailDocType.DocProperties.Find(x =>
                                x.DocPropertyName == "emailaddress");

                        var emailRow = new Dictionary<string, object?>();
                        emailRow.Add(Email.Fields.Id,
                            item.Id);
                        emailRow.Add(Email.Fields.EmailAddress,
                            item.EmailAddress);
                        emails.Add(emailRow);
                    }

                    dictObj.Add(Email.Schema.InsertSchemaName, emails);
                }

                // The organization id is replaced with the value the request's doc parameters hold
                // for the organizationid doc property. Without that doc type, the submitted id
                // stays.
                DocType? organizationDocType = getDocTypeResponse.Items.Find(x =>
                    x.DocTypeName == "bizgazecrm_organizations");
                if (organizationDocType != null)
                {
                    DocProperty? organizationIdDocProp = organizationDocType
                        .DocProperties.Find(x =>
                            x.DocPropertyName == "organizationid");
                    dictObj[Organization.Fields.Id] = AppsHelpers
                        .GetIDValue(request?.DocParametersList, organizationIdDocProp);
                }

            }

            #endregion

            // The view of the published transaction for defaultPKValue becomes the result. Later
            // sections read its success flag and first entity, and append their actions to its
            // Entity list.
            ActionResponse<FormActionResponse>? viewResponse =
                await new PublishTransactionManager().View(InstalledAppId, defaultPKValue);

            #region Assign latest sale id from the inserted sale

            // The sale insert action id is used two ways below. As a string, it is the dictionary
            // key under which inserted sale rows sit; as a number, it is the form id in stage
            // schedule queries.
            int SaleInsertId = Actions.SaleInsert;
            if (viewResponse.IsSuccess)
            {
                // True only when checkactivationstatus exists, is non-empty and converts to true.
                // Convert.ToBoolean on a string accepts "True" or "False" in any case; other text
                // such as "1" throws FormatException.
                bool checkActivationStatus = dictObj.TryGetValue("checkactivationstatus", out object? activationStatus) && !string.IsNullOrEmpty(activationStatus?.ToString()) && Convert.ToBoolean(activationStatus.ToString());
                // Loops over a snapshot of the pairs because the matching cases write values back
                // into the dictionary. Entries whose value is null are skipped, so a key that is
                // present but null never receives a sale id.
                foreach (KeyValuePair<string, object> keyValuePair in dictObj.ToList())
                {
                    if (keyValuePair.Value != null)
                        switch (keyValuePair.Key)
                        {
                            // latestsaleid is filled only when activation status is on. If
                            // SaleInsertId were 42, the rows are read from key "42" and the first
                            // row's saleid and salesnumber are copied. A first row without saleid
                            // leaves both keys unchanged.
                            case "latestsaleid":
                            {
                                if (checkActivationStatus)
                                {
                                    if (dictObj.ContainsKey(SaleInsertId.ToString()))
                                    {
                                        var salesInsert = (List<IDictionary<string, object>>)
                                            dictObj[SaleInsertId.ToString()];
                                        if (salesInsert.HasItems())
                                        {
                                            if (salesInsert.First().ContainsKey("saleid"))
                                            {
                                                dictObj["latestsaleid"] = salesInsert.First()["saleid"];
                                                dictObj["latestsalesnumber"] =
                                                    salesInsert.First()["salesnumber"];
                                            }
                                        }
                                    }
                                }

                                break;
                            }
                            // latestsaleidorg takes the same first-row sale id and number without
                            // the activation check. The inner null test repeats the check made
                            // before the switch.
                            case "latestsaleidorg":
                            {
                                if (keyValuePair.Value != null)
                                {
                                    if (dictObj.ContainsKey(SaleInsertId.ToString()))
                                    {
                                        var salesInsert = (List<IDictionary<string, object>>)
                                            dictObj[SaleInsertId.ToString()];
                                        if (salesInsert.HasItems())
                                        {
                                            if (salesInsert.First().ContainsKey("saleid"))
                                            {
                                                dictObj["latestsaleidorg"] = salesInsert.First()["saleid"];
                                                dictObj["latestsalesnumberorg"] =
                                                    salesInsert.First()["salesnumber"];
                                            }
                                        }
                                    }
                                }

                                break;
                            }
                        }
                }
            }

            #endregion

            #region Update stages after the insert

            // These locals are shared by the schedule, lead and mobile sections, each of which
            // overwrites them with its own query and row values.
            Unibase.Data.Sql.Select? select = null;
            List<Unibase.Data.Parameter>? parameters = null;
            DataTable? dt = null;
            object? stageScheduleIdValue = null;
            object? stageIdValue = null;

            string? extensionCheckForNewSale = null;
            bool userScheduleMobile = false;
            // The schedule work splits on checkdemoorreplacement: when the key is present, the
            // sale-kind branch runs; when it is absent, the general branch runs. Both need a
            // successful view. A key that is present but null runs neither branch.
            if (viewResponse.IsSuccess && dictObj.ContainsKey("checkdemoorreplacement"))
            {
                if (dictObj["checkdemoorreplacement"] != null)
                {
                    // The value must convert to an int that names a warmsale member. The enroll
                    // date defaults to a 3240-day offset and the text flag defaults to off.
                    var saleKind = (warmsale) Convert.ToInt32(dictObj["checkdemoorreplacement"]);

                    var isActivateTextDynamic = false;
                    var EnrollDate = AppsHelpers.GetCurrentDateFromTime(WorkflowConstants.DaysAdd, 3240);
                    string? description = null;

                    // Warmsale moves the enroll date 15 days ahead and Replacement 2 days ahead;
                    // both turn the text flag on and use the POD description. Demo keeps the
                    // default date and flag and uses the follow-up description. Any other value
                    // leaves description null.
                    switch (saleKind)
                    {
                        case warmsale.Warmsale:
                            EnrollDate = AppsHelpers.GetCurrentDateFromTime(WorkflowConstants.DaysAdd, 15);
                            isActivateTextDynamic = true;
                            description = Bizgaze.CRM.Constants.MobileConstants.StageDescription_SchedulePOD;
                            break;
                        case warmsale.Replacement:
                            EnrollDate = AppsHelpers.GetCurrentDateFromTime(WorkflowConstants.DaysAdd, 2);
                            isActivateTextDynamic = true;
                            description = Bizgaze.CRM.Constants.MobileConstants.StageDescription_SchedulePOD;
                            break;
                        case warmsale.Demo:
                            description = Bizgaze.CRM.Constants.MobileConstants.StageDescription_SchedulePODWFollowUp;
                            break;
                    }

                    // Looks up schedules for the sale insert form in the per-app schedule table;
                    // only the first returned row is used.
                    select = new Select().From("stages_actschedule_" + InstalledAppId);
                    select.AddReference(Stage.Fields.StageScheduleId);
                    select.AddReference(Stage.Fields.StageId);
                    select.AddParameters($"{Stage.Fields.FormId}={SaleInsertId}");

                    parameters = new List<Unibase.Data.Parameter>
                    {
                        new Unibase.Data.Parameter(Stage.Fields.FormId, SaleInsertId)
                    };
                    dt = await MakeService.SQLDatabase().ExecuteDataTableAsync(select.ToString(), parameters.ToArray());
                    if (dt != null)
                        if (dt.HasRows())
                        {
                            // Reads the schedule and stage ids from the first row by column name.
                            stageScheduleIdValue = dt.Rows[0]["stagescheduleid"];
                            stageIdValue = dt.Rows[0]["stageid"];

                            // Marks that schedule Completed, using the workflowscheduleid resolved
                            // from the stage name earlier. When the form has a lead address, it is
                            // appended after " :: ", so description D and address A become "D ::
                            // A".
                            ActionResponse<StageSchedule>? responseInsert = await MakeService.StageManager()
                                .UpdateSchedule(InstalledAppId, null, null,
                                    stageScheduleIdValue, new NextWorkflowStageInputs
                                    {
                                        Description = dictObj.ContainsKey(MobileConstants.LeadAddress)
                                            ? $"{description} :: {dictObj[MobileConstants.LeadAddress]}"
                                            : description,
                                        ScheduleStatus = WorkflowScheduleStatus.Completed,
                                        StageId = stageIdValue,
                                        WorkflowScheduleId = dictObj["workflowscheduleid"],
                                        Id = defaultPKValue,
                                        TableName = Sale.Schema.SqlName,
                                    });
                            // On success, a schedule action is appended, keyed by the
                            // stagescheduleid held in the form dictionary.
                            if(responseInsert.IsSuccess)
                            {
                                viewResponse.Entity.Add(new ActionInfo
                                {
                                    ActionName = "schedule",
                                    ActionPrimaryKey = dictObj["stagescheduleid"],
                                    Message = ApplicationMessages.LoadSuccessMessage
                                });
                            }
                        }

                    // Column values written to the contact row of defaultPKValue. Verification
                    // flags are set to success, the source to 'M' and the system enroll date to
                    // now. The OS enroll date and the text flag come from the sale-kind switch
                    // above.
                    DataValue[] dataValues =
                    {
                        new("aadharverifiactiondate", null),
                        new("otptypeverificationstatus", OtpTypeVerificationStatus.Success),
                        new("verificationstatus", AadharVerificationStatus.Success),
                        new("isotpverified", true),
                        new("ismobiledevice", true),
                        new("systemenrolldate", AppsHelpers.GetCurrentDateTime()),
                        new("osenrolldate", EnrollDate),
                        new("saleenrolledsource", 'M'),
                        new("enabletext", isActivateTextDynamic)
                    };
                    // nameof returns the last segment of the name, so the table is Contacts_<app
                    // id>. The update is filtered on contact id equal to defaultPKValue.
                    select = new Select().From($"{nameof(Bizgaze.CRM.Constants.Contacts)}_{InstalledAppId}");
                    select.AddParameters($"{Contact.Fields.Id}={defaultPKValue}");
                    foreach (DataValue x in dataValues)
                    {
                        select.UpdateParameters(x);
                    }

                    await MakeService.SQLDatabase().ExecuteNonQueryAsync(select.ToString());

                    // The extension check returns a code that picks the user-schedule flag: "V"
                    // and "T" map to the two named flags. Any other result, including null, maps
                    // to the telecom flag.
                    extensionCheckForNewSale = Bizgaze.CRM.TableConstants.ExtensionCheckForNewSale(Bizgaze.CRM.Constants.MobileConstants.StageSchedulePOD, Sale.Schema.SqlName,MobileConstants.EnrolledByMobile);
                    if (extensionCheckForNewSale == "V")
                        userScheduleMobile = AppsHelpers.UserScheduleMobile;
                    else if (extensionCheckForNewSale == "T")
                        userScheduleMobile = AppsHelpers.UserScheduleMobile_VBR;
                    else
                        userScheduleMobile = AppsHelpers.UserScheduleMobile_Telecom;
                }
            }
            else if (viewResponse.IsSuccess)
            {
                // The general branch picks the schedule flag first, because that flag decides both
                // the status filter and how the schedule is assigned below.
                extensionCheckForNewSale = Bizgaze.CRM.TableConstants.ExtensionCheckForNewSale(Bizgaze.CRM.Constants.MobileConstants.StageSchedulePOD, Sale.Schema.SqlName,MobileConstants.EnrolledByMobile);
                if (extensionCheckForNewSale == "V")
                    userScheduleMobile = AppsHelpers.UserScheduleMobile;
                else if (extensionCheckForNewSale == "T")
                    userScheduleMobile = AppsHelpers.UserScheduleMobile_VBR;
                else
                    userScheduleMobile = AppsHelpers.UserScheduleMobile_Telecom;

                select = new Select().From("stages_actschedule_" + InstalledAppId);
                select.AddReference(Stage.Fields.StageScheduleId);
                select.AddReference(Stage.Fields.StageId);
                select.AddReference(Stage.Fields.ApprovalState);
                select.AddReference(Stage.Fields.AssignedUserId);
                // The status filter is Pending when the chosen flag equals
                // AppsHelpers.UserScheduleMobile and Completed otherwise. The flags are booleans,
                // so any flag with the same value also selects Pending.
                if(userScheduleMobile == AppsHelpers.UserScheduleMobile)
                    select.AddParameters(Stage.Fields.ScheduleStatus + "=" + WorkflowScheduleStatus.Pending);
                else
                    select.AddParameters(Stage.Fields.ScheduleStatus + "=" + WorkflowScheduleStatus.Completed);
                select.AddParameters("c."+Stage.Fields.StageId + "=" + InstalledAppId);
                select.AddParameters(Stage.Fields.FormId + "=" + SaleInsertId);
                select.AddParameters(Stage.Fields.ScheduleTable + "='" + Sale.Schema.SqlName + "'");

                // Parameter values sent alongside the query text, whose filters are also written
                // inline above.
                var dtParameters = new List<Unibase.Data.Parameter>();
                dtParameters.AddRange(new Unibase.Data.Parameter[]
                {
                    new(Stage.Fields.ScheduleStatus, WorkflowScheduleStatus.Pending),
                    new("c."+Stage.Fields.StageId, InstalledAppId),
                    new(Stage.Fields.FormId, SaleInsertId),
                    new(Stage.Fields.ScheduleTable, Sale.Schema.SqlName),
                });

                dt = await MakeService.SQLDatabase().ExecuteDataTableAsync(select.ToString(), dtParameters.ToArray());
                if (dt != null)
                    if (dt.HasRows())
                    {
                        // GetValidSchedule narrows the rows using the request's stage and partner
                        // and the form's assigneduserid, which is 0 when the form has none. Rows
                        // are checked again afterwards because the filter may remove them all.
                        dt = AppsHelpers.GetValidSchedule(dt, request.Stage,InstalledForUserId, request?.PartnerId,
                            dictObj.ContainsKey(Stage.Fields.AssignedUserId) ? Convert.ToInt64(dictObj[Stage.Fields.AssignedUserId]):0L);
                        if (dt.HasRows())
                        {
                            stageScheduleIdValue = dt.Rows[0]["stagescheduleid"];
                            stageIdValue = dt.Rows[0]["stageid"];

                            // An assigned user of 0 is treated as none and sent as null.
                            long? assignedUserIdValue =
                                Convert.ToInt64(dt.Rows[0]["assigneduserid"]);
                            if (assignedUserIdValue == 0)
                                assignedUserIdValue = null;

                            short? approvalStateValue =
                                Convert.ToInt16(dt.Rows[0]["approvalstate"]);

                            // The schedule update asks for a redirect to the form view, shown in a
                            // modal box.
                            int? postBackValue = (int)ApplicationPostBack.RedirectToFormView;
                            short? uiStyleValue = (short)UIStyle.ModalBox;

                            // Same contact column updates as the sale-kind branch, except there is
                            // no text flag and the enroll date always uses the 3240-day offset.
                            DataValue[] dataValues =
                            {
                                new("aadharverifiactiondate", null),
                                new("otptypeverificationstatus", OtpTypeVerificationStatus.Success),
                                new("verificationstatus", AadharVerificationStatus.Success),
                                new("isotpverified", true),
                                new("ismobiledevice", true),
                                new("systemenrolldate", AppsHelpers.GetCurrentDateTime()),
                                new("osenrolldate", AppsHelpers.GetCurrentDateFromTime(WorkflowConstants.DaysAdd, 3240)),
                                new("saleenrolledsource", 'M')
                            };
                            select = new Select().From($"{nameof(Bizgaze.CRM.Constants.Contacts)}_{InstalledAppId}");
                            select.AddParameters($"{Contact.Fields.Id}={defaultPKValue}");
                            foreach (var x in dataValues)
                            {
                                select.UpdateParameters(x);
                            }

                            await MakeService.SQLDatabase().ExecuteNonQueryAsync(select.ToString());

                            // Only the Description of this object is read below, where it feeds
                            // the schedule update.
                            StageSchedule scheduleUpdate = new StageSchedule();
                            scheduleUpdate.ScheduleStatus = WorkflowScheduleStatus.Completed;
                            scheduleUpdate.Description = AppsHelpers.GetMobileStageDescription(default);
                            scheduleUpdate.ModifiedDate = AppsHelpers.GetCurrentUtcDate();

                            // Completes the schedule under the mobile category. With the
                            // UserScheduleMobile flag, the applicant is the sale id and the
                            // assignee is the schedule row's user. Otherwise the applicant is the
                            // contact id and the assignee is the form's modified user, or null.
                            // The first view entity picks the table: NewSalesmanAction selects the
                            // sale table and any other action the contact table.
                            ActionResponse<StageSchedule>? response = await MakeService.StageManager()
                                .UpdateSchedule(InstalledAppId, null, null,
                                    stageScheduleIdValue, new NextWorkflowStageInputs
                                    {
                                        ApprovalState = approvalStateValue,
                                        Description = dictObj.ContainsKey(MobileConstants.LeadAddress)
                                            ? $"{scheduleUpdate.Description} :: {dictObj[MobileConstants.LeadAddress]}"
                                            : scheduleUpdate.Description,
                                        ScheduleStatus = WorkflowScheduleStatus.Completed,
                                        StageId = stageIdValue,
                                        WorkflowScheduleCategory = WorkflowScheduleCategory.Mobile,
                                        UserId = null,
                                        WorkflowScheduleId = dictObj["stagescheduleworkflowscheduleid"],
                                        ApprovalWorkflowId = dictObj["stagescheduleapprovalworkflowid"],
                                        ReferenceScheduleId = dictObj["stagescheduleid"],
                                        FormId = SaleInsertId,
                                        Id = defaultPKValue,
                                        PostBack = postBackValue,
                                        UIStyle = uiStyleValue,
                                        ApplicantId = userScheduleMobile == AppsHelpers.UserScheduleMobile ? dictObj[MobileConstants.SaleId] : dictObj[MobileConstants.ContactId],
                                        AssignedUserId = userScheduleMobile == AppsHelpers.UserScheduleMobile ? assignedUserIdValue : dictObj.ContainsKey(Unibase.Platform.Objects.BaseInfo.Fields.ModifiedUserId) ? dictObj[Unibase.Platform.Objects.BaseInfo.Fields.ModifiedUserId] : null,
                                        TableName = AppsHelpers.GetCreateScheduleExtension(
                                            viewResponse.Entity.FirstOrDefault().ApiController,
                                            viewResponse.Entity.FirstOrDefault()
                                                .ApiControllerAction == FormService.NewSalesmanAction
                                                ? Sale.Schema.SqlName
                                                : Contact.Schema.SqlName, userScheduleMobile),
                                        FormDataExtension = AppsHelpers.GetCreateFormDataExtension(
                                            viewResponse.Entity.FirstOrDefault().ApiController,
                                            dictObj,
                                            viewResponse.Entity.FirstOrDefault()
                                                .ApiControllerAction == FormService.NewSalesmanAction
                                                ? Sale.Schema.SqlName
                                                : Contact.Schema.SqlName,
                                            viewResponse.Entity.FirstOrDefault().RowId,
                                            viewResponse.Entity.FirstOrDefault().ActionPrimaryKey, userScheduleMobile)
                                    });
                            // On success, the same schedule action as in the sale-kind branch is
                            // appended.
                            if(response.IsSuccess)
                            {
                                viewResponse.Entity.Add(new ActionInfo
                                {
                                    ActionName = "schedule",
                                    ActionPrimaryKey = dictObj["stagescheduleid"],
                                    Message = ApplicationMessages.LoadSuccessMessage
                                });
                            }
                        }
                    }
            }
            #endregion

            #region Update lead data

            // Fetches lead data for defaultPKValue through the SPLChange action. Its message is
            // copied into the static NoRecords and DuplicateRow messages, which any later reader
            // of ApplicationMessages sees.
            var leadData =
                AppsHelpers.InstantApplication(InstalledAppId, Unibase.Platform.Objects.Actions.SPLChange,
                    defaultPKValue);
            
            ApplicationMessages.NoRecords = leadData.Message;
            ApplicationMessages.DuplicateRow = leadData.Message;
            // Prepares an update of the org_4 row whose organization id equals defaultPKValue.
            // Columns are added, and the statement runs, only when lead data is found.
            select = new Select().From("org_4");
            select.AddParameters($"{Organization.Fields.Id}={defaultPKValue}");
            if (leadData.IsSuccess && leadData.Entity.HasItems())
            {
                var sqlInfo = leadData.Entity.First();
                // All copied values come from the first row of the first special-field table of
                // the first lead entry.
                var table = sqlInfo.ToConvertActionInfo<FormActionResponse>().Entity.SpecialFields.First().Value;
                // A blank or missing modifiedby, modifieddate or assigneduserid is written as the
                // text "null" instead of a value.
                var modifiedBy = string.IsNullOrWhiteSpace(table.Rows[0]["modifiedby"]?.ToString()) ? "null" : table.Rows[0]["modifiedby"];
                var modifiedDate = string.IsNullOrWhiteSpace(table.Rows[0]["modifieddate"]?.ToString()) ? "null" : table.Rows[0]["modifieddate"];
                var assignedUserId = string.IsNullOrWhiteSpace(table.Rows[0]["assigneduserid"]?.ToString()) ? "null" : table.Rows[0]["assigneduserid"];

                // Extension is written as a JSON object with two string properties: serviceid 7
                // and attemptorderid 3 give {"serviceid": "7", "attemptorderid":"3"}.
                select.AddParameters(
                    "Extension={\"serviceid\": \"" + table.Rows[0][MobileConstants.ServiceId] +
                    "\", \"attemptorderid\":\"" +
                    table.Rows[0][Organization.Fields.AttemptOrderId] + "\"}", "new JSONB");
                // Each lead field is copied into the organization column of the same meaning:
                // status, reassign count, assigned staff ids and names, location, serviceability,
                // sale status and request type.
                select.UpdateParameters(new DataValue(Organization.Fields.LeadStatus,
                    table.Rows[0][LeadInformation.Fields.LeadStatus]));
                select.UpdateParameters(new DataValue(Organization.Fields.ReassignCount,
                    table.Rows[0][LeadInformation.Fields.ReassignCount]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedAgentId,
                    table.Rows[0][LeadInformation.Fields.AssignedAgentId]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedTSMId,
                    table.Rows[0][LeadInformation.Fields.AssignedTSMId]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedMerchandiserId,
                    table.Rows[0][LeadInformation.Fields.AssignedMerchandiserId]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedRSMId,
                    table.Rows[0][LeadInformation.Fields.AssignedRSMId]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedSRSMId,
                    table.Rows[0][LeadInformation.Fields.AssignedSRSMId]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedTLId,
                    table.Rows[0][LeadInformation.Fields.AssignedTLId]));
                select.UpdateParameters(new DataValue(Organization.Fields.LocationStatus,
                    table.Rows[0][LeadInformation.Fields.LocationStatus]));
                select.UpdateParameters(new DataValue(Organization.Fields.ServiceableStatus,
                    table.Rows[0][LeadInformation.Fields.ServiceableStatus]));
                select.UpdateParameters(new DataValue(Organization.Fields.SaleStatus,
                    table.Rows[0][LeadInformation.Fields.SaleStatus]));
                select.UpdateParameters(new DataValue(Organization.Fields.LSAID,
                    table.Rows[0][LeadInformation.Fields.LSAID]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedAgentName,
                    table.Rows[0][LeadInformation.Fields.AssignedAgentName]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedTSMName,
                    table.Rows[0][LeadInformation.Fields.AssignedTSMName]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedMerchandiserName,
                    table.Rows[0][LeadInformation.Fields.AssignedMerchandiserName]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedRSMName,
                    table.Rows[0][LeadInformation.Fields.AssignedRSMName]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedSRSMName,
                    table.Rows[0][LeadInformation.Fields.AssignedSRSMName]));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedTLName,
                    table.Rows[0][LeadInformation.Fields.AssignedTLName]));
                // The mobility operator is always set to NumberConstants.One, whatever the lead
                // row holds.
                select.UpdateParameters(new DataValue(Organization.Fields.MobilityOperatorId,
                    NumberConstants.One));
                select.UpdateParameters(new DataValue(Organization.Fields.RequestType,
                    table.Rows[0][LeadInformation.Fields.RequestType]));
                //ARPU calculation
                select.UpdateParameters(new DataValue(Organization.Fields.ARPUPlanId,
                    table.Rows[0][LeadInformation.Fields.ARPUPlanId]));
                select.UpdateParameters(new DataValue(Organization.Fields.ARPU,
                    table.Rows[0][LeadInformation.Fields.ARPU]));
                select.UpdateParameters(new DataValue(Organization.Fields.Discount,
                    table.Rows[0][LeadInformation.Fields.Discount]));
                //Deactivation of a lead that was already converted to a sale
                select.UpdateParameters(new DataValue(Organization.Fields.DeactivationInfo,
                    table.Rows[0][LeadInformation.Fields.DeactivationInfo]));
                //Lead meta data
                select.UpdateParameters(new DataValue(Organization.Fields.Meta,
                    table.Rows[0][LeadInformation.Fields.Meta]));
                // The three audit values prepared above are written last.
                select.UpdateParameters(new DataValue(Organization.Fields.ModifiedBy, modifiedBy));
                select.UpdateParameters(new DataValue(Organization.Fields.ModifiedDate, modifiedDate));
                select.UpdateParameters(new DataValue(Organization.Fields.AssignedUserId, assignedUserId));

                // Runs the organization update before any lead entry's posted form is executed.
                await MakeService.SQLDatabase().ExecuteNonQueryAsync(select.ToString());

                // For each lead entry with posted data, the first posted form is executed. Sale
                // results that have an action are appended through MakeInfo, keyed by action plus
                // row id, so action "Create" with row 15 gives "Create15". A salesql-<entry id>
                // action is appended for every such entry, whether or not the execution succeeded.
                foreach (var i in leadData.Entity)
                {
                    if (i.ToConvertActionInfo<FormActionResponse>().Entity.PostedDatas.HasItems())
                    {
                        ActionResponse<FormActionResponse>? result =
                            await MakeService.FormService()
                                .ExecuteAsync(i.ToConvertActionInfo<FormActionResponse>().Entity.PostedDatas.First());
                        if (result.IsSuccess)
                            foreach (var resultInfo in result.Entity)
                            {
                                if (resultInfo.ApiController == nameof(Sale) && resultInfo.ApiControllerAction != null)
                                {
                                    string uniqueKey = $"{resultInfo.ApiControllerAction}{resultInfo.RowId}"; 
                                    viewResponse.Entity.Add(resultInfo.MakeInfo(uniqueKey));
                                }
                            }

                        viewResponse.Entity.Add(new ActionInfo
                        {
                            ActionName = "salesql-" + i.Id,
                            ActionPrimaryKey = i.Id,
                            Message = ApplicationMessages.LoadSuccessMessage
                        });
                    }
                }
            }
            else
            {
                // Without lead data, one leadinfosql action reports the lead message, or NoRecords
                // when that message is empty. NoRecords was set from that same message above.
                viewResponse.Entity.Add(new ActionInfo
                {
                    ActionName = "leadinfosql",
                    ActionPrimaryKey = defaultPKValue,
                    Message = string.IsNullOrEmpty(leadData.Message) ? ApplicationMessages.NoRecords : leadData.Message
                });
            }

            #endregion

            #region Hold mobile schedules until the mobile device is verified

            // Android or iOS devices, compared without case, have their sale schedule put on Hold
            // and the contact's verification status set back to Pending. Any other device type, or
            // no device type key, skips this section.
            if (dictObj.ContainsKey(MobileConstants.DeviceType))
            {
                if (dictObj[MobileConstants.DeviceType]!.ToString()!.Equals(MobileConstants.AndroidDevice,
                    StringComparison.OrdinalIgnoreCase) || dictObj[MobileConstants.DeviceType]!.ToString().Equals(
                    MobileConstants.IOSDevice,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // Looks up the completed sale-form schedule whose id equals the form's
                    // stagescheduleid. That key must be present and convertible to a long.
                    select = new Select().From("stages_actschedule_" + InstalledAppId);
                    select.AddReference(Stage.Fields.StageScheduleId);
                    select.AddReference(Stage.Fields.StageId);
                    select.AddReference(Stage.Fields.ApprovalState);
                    select.AddReference(Stage.Fields.AssignedUserId);
                    select.AddParameters(Stage.Fields.ScheduleStatus + "=" + WorkflowScheduleStatus.Completed);
                    select.AddParameters(Stage.Fields.FormId + "=" + FormConstants.Sale);
                    select.AddParameters(Stage.Fields.ScheduleTable + "='" +
                                          Sale.Schema.SqlName + "'");
                    select.AddParameters(Stage.Fields.StageScheduleId + "=" + Convert.ToInt64(dictObj["stagescheduleid"]));
                    parameters = new List<Unibase.Data.Parameter>();
                    parameters.AddRange(new Unibase.Data.Parameter[]
                    {
                        new(Stage.Fields.ScheduleStatus, WorkflowScheduleStatus.Completed),
                        new(Stage.Fields.FormId, FormConstants.Sale),
                        new(Stage.Fields.ScheduleTable, Sale.Schema.SqlName),
                        new(Stage.Fields.StageScheduleId, dictObj["stagescheduleid"])
                    });

                    dt = await MakeService.SQLDatabase()
                        .ExecuteDataTableAsync(select.ToString(), parameters.ToArray());
                    if (dt != null)
                        if (dt.HasRows())
                        {
                            // Reads the first row the same way as the general branch, treating an
                            // assignee of 0 as null.
                            stageScheduleIdValue = dt.Rows[0]["stagescheduleid"];
                            stageIdValue = dt.Rows[0]["stageid"];

                            long? assignedUserIdValue =
                                Convert.ToInt64(dt.Rows[0]["assigneduserid"]);
                            if (assignedUserIdValue == 0)
                                assignedUserIdValue = null;

                            var approvalStateValue = Convert.ToInt16(dt.Rows[0]["approvalstate"]);

                            int? postBackValue = (int) ApplicationPostBack.RedirectToFormView;
                            short? uiStyleValue = (short) UIStyle.ModalBox;

                            // Only verificationstatus changes here, and it is set to Pending.
                            select = new Select().From($"{nameof(Bizgaze.CRM.Constants.Contacts)}_{InstalledAppId}");
                            select.AddParameters($"{Contact.Fields.Id}={defaultPKValue}");
                            select.UpdateParameters(new DataValue("verificationstatus",
                                AadharVerificationStatus.Pending));

                            await MakeService.SQLDatabase().ExecuteNonQueryAsync(select.ToString());

                            StageSchedule scheduleUpdate = new StageSchedule();
                            scheduleUpdate.ScheduleStatus = WorkflowScheduleStatus.Completed;
                            scheduleUpdate.Description = AppsHelpers.GetMobileStageDescription(default);
                            scheduleUpdate.ModifiedDate = AppsHelpers.GetCurrentUtcDate();

                            // Has the same shape as the general branch's update, but with Hold
                            // status, FormConstants.Sale as the form, the sale id as applicant,
                            // and the schedule row's assignee. The UserScheduleMobile flag is
                            // passed directly rather than chosen.
                            ActionResponse<StageSchedule>? response = await MakeService.StageManager()
                                .UpdateSchedule(InstalledAppId, null, null,
                                    stageScheduleIdValue, new NextWorkflowStageInputs
                                    {
                                        ApprovalState = approvalStateValue,
                                        Description = dictObj.ContainsKey(MobileConstants.LeadAddress)
                                            ? $"{scheduleUpdate.Description} :: {dictObj[MobileConstants.LeadAddress]}"
                                            : scheduleUpdate.Description,
                                        ScheduleStatus = WorkflowScheduleStatus.Hold,
                                        StageId = stageIdValue,
                                        WorkflowScheduleCategory = WorkflowScheduleCategory.Mobile,
                                        UserId = null,
                                        WorkflowScheduleId = dictObj["stagescheduleworkflowscheduleid"],
                                        ApprovalWorkflowId = dictObj["stagescheduleapprovalworkflowid"],
                                        ReferenceScheduleId = dictObj["stagescheduleid"],
                                        FormId = FormConstants.Sale,
                                        Id = defaultPKValue,
                                        PostBack = postBackValue,
                                        UIStyle = uiStyleValue,
                                        ApplicantId = dictObj[MobileConstants.SaleId],
                                        AssignedUserId = assignedUserIdValue,
                                        TableName = AppsHelpers.GetCreateScheduleExtension(
                                            viewResponse.Entity.FirstOrDefault().ApiController,
                                            viewResponse.Entity.FirstOrDefault()
                                                .ApiControllerAction == FormService.NewSalesmanAction
                                                ? Sale.Schema.SqlName
                                                : Contact.Schema.SqlName, AppsHelpers.UserScheduleMobile),
                                        FormDataExtension = AppsHelpers.GetCreateFormDataExtension(
                                            viewResponse.Entity.FirstOrDefault().ApiController,
                                            dictObj,
                                            viewResponse.Entity.FirstOrDefault()
                                                .ApiControllerAction == FormService.NewSalesmanAction
                                                ? Sale.Schema.SqlName
                                                : Contact.Schema.SqlName,
                                            viewResponse.Entity.FirstOrDefault().RowId,
                                            viewResponse.Entity.FirstOrDefault().ActionPrimaryKey,
                                            AppsHelpers.UserScheduleMobile)
                                    });

                            if(response.IsSuccess)
                            {
                                viewResponse.Entity.Add(new ActionInfo
                                {
                                    ActionName = "schedule",
                                    ActionPrimaryKey = dictObj["stagescheduleid"],
                                    Message = ApplicationMessages.LoadSuccessMessage
                                });
                            }
                        }
                }
            }

            #endregion

            // Returns the view response with every action appended above. The lead and mobile
            // sections run even when the view call failed.
            return viewResponse;
        }

        /// <summary>
        /// Public entry point. Passes the provider object's id value, request object, doc
        /// parameters and default primary key to the private overload.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request,
            FormActionProviderObject providerObject)
        {
            return await ExecuteAsync(request, providerObject.IdValue, providerObject.RequestObject,
                providerObject.DocParametersList, providerObject.DefaultPKValue);
        }

        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        public List<UniqueKey> AppliedApps
            => new();
    }
}
