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
    public class L360_LeadPayLoadPreActionProvider : BaseFormActionProvider, IFormActionProvider
    {

        public string ControllerClass { get { return typeof(L360_LeadPayLoadPreActionProvider).FullName; } }

        public string FormActionName { get { return "L360_PayLoad"; } }
        public string Description { get { return "L360_Pay Load"; } }

        public UniqueKey UniqueId { get { return L360_PayLoad; } }
        public int ActionType { get { return 1; } }
        async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, object IdValue, ExpandoObject obj, List<DocParameter> docParametersList, long defaultPKValue)
        {
            IDictionary<string, object> Values = obj;
            var selectRequest = SelectRequest.FromRequest(request);
            string leadid = "";
            var contactId = Convert.ToInt64(Values["contactid"].ToString());

            var select = new Select()
                .AllColumns()
                .From("mobilcrm_leadinformation")
                .Where("contactid", contactId);

            var parameters = new List<Parameter> { new Parameter("contactid", contactId) };
            DataTable leadTable = await GetDataTableAsync(selectRequest, select, parameters);
            if (leadTable.Rows.Count > 0)
            {
                leadid = leadTable.Rows[0]["mobilleadid"].ToString();

                var sapResponse = await DependencyConfig.Resolve<ILeadManager>().GetDramedexLeadByLeadIdAsync(selectRequest, Convert.ToInt64(leadid));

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
                if (sapResponse.Result != null && sapResponse.Result.IsfromL360)
                {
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
                    var _leadManager = DependencyConfig.Resolve<ILeadManager>();
                    var _contactManager = DependencyConfig.Resolve<IContactManager>();

                    string pkValue = "0";
                    if (Values.ContainsKey("leadid"))
                    {
                        pkValue = (Convert.ChangeType(Values["leadid"].ToString(), typeof(object))).ToString();
                    }

                    var leadDetails = new SelectResponse<LeadInformation>();
                    await _leadManager.GetDramedexLeadAsync(selectRequest, pkValue);


                    dynamic orgId = 0;
                    if (leadid != "0")
                    {
                        if (Values.ContainsKey("isintegration"))
                        {
                            orgId = Convert.ChangeType(Values["organizationid"].ToString(), typeof(object)).ToString();
                        }
                        else
                        {
                            orgId = Convert.ChangeType(Values["contactid"].ToString(), typeof(object)).ToString();
                        }


                        var contactDefaultDetails = await _contactManager.getdefautcontactnumberAsync(selectRequest, Convert.ToInt64(orgId));
                        var orgDetails = await _contactManager.GetOrganizationAsync(selectRequest, Convert.ToInt64(orgId));
                        string phone = "";
                        string email = "";
                        string mobilePhone = "";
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

                        if (pkValue == "")
                        {
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("error", "lead is mandatory");
                        }
                        else
                        {
                            SelectResponse<Address> sapadress = new SelectResponse<Address>();
                            sapadress = await DependencyConfig.Resolve<IAddressManager>().GetDefaultAddressByContactIdAsync(selectRequest, Convert.ToInt64(orgId));
                            IDictionary<string, object> request1 = new ExpandoObject();
                            List<ExpandoObject> Payload = new List<ExpandoObject>();

                            bool flag = true;
                            if (sapadress?.Result == null && Values.ContainsKey("contactaddressid") && Values.ContainsKey("cityid"))
                            {
                                flag = false;
                            }

                            if (flag)
                            {
                                if (sapadress.Result != null)
                                {
                                    if (sapadress.Result.StateName == null)
                                    {
                                        return ActionResponse<FormActionResponse>.CreateErrorResponse("error", "StateProvince is Required");
                                    }
                                    if (Values.ContainsKey("cityid"))
                                    {
                                        string[] arr = Values["cityid_addresscity"].ToString().Split(',');
                                        if (arr.Length > 0)
                                        {
                                            request1["city"] = string.IsNullOrEmpty(arr[0]) ? "" : arr[0];
                                            request1["country"] = string.IsNullOrEmpty(sapadress.Result.CountryName) ? "" : sapadress.Result.CountryName;
                                            request1["street"] = string.IsNullOrEmpty(Values["addressline1"].ToString()) ? "" : Values["addressline1"].ToString();
                                            request1["stateProvince"] = arr.Length < 3 || string.IsNullOrEmpty(arr[2].ToString()) ? "" : arr[2].ToString();
                                            request1["postalCode"] = string.IsNullOrEmpty(Values["zipcode"].ToString()) ? "" : Values["zipcode"].ToString();
                                        }
                                    }
                                    else
                                    {
                                        request1["city"] = string.IsNullOrEmpty(sapadress.Result.CityName) ? "" : sapadress.Result.CityName;
                                        request1["country"] = string.IsNullOrEmpty(sapadress.Result.CountryName) ? "" : sapadress.Result.CountryName;
                                        request1["street"] = string.IsNullOrEmpty(sapadress.Result.Addressline1) ? "" : sapadress.Result.Addressline1;
                                        request1["stateProvince"] = string.IsNullOrEmpty(sapadress.Result.StateName) ? "" : sapadress.Result.StateName;
                                        request1["postalCode"] = string.IsNullOrEmpty(sapadress.Result.ZipCode) ? "" : sapadress.Result.ZipCode;

                                    }
                                }
                                else
                                {
                                    request1["city"] = string.IsNullOrEmpty(sapResponse.Result.City) ? "" : sapResponse.Result.City;
                                    request1["country"] = string.IsNullOrEmpty(sapResponse.Result.Country) ? "" : sapResponse.Result.Country;
                                    request1["street"] = string.IsNullOrEmpty(sapResponse.Result.Street) ? "" : sapResponse.Result.Street;
                                    request1["stateProvince"] = string.IsNullOrEmpty(sapResponse.Result.StateProvince) ? "" : sapResponse.Result.StateProvince;
                                    request1["postalCode"] = string.IsNullOrEmpty(sapResponse.Result.PostalCode) ? "" : sapResponse.Result.PostalCode;
                                }


                                request1["company"] = string.IsNullOrEmpty(sapResponse.Result.OrganizationName) ? "" : sapResponse.Result.OrganizationName;
                                request1["customerSegment"] = string.IsNullOrEmpty(CustomerSegmentName) ? "" : CustomerSegmentName;
                                request1["customerSubChannelType"] = string.IsNullOrEmpty(CustomerSubChannelName) ? "" : CustomerSubChannelName;
                                request1["description"] = string.IsNullOrEmpty(Description_l360) ? "" : Description_l360;
                                request1["distributorAccountId"] = string.IsNullOrEmpty(sapResponse.Result.DistributorAccountId.ToString()) ? "" : sapResponse.Result.DistributorAccountId.ToString();
                                request1["distributorLubeEngineerEmail"] = string.IsNullOrEmpty(sapResponse.Result.DistributorLubeEngineerMail) ? "" : sapResponse.Result.DistributorLubeEngineerMail;
                                request1["email"] = email;
                                request1["estimatedYearlyConsumption"] = string.IsNullOrEmpty(EstimatedYearlyConsumptionName) ? "" : EstimatedYearlyConsumptionName;


                                request1["firstName"] = string.IsNullOrEmpty(sapResponse.Result.FirstName) ? "" : sapResponse.Result.FirstName;

                                request1["isLeadConverted"] = sapResponse.Result.IsLeadConverted;

                                request1["lastName"] = string.IsNullOrEmpty(sapResponse.Result.LastName) ? "" : sapResponse.Result.LastName;
                                request1["leadId"] = string.IsNullOrEmpty(sapResponse.Result.LeadId) ? "" : sapResponse.Result.LeadId;
                                request1["marketingProgram"] = string.IsNullOrEmpty(sapResponse.Result.MarketingProgram) ? "" : sapResponse.Result.MarketingProgram;
                                request1["ownerEmail"] = string.IsNullOrEmpty(sapResponse.Result.Owneremail) ? "" : sapResponse.Result.Owneremail;
                                request1["phone"] = string.IsNullOrEmpty(phone) ? "" : phone;

                                request1["mobilePhone"] = string.IsNullOrEmpty(mobilePhone) ? "" : mobilePhone;

                                request1["primaryDistributorSalesRepEmail"] = string.IsNullOrEmpty(sapResponse.Result.PrimaryDistributorSalesrepEmail) ? "" : sapResponse.Result.PrimaryDistributorSalesrepEmail;
                                request1["requestSentDate"] = string.IsNullOrEmpty(sapResponse.Result.RequestSentDate.ToString()) ? "" : sapResponse.Result.RequestSentDate.ToString();
                                request1["sectorChannel"] = string.IsNullOrEmpty(SectorChannelName) ? "" : SectorChannelName;
                                request1["size"] = string.IsNullOrEmpty(SizeBuyerName) ? "" : SizeBuyerName;
                                request1["status"] = string.IsNullOrEmpty(LeadStatusName_L360) ? "" : LeadStatusName_L360;
                                request1["subSectorSubChannel"] = string.IsNullOrEmpty(SubSectorChannelName) ? "" : SubSectorChannelName;
                                request1["title"] = string.IsNullOrEmpty(title) ? "" : title;
                                request1["unitOfMeasure"] = string.IsNullOrEmpty(UnitOfMeasureName) ? "" : UnitOfMeasureName;
                                request1["website"] = string.IsNullOrEmpty(sapResponse.Result.WebSite) ? "" : sapResponse.Result.WebSite;


                                Payload.Add(request1 as ExpandoObject);
                                var output = await DependencyConfig.Resolve<IIntegratorManager>().ExecuteRequestByServiceCodeAsync(request, "l360_updatelead", new ExecuteService() { ArrayPayLoad = Payload });
                                if (output.Status != ResponseStatus.Success)
                                    return ActionResponse<FormActionResponse>.CreateErrorResponse("error", output.Message);

                            }
                        }
                    }
                }
            }

            var Response = new FormActionResponse();
            Response.Obj = Values as ExpandoObject;
            Response.PkValue = defaultPKValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("Success", Response);
        }
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject) => await ExecuteAsync(request, providerObject.IdValue, providerObject.RequestObject, providerObject.DocParametersList, providerObject.DefaultPKValue);

        public List<UniqueKey> AppliedApps => new List<UniqueKey>() { };
    }
}
