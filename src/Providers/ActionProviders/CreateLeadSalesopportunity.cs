/*
 * Runs after a form is saved and, when the lead record with the form's primary key has the status
 * name "Closed-Converted", creates a "Sales" opportunity for the contact linked to that lead. The
 * lead's contact is loaded as an organization, and its stage decides whether that id goes into the
 * opportunity as a lead or as an organization with its default contact. The contact's default
 * address and first LOB, a number parsed from the lead's estimated name, identity settings and the
 * "New Business" type id fill in the opportunity before the opportunity manager saves it. A
 * missing stage or a failed save returns a "417" error. Every other path returns success with the
 * request object unchanged.
 */
using Bizgaze.CRM.Companies.Managers;
using Bizgaze.CRM.Contacts.Infos;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.CRM.Leads.Managers;
using Bizgaze.Transact.Opportunities.Requests;
using Microsoft.Extensions.DependencyModel;
using Dramedex.Managers;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Keys;
using Bizgaze.Transact.Opportunities.Managers;
using Unibase.Platform.Apps.Managers;
using Bizgaze.Transact.Opportunities.Infos;
using AutoMapper;
using Bizgaze.Transact.Opportunities.Managers.Validators;
using FluentValidation.Results;
using Bizgaze.TM;
namespace Dramedex.Providers.ActionProviders
{
    /// <summary>
    /// Post-action provider registered under the LeadOpportunity action key; its only logic is in
    /// ExecuteAsync.
    /// </summary>
    public class CreateLeadSalesopportunity : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => this.GetType().FullName;
        public string FormActionName => "Create Lead Sales opportunity";
        public string Description => "Create Lead Sales opportunity Post ActionProvider";
        public UniqueKey UniqueId => Dramedex.Transact.Actions.LeadOpportunity;
        public int ActionType => 2;
        /// <summary>
        /// A new empty list is returned on every read, so no apps are listed for this action.
        /// </summary>
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();

        /// <summary>
        /// Runs the whole lookup-and-create chain in order, because each step needs the ids found
        /// by the one before it.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            var ent = providerObject.IdValue;
            ExpandoObject vars = providerObject.RequestObject;
            var docs = providerObject.DocParametersList;
            long PKid = providerObject.DefaultPKValue;
            var _dbContext = DependencyConfig.Resolve<IDbContext>();
            IDictionary<string, object> dictObj = vars;
          
