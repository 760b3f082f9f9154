/*
 * Pushes a lead update to an outside integration after a form action, if the lead is flagged as
 * coming from L360. The form's contactid finds a row in mobilcrm_leadinformation, and its
 * mobilleadid loads the stored lead through ILeadManager. Each text field in the payload comes
 * from the form first and falls back to the stored lead. Contact details come from the default
 * records of the resolved organization or contact, and the address comes from the form, the
 * default address or the stored lead. The single-object payload is sent under service code
 * "l360_updatelead". Only a failed integration call or a missing state name turns the result into
 * an error; every other path returns success with the form values unchanged.
 */
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Dramedex.Infos;
using Dramedex.Managers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Integrations.Managers;
using Unibase.Platform.Integrations.Requests;
using Unibase.Platform.Keys;
using static Dramedex.Transact.Actions;

namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Form action provider for the L360_PayLoad action; the public ExecuteAsync is the entry point
    /// and passes the unpacked provider object to the private overload.
    /// </summary>
    public class L360_LeadPayLoadPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {

        /// <summary>
        /// Identifies the provider by its full type name.
        /// </summary>
        public string ControllerClass { get { return typeof(L360_LeadPayLoadPreActionProvider).FullName; } }

        public string FormActionName { get { return "L360_PayLoad"; } }
        public string Description { get { return "L360_Pay Load"; } }

        /// <summary>
        /// The key comes from the statically imported Dramedex.Transact.Actions and must match the
        /// action this provider is registered for.
        /// </summary>
        public UniqueKey UniqueId { get { return L360_PayLoad; } }
        public int ActionType { get { return 1; } }
        /// <summary>
        /// Gets its result by reading the lead for the submitted contact and sending one update
        /// only when the stored lead has IsfromL360 set. When no lead row exists or the flag is
        /// false, it skips the integration call and still returns success.
        /// </summary>
        async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, object IdValue, ExpandoObject obj, List<DocParameter> docParametersList, long defaultPKValue)
        {
            IDictionary<string, object> Values = obj;
            var selectRequest = SelectRequest.FromRequest(request);
            // Stays "" when no lead row is found; in that case the whole update block is skipped.
            string leadid = "";
            // The form must carry "contactid" as a number, or the lookup cannot run: a missing key
            // or a non-numeric value throws before any query.
            var contactId = Convert.ToInt64(Values["contactid"].ToString());

            // Reads every column of the lead information rows for this contact; the matching
            // parameter list is built on the next line and passed with it.
            var select = new Select()
                .AllColumns()
                .From("mobilcrm_leadinformation")
                .Where("contactid", contactId);

            var parameters = new List<Parameter> { new Parameter("contactid", contactId) };
            DataTable leadTable = await GetDataTableAsync(selectRequest, select, parameters);
            // Only the first row is used if the contact has several lead rows.
            if (leadTable.Rows.Count > 0)
            {
                // mobilleadid is the key passed to GetDramedexLeadByLeadIdAsync; its result,
                // sapResponse, is the fallback source for most payload fields.
                leadid = leadTable.Rows[0]["mobilleadid"].ToString();

                var sapResponse = await DependencyConfig.Resolve<ILeadManager>().GetDramedexLeadByLeadIdAsync(selectRequest, Convert.ToInt64(leadid));

                // These hold the values sent in the payload; starting at "" means an absent form
                // key with no stored fallback still sends an empty string.
                string CustomerSegmentName = "";
                string SectorChannelName = "";
                string SubSectorChannelName = "";
                string CustomerSubChannelName = "";
                string SizeBuyerName = "";
                string LeadStatusName_L360 = "";
                string Description_l360 = "";
                string UnitOfMeasureName = "";
                string EstimatedYearlyConsumptionName = "";
                string title = "";
                // Only leads marked IsfromL360 are sent on, so other leads pass straight to the
                // success response.
                if (sapResponse.Result != null && sapResponse.Result.IsfromL360)
                {
                    // Form values are collected first. A key that is present overrides the stored
                    // lead unless its value is empty, which the fallback block below handles.
                    if (Values.ContainsKey("customersegmentid_segmentname"))
                    {
                        CustomerSegmentName = Values["customersegmentid_segmentname"].ToString();
                    }
                    if (Values.ContainsKey("sectorchannelid_sectorchannelname"))
                    {
                        SectorChannelName = Values["sectorchannelid_sectorchannelname"].ToString();
                    }
                    if (Values.ContainsKey("subsectorsubchannelid_subsectorchannelname"))
                    {
                        SubSectorChannelName = Values["subsectorsubchannelid_subsectorchannelname"].ToString();
                    }
                    if (Values.ContainsKey("customersubchanneltypeid_customersubchannelname"))
                    {
                        CustomerSubChannelName = Values["customersubchanneltypeid_customersubchannelname"].ToString();
                    }
                    if (Values.ContainsKey("sizebuyerid_sizebuyername"))
                    {
                        SizeBuyerName = Values["sizebuyerid_sizebuyername"].ToString();
                    }
                    if (Values.ContainsKey("leadstatusid_opportunitylistname"))
                    {
                        LeadStatusName_L360 = Values["leadstatusid_opportunitylistname"].ToString();
                    }
                    if (Values.ContainsKey("unitofmeasureid_opportunitylistname"))
                    {
                        UnitOfMeasureName = Values["unitofmeasureid_opportunitylistname"].ToString();
                    }
                    if (Values.ContainsKey("estimatedyearlyconsumptionid_opportunitylistname"))
                    {
                        EstimatedYearlyConsumptionName = Values["estimatedyearlyconsumptionid_opportunitylistname"].ToString();
                    }
                    if (Values.ContainsKey("title"))
                    {
                        title = Values["title"].ToString();
                    }
                    if (Values.ContainsKey("description"))
                    {
                        Description_l360 = Values["description"].ToString();
                    }

                    // Any name still null or empty takes the stored lead's value. For example, if
                    // the form sends customersegmentid_segmentname as "", SegmentName is used.
                    // Unit of measure falls back to OpportunityListName and yearly consumption to
                    // EstimatedName.
                    if (string.IsNullOrEmpty(CustomerSegmentName))
                    {
                        CustomerSegmentName = sapResponse.Result.SegmentName;
                    }
                    if (string.IsNullOrEmpty(SectorChannelName))
                    {
                        SectorChannelName = sapResponse.Result.SectorChannelName;
                    }
                    if (string.IsNullOrEmpty(SubSectorChannelName))
                    {
                        SubSectorChannelName = sapResponse.Result.SubSectorChannelName;
                    }
                    if (string.IsNullOrEmpty(CustomerSubChannelName))
                    {
                        CustomerSubChannelName = sapResponse.Result.CustomerSubChannelName;
                    }
                    if (string.IsNullOrEmpty(SizeBuyerName))
                    {
                        SizeBuyerName = sapResponse.Result.SizeBuyerName;
                    }
                    if (string.IsNullOrEmpty(LeadStatusName_L360))
                    {
                        LeadStatusName_L360 = sapResponse.Result.LeadStatusName;
                    }
                    if (string.IsNullOrEmpty(UnitOfMeasureName))
                    {
                        UnitOfMeasureName = sapResponse.Result.OpportunityListName;
                    }
                    if (string.IsNullOrEmpty(EstimatedYearlyConsumptionName))
                    {
                        EstimatedYearlyConsumptionName = sapResponse.Result.EstimatedName;
                    }
                    if (string.IsNullOrEmpty(Description_l360))
                    {
                        Description_l360 = sapResponse.Result.Description;
                    }
                    if (string.IsNullOrEmpty(title))
                    {
                        title = sapResponse.Result.Title;
                    }

                    if (Values.ContainsKey("contactaddressid"))
                    {
                        var contactaddressid = Values["contactaddressid"].ToString();
                    }
                    // Both managers come from the dependency container and are used for the
                    // contact, email and phone lookups below.
                    var _leadManager = DependencyConfig.Resolve<ILeadManager>();
                    var _contactManager = DependencyConfig.Resolve<IContactManager>();

                    // Defaults to "0" when the form has no "leadid"; otherwise it holds the form's
                    // leadid as a string.
                    string pkValue = "0";
                    if (Values.ContainsKey("leadid"))
                    {
                        pkValue = (Convert.ChangeType(Values["leadid"].ToString(), typeof(object))).ToString();
                    }

                    var leadDetails = new SelectResponse<LeadInformation>();
                    await _leadManager.GetDramedexLeadAsync(selectRequest, pkValue);


                    // Declared dynamic and ends up holding a string; each later lookup parses it
                    // with Convert.ToInt64.
                    dynamic orgId = 0;
                    // leadid here is the mobilleadid read from the lead row, not the form's
                    // leadid.
                    if (leadid != "0")
                    {
                        // When the form carries "isintegration", the form's organizationid is used
                        // for the contact and address lookups. In that case "organizationid" must
                        // be present. Otherwise the form's contactid is used.
                        if (Values.ContainsKey("isintegration"))
                        {
                            orgId = Convert.ChangeType(Values["organizationid"].ToString(), typeof(object)).ToString();
                        }
                        else
                        {
                            orgId = Convert.ChangeType(Values["contactid"].ToString(), typeof(object)).ToString();
                        }


                        // Default number of the resolved contact; it feeds "phone" only when the
                        // organization lookup below succeeds.
                        var contactDefaultDetails = await _contactManager.getdefautcontactnumberAsync(selectRequest, Convert.ToInt64(orgId));
                        var orgDetails = await _contactManager.GetOrganizationAsync(selectRequest, Convert.ToInt64(orgId));
                        string phone = "";
                        string email = "";
                        string mobilePhone = "";
                        // If no organization is found, phone, email and mobilePhone all stay "".
                        // If it is found, email and mobile phone come from its
                        // DefaultOrgContactId, while phone comes from orgId's own default number.
                        if (orgDetails.Result != null)
                        {
                            var contactEmailDefault = await _contactManager.getdefautcontactemailAsync(selectRequest, orgDetails.Result.DefaultOrgContactId);
                            var contactNumberDefault = await _contactManager.getdefautcontactnumberAsync(selectRequest, orgDetails.Result.DefaultOrgContactId);
                            if (contactDefaultDetails.Result != null)
                            {
                                phone = contactDefaultDetails.Result.PhoneNumber;
                            }
                            if (contactEmailDefault.Result != null)
                            {
                                email = contactEmailDefault.Result.EmailAddress;
                            }
                            if (contactNumberDefault.Result?.PhoneNumber != null)
                            {
                                mobilePhone = contactNumberDefault.Result.PhoneNumber;
                            }
                        }

                        // An empty-string leadid in the form ends the action with a "lead is
                        // mandatory" error; an absent key leaves "0" and continues.
                        if (pkValue == "")
                        {
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("error", "lead is mandatory");
                        }
                        else
                        {
                            SelectResponse<Address> defaultAddress = new SelectResponse<Address>();
                            // The default address of the resolved organization or contact decides
                            // which address source the payload uses.
                            defaultAddress = await DependencyConfig.Resolve<IAddressManager>().GetDefaultAddressByContactIdAsync(selectRequest, Convert.ToInt64(orgId));
                            IDictionary<string, object> leadPayload = new ExpandoObject();
                            List<ExpandoObject> Payload = new List<ExpandoObject>();

                            bool sendUpdate = true;
                            // No update is sent when there is no default address but the form has
                            // both contactaddressid and cityid; the method then falls through to
                            // success.
                            if (defaultAddress?.Result == null && Values.ContainsKey("contactaddressid") && Values.ContainsKey("cityid"))
                            {
                                sendUpdate = false;
                            }

                            if (sendUpdate)
                            {
                                // With a default address, its StateName must be non-null or the
                                // action fails. The city fields then come from the form when
                                // cityid is present, and from the default address otherwise.
                                if (defaultAddress.Result != null)
                                {
                                    if (defaultAddress.Result.StateName == null)
                                    {
                                        return ActionResponse<FormActionResponse>.CreateErrorResponse("error", "StateProvince is Required");
                                    }
                                    if (Values.ContainsKey("cityid"))
                                    {
                                        // cityid_addresscity is split on commas: the first part
                                        // becomes city and the third becomes stateProvince. For
                                        // example, "A,B,C" gives city "A" and stateProvince "C",
                                        // while "A,B" gives stateProvince "". Country still comes
                                        // from the default address. On this path the form must
                                        // also carry addressline1 and zipcode.
                                        string[] cityParts = Values["cityid_addresscity"].ToString().Split(',');
                                        if (cityParts.Length > 0)
                                        {
                                            leadPayload["city"] = string.IsNullOrEmpty(cityParts[0]) ? "" : cityParts[0];
                                            leadPayload["country"] = string.IsNullOrEmpty(defaultAddress.Result.CountryName) ? "" : defaultAddress.Result.CountryName;
                                            leadPayload["street"] = string.IsNullOrEmpty(Values["addressline1"].ToString()) ? "" : Values["addressline1"].ToString();
                                            leadPayload["stateProvince"] = cityParts.Length < 3 || string.IsNullOrEmpty(cityParts[2]) ? "" : cityParts[2];
                                            leadPayload["postalCode"] = string.IsNullOrEmpty(Values["zipcode"].ToString()) ? "" : Values["zipcode"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        leadPayload["city"] = string.IsNullOrEmpty(defaultAddress.Result.CityName) ? "" : defaultAddress.Result.CityName;
                                        leadPayload["country"] = string.IsNullOrEmpty(defaultAddress.Result.CountryName) ? "" : defaultAddress.Result.CountryName;
                                        leadPayload["street"] = string.IsNullOrEmpty(defaultAddress.Result.Addressline1) ? "" : defaultAddress.Result.Addressline1;
                                        leadPayload["stateProvince"] = string.IsNullOrEmpty(defaultAddress.Result.StateName) ? "" : defaultAddress.Result.StateName;
                                        leadPayload["postalCode"] = string.IsNullOrEmpty(defaultAddress.Result.ZipCode) ? "" : defaultAddress.Result.ZipCode;

                                    }
                                }
                                else
                                {
                                    // Without a default address, and with the form lacking cityid
                                    // or contactaddressid, every address field comes from the
                                    // stored lead.
                                    leadPayload["city"] = string.IsNullOrEmpty(sapResponse.Result.City) ? "" : sapResponse.Result.City;
                                    leadPayload["country"] = string.IsNullOrEmpty(sapResponse.Result.Country) ? "" : sapResponse.Result.Country;
                                    leadPayload["street"] = string.IsNullOrEmpty(sapResponse.Result.Street) ? "" : sapResponse.Result.Street;
                                    leadPayload["stateProvince"] = string.IsNullOrEmpty(sapResponse.Result.StateProvince) ? "" : sapResponse.Result.StateProvince;
                                    leadPayload["postalCode"] = string.IsNullOrEmpty(sapResponse.Result.PostalCode) ? "" : sapResponse.Result.PostalCode;
                                }


                                // The remaining fields mix stored-lead data, the resolved form
                                // names and the contact lookups. Every string is normalized so
                                // that null is sent as "".
                                leadPayload["company"] = string.IsNullOrEmpty(sapResponse.Result.OrganizationName) ? "" : sapResponse.Result.OrganizationName;
                                leadPayload["customerSegment"] = string.IsNullOrEmpty(CustomerSegmentName) ? "" : CustomerSegmentName;
                                leadPayload["customerSubChannelType"] = string.IsNullOrEmpty(CustomerSubChannelName) ? "" : CustomerSubChannelName;
                                leadPayload["description"] = string.IsNullOrEmpty(Description_l360) ? "" : Description_l360;
                                // The account id is turned into text with ToString; an empty
                                // result is sent as "".
                                leadPayload["distributorAccountId"] = string.IsNullOrEmpty(sapResponse.Result.DistributorAccountId.ToString()) ? "" : sapResponse.Result.DistributorAccountId.ToString();
                                leadPayload["distributorLubeEngineerEmail"] = string.IsNullOrEmpty(sapResponse.Result.DistributorLubeEngineerMail) ? "" : sapResponse.Result.DistributorLubeEngineerMail;
                                leadPayload["email"] = email;
                                leadPayload["estimatedYearlyConsumption"] = string.IsNullOrEmpty(EstimatedYearlyConsumptionName) ? "" : EstimatedYearlyConsumptionName;


                                leadPayload["firstName"] = string.IsNullOrEmpty(sapResponse.Result.FirstName) ? "" : sapResponse.Result.FirstName;

                                // Sent as its own value rather than as a string, unlike the other
                                // fields.
                                leadPayload["isLeadConverted"] = sapResponse.Result.IsLeadConverted;

                                leadPayload["lastName"] = string.IsNullOrEmpty(sapResponse.Result.LastName) ? "" : sapResponse.Result.LastName;
                                leadPayload["leadId"] = string.IsNullOrEmpty(sapResponse.Result.LeadId) ? "" : sapResponse.Result.LeadId;
                                leadPayload["marketingProgram"] = string.IsNullOrEmpty(sapResponse.Result.MarketingProgram) ? "" : sapResponse.Result.MarketingProgram;
                                leadPayload["ownerEmail"] = string.IsNullOrEmpty(sapResponse.Result.Owneremail) ? "" : sapResponse.Result.Owneremail;
                                leadPayload["phone"] = string.IsNullOrEmpty(phone) ? "" : phone;

                                leadPayload["mobilePhone"] = string.IsNullOrEmpty(mobilePhone) ? "" : mobilePhone;

                                leadPayload["primaryDistributorSalesRepEmail"] = string.IsNullOrEmpty(sapResponse.Result.PrimaryDistributorSalesrepEmail) ? "" : sapResponse.Result.PrimaryDistributorSalesrepEmail;
                                // The date is sent as text using the default ToString format of
                                // its type; an empty result is sent as "".
                                leadPayload["requestSentDate"] = string.IsNullOrEmpty(sapResponse.Result.RequestSentDate.ToString()) ? "" : sapResponse.Result.RequestSentDate.ToString();
                                leadPayload["sectorChannel"] = string.IsNullOrEmpty(SectorChannelName) ? "" : SectorChannelName;
                                leadPayload["size"] = string.IsNullOrEmpty(SizeBuyerName) ? "" : SizeBuyerName;
                                leadPayload["status"] = string.IsNullOrEmpty(LeadStatusName_L360) ? "" : LeadStatusName_L360;
                                leadPayload["subSectorSubChannel"] = string.IsNullOrEmpty(SubSectorChannelName) ? "" : SubSectorChannelName;
                                leadPayload["title"] = string.IsNullOrEmpty(title) ? "" : title;
                                leadPayload["unitOfMeasure"] = string.IsNullOrEmpty(UnitOfMeasureName) ? "" : UnitOfMeasureName;
                                leadPayload["website"] = string.IsNullOrEmpty(sapResponse.Result.WebSite) ? "" : sapResponse.Result.WebSite;


                                // The integration takes an array payload, so the single lead
                                // object is wrapped in a one-item list.
                                Payload.Add(leadPayload as ExpandoObject);
                                // The integrator manager resolves the service code
                                // "l360_updatelead" and sends the payload, passing the original
                                // action request through.
                                var output = await DependencyConfig.Resolve<IIntegratorManager>().ExecuteRequestByServiceCodeAsync(request, "l360_updatelead", new ExecuteService() { ArrayPayLoad = Payload });
                                // A non-success status fails the form action and passes back the
                                // integrator's message.
                                if (output.Status != ResponseStatus.Success)
                                    return ActionResponse<FormActionResponse>.CreateErrorResponse("error", output.Message);

                            }
                        }
                    }
                }
            }

            // On success the submitted form values are returned as they came, with PkValue set to
            // the caller's default primary key.
            var Response = new FormActionResponse();
            Response.Obj = Values as ExpandoObject;
            Response.PkValue = defaultPKValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("Success", Response);
        }
        /// <summary>
        /// Unpacks the provider object into the id value, request object, document parameters and
        /// default primary key, and awaits the private overload.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject) => await ExecuteAsync(request, providerObject.IdValue, providerObject.RequestObject, providerObject.DocParametersList, providerObject.DefaultPKValue);

        /// <summary>
        /// Returns a new empty list on each access.
        /// </summary>
        public List<UniqueKey> AppliedApps => new List<UniqueKey>() { };
    }
}
