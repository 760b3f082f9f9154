/*
 * Forwards a submitted form's payload to an integration service, running it as an administrator of
 * the tenant assigned to the distributor's organization. The distributor account id in the payload
 * selects a sync setting for the caller's source. That setting points to an organization, whose
 * assigned tenant yields an admin identity. The service runs under that identity, and its message,
 * prefixed with the identity's name, becomes the action's success or error response.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Platform.Data;
using Unibase.Platform.Forms;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Unibase.Platform.Integrations.Managers;
using Bizgaze.CRM.Contacts.Managers;
using Unibase.Platform.Common.Managers;
using Unibase.Dependency;

namespace Dramedex.Providers.ActionProviders
{
    public class L360_CreateDramedexServSourcePreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => "Dramedex.Providers.ActionProviders.L360_CreateDramedexServSourcePreActionProvider";
        public string FormActionName => "L360_CreateDramedexServ";
        public string Description => "L360_DramedexServ Source ActionProvider";
        public UniqueKey UniqueId => Transact.Actions.CreateDramedexServ;
        public int ActionType => 1;
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();
        /// <summary>
        /// Unpacks the provider object and delegates to the private overload, which does all the
        /// work.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject) => await ExecuteAsync(request, providerObject.IdValue, providerObject.RequestObject, providerObject.DocParametersList, providerObject.DefaultPKValue);
        private async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, object IdValue, ExpandoObject obj, List<Unibase.Platform.Forms.Requests.DocParameter> docParametersList, long defaultPKValue)
        {
            // An ExpandoObject is an IDictionary<string, object>, so a missing
            // "distributoraccountid" or "accountid" key throws KeyNotFoundException here instead
            // of returning null.
            IDictionary<string, dynamic> objExpandoDict = obj;
            var distributorAccountId = objExpandoDict["distributoraccountid"].ToString();
            var accountId = objExpandoDict["accountid"].ToString();
            // Only an existing "contactid" key is overwritten. For example, an accountid of "1042"
            // makes contactid 1042L. A non-numeric accountid throws FormatException. The edit
            // changes the same payload sent to the service below.
            if (objExpandoDict.ContainsKey("contactid"))
                objExpandoDict["contactid"] = Convert.ToInt64(accountId);
            var selectRequest = SelectRequest.FromRequest(request);
            var form = await DependencyConfig.Resolve<IFormManager>().GetFormAsync(selectRequest, Convert.ToInt64(IdValue));
            var orgManager = DependencyConfig.Resolve<IOrganizationManager>();
            var sourceManager = DependencyConfig.Resolve<ISourceManager>();
            var userManager = DependencyConfig.Resolve<IUserManager>();
            var addressManager = DependencyConfig.Resolve<IAddressManager>();
            // The setting is found by the caller's source id plus the distributor account id. A
            // null result means no match and returns error code "1".
            var srcResp = await sourceManager.GetSyncSettingAsync(selectRequest, selectRequest.Identity.SourceId, distributorAccountId);
            if (srcResp.Result == null)
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Please Enter Valid SourceName Or DistributorAccountId");
            var distributorOrgDetails = await orgManager.GetOrganizationByGuidAsync(selectRequest, srcResp.Result.RefGuid);
            // The tenant comes from the organization whose guid the sync setting references.
            long tenantId = distributorOrgDetails.Result.AssaignedTenantId;
            var integratorManager = DependencyConfig.Resolve<IIntegratorManager>();
            var identity = await userManager.GenerateAdminAuthenticationAsync(tenantId);
            if (identity == null)
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Generate Identity failed for Tenant - " + tenantId);
            request = new ActionRequest { Identity = identity };
            var processorRequest = new ActionRequest { Identity = identity };
            // The service receives the whole payload, including any rewritten contactid.
            var serviceResponse = await integratorManager.ExecuteRequestByServiceCodeAsync(processorRequest,"mobilservplan_mobilservplan", new Unibase.Platform.Integrations.Requests.ExecuteService()
            {
                PayLoad = objExpandoDict as ExpandoObject
            });
            if (serviceResponse.Status == ResponseStatus.Error)
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", processorRequest.Identity.Name + " - " + serviceResponse.Message);
            // No object is returned, and the caller's defaultPKValue is passed back unchanged as
            // the primary key.
            return ActionResponse<FormActionResponse>.CreateSuccessResponse(processorRequest.Identity.Name + " - " + serviceResponse.Message, new FormActionResponse()
            {
                Obj = null,
                PkValue = defaultPKValue
            });
        }
    }
}