            ActionResponse<ExpandoObject> eResponse = new ActionResponse<ExpandoObject>();
            // Reading these keys through the ExpandoObject dictionary throws KeyNotFoundException
            // if the request object lacks "DocParameters" or "RequestObj".
            dynamic listParam = dictObj["DocParameters"];
            List<DocParameter> docPara = listParam;
            ExpandoObject res = (dynamic)dictObj["RequestObj"];
            // This select request, built from the action request, carries the identity and is
            // passed to every manager call below.
            SelectRequest srequest = SelectRequest.FromRequest(request);
            var _managerleadNew = DependencyConfig.Resolve<Dramedex.Managers.ILeadManager>();
            var _managerleadCrm = DependencyConfig.Resolve<Bizgaze.CRM.Leads.Managers.ILeadManager>();
            var _stageManager = DependencyConfig.Resolve<IStageManager>();
            var _OppManager = DependencyConfig.Resolve<IOpportunityManager>();
            var _organizationManager = DependencyConfig.Resolve<IOrganizationManager>();
            var _addressManager = DependencyConfig.Resolve<IAddressManager>();
            var _lobManager = DependencyConfig.Resolve<ILobManager>();
            // PKid is the primary key of the saved form, so the lead is looked up by that key;
            // with no lead, the method skips straight to the final success response.
            var leadValue = await _managerleadNew.GetDramedexLeadByLeadIdAsync(srequest, PKid);
            if (leadValue.Result != null)
            {
                // The lead's ContactId is used as the organization id; if no organization is
                // found, nothing is created and success is still returned.
                var info = await _organizationManager.GetOrganizationByIdAsync(srequest, leadValue.Result.ContactId);
                long LeadId = 0;
                long OrganizationId = 0;
                long orgContactId = 0;
                long Id = 0;
                if (info.Result != null)
                {
                    var stageinfo = await _stageManager.GetStageAsync(srequest, info.Result.StageId);
                    if (stageinfo.Result != null)
                    {
                        // With RefStatusId 1 the organization id becomes LeadId and OrganizationId
                        // stays 0; with any other status it becomes OrganizationId and its default
                        // org contact is also taken. Either way Id holds the id used for the
                        // address lookup.
                        if (stageinfo.Result.RefStatusId == 1)
                        {
                            LeadId = info.Result.OrganizationId;
                            Id = LeadId;
                        }
                        else
                        {
                            OrganizationId = info.Result.OrganizationId;
                            orgContactId = info.Result.DefaultOrgContactId;
                            Id = OrganizationId;
                        }
                    }
                    else
                    {
                        return ActionResponse<FormActionResponse>.CreateErrorResponse("417", "Stage not found");
                    }
                    // Joins the lead information row to the opportunity lead status table on
                    // leadstatusid and returns that status's opportunitylistname for this lead.
                    var qrStatus = new Select().From("mobilcrm_leadinformation li")
                   .InnerJoin("dramedex_opportunityleadstatus ls", Exp.EqColumns("ls.leadstatusid", "li.leadstatusid"))
                   .Where("mobilleadid", PKid)
                   .Columns("opportunitylistname as statusname");
                    var qrStatusCommand = qrStatus.ToString();
                    // If no row matches, the scalar is null, the comparison below fails and the
                    // method returns success without creating anything.
                    var statusname = await _dbContext.ExecuteScalarAsync<string>(base.GetConnection(request), qrStatusCommand, InstructionType.Text, qrStatus.GetParameters(SqlDialect.Default()));
                    if (statusname == "Closed-Converted")
                    {
                        var items = new List<Bizgaze.Transact.Opportunities.Requests.OpportunityItem>();
                        long BillingAddressId = 0;
                        long ShippingAddressId = 0;
                        long LobId = 0;
                        // Id is 0 only when the organization id itself is 0; then the address and
                        // LOB ids stay 0.
                        if (Id != 0)
                        {
                            // The one default address is used as both billing and shipping
                            // address.
                            var addressInfo = await _addressManager.GetDefaultAddressByContactIdAsync(srequest, Id);
                            if (addressInfo.Result != null)
                            {
                                BillingAddressId = addressInfo.Result.ContactAddressId;
                                ShippingAddressId = addressInfo.Result.ContactAddressId;
                                // Only the first LOB tied to the billing address is used, and only
                                // if its id is non-zero.
                                var lobResponse = await _lobManager.LobsByAddressIdAsync(srequest, BillingAddressId);
                                if (lobResponse.Result != null && lobResponse.Result.Count > 0)
                                {
                                    if (lobResponse.Result[0].LobId != 0)
                                    {
                                        LobId = lobResponse.Result[0].LobId;
                                    }
                                }
                            }

                        }
                        // Takes the text after the last '-' in the estimated name, so "10-20"
                        // gives 20. If that conversion throws, including on a null name, the text
                        // after the last '>' is tried with TryParse, so "<5>" gives 0 and "x>50"
                        // gives 50. If both fail, the value stays 0.
                        decimal estimatedCnt = 0;
                        try
                        {
                            estimatedCnt = Convert.ToDecimal(leadValue.Result.EstimatedName.Split('-').Last());
                        }
                        catch
                        {
                            decimal.TryParse(leadValue.Result.EstimatedName?.Split('>').Last(), out estimatedCnt);
                        }
                        
                        // Company and branch come from the identity's "companyid" and "branchid"
                        // settings, and Convert.ToInt64 throws if a setting value is not numeric.
                        // The branch id is also used as the ship-from address id, and the close
                        // date is one month from now minus one day.
                        var addNew = new Bizgaze.Transact.Opportunities.Requests.Opportunity
                        {
                            LeadId = LeadId,
                            OrganizationId = OrganizationId,
                            OrgContactId = orgContactId,
                            CompanyId = Convert.ToInt64(srequest.Identity.GetSetting("companyid").SettingValue),
                            ShipFromAddressId = Convert.ToInt64(srequest.Identity.GetSetting("branchid").SettingValue),
                            BranchId = Convert.ToInt64(srequest.Identity.GetSetting("branchid").SettingValue),
                            ShippingAddressId = ShippingAddressId,
                            BillingAddressId = BillingAddressId,
                            LobId = LobId,
                            SalesPersonId = Convert.ToInt64(srequest.Identity.UserId),
                            OpportunityName = "Sales",
                            OpportunitySubType = 0,
                            EstimatedYearlyConsumpton = estimatedCnt,
                            DistributorYearlyGrossMargin = 0,
                            FlagshipVolume=0,
                            PremiumVolume=0,
                            StandardVolume=0,
                            OemVolume=0,
                            GreaseVolume=0,
                            EMLocalMarketingProgramId=0,
                            MarketingProgramId=0,
                            DistributorMarketingProgram = "",
                            RefNo = "",
                            Volume = 0,
                            CloseDate = DateTime.UtcNow.AddDays(-1).AddMonths(1),
                            ExpiryDate = DateTime.UtcNow,
                            OpportunityDate = DateTime.UtcNow,
                            RecurringOpportunity = false,
                            RecurTenure = 0,
                            RecurTenureTypeId = 0,
                            RecurIterations = 0,                           
                           
                            Description = "",                           
                            OpportunityTypeId = 3,
                            RenewalOpportunityId = 0,
                            StageId = 0,
                            OpportunityItems = items
                        };

                        // Looks up the id of the opportunity type named "New Business".
                        var typeQr = new Select().From("bizgazetransact_opportunitytypes")
                     .Where("opportunitytypename", "New Business")
                     .Columns("opportunitytypeid");
                        var typeQrCommand = typeQr.ToString();
                        // The type name is bound under the name @opportunitytypename in a separate
                        // parameter list, and the scalar runs synchronously.
                        List<Parameter> typeParams = new List<Parameter>();
                        typeParams.Add(new Parameter("@opportunitytypename", "New Business"));
                        var typeid = _dbContext.ExecuteScalar<long>(base.GetConnection(request), typeQrCommand, InstructionType.Text, typeParams);
                        // This is set on OpportunityType; OpportunityTypeId keeps the fixed value
                        // 3 given above.
                        addNew.OpportunityType = typeid;
                        var result = await _OppManager.SaveOpportunityAsync(request, addNew, true);
                        // A failed save is passed back as a "417" error carrying the manager's
                        // message.
                        if (result.Status == ResponseStatus.Failed)
                        {
                            return ActionResponse<FormActionResponse>.CreateErrorResponse("417", result.Message);
                        }
                        // On success the original request object and primary key are returned
                        // unchanged.
                        var retObj = new FormActionResponse { Obj = dictObj as ExpandoObject, PkValue=PKid };



                        return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", retObj);
                    }
                }

            }
            // Reached when there is no lead, no organization or a status other than
            // "Closed-Converted"; it reports success without creating an opportunity.
            var retObj1 = new FormActionResponse { Obj = dictObj as ExpandoObject, PkValue = PKid };



            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", retObj1);
        }
    }
}
