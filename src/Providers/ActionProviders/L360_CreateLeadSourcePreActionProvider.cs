/*
 * Runs a form action that hands the submitted record to another tenant's
 * "organizations_createleads" integration service. It reads the distributor account id from the
 * record, finds the sync setting for the caller's source and that account, and loads the linked
 * organization. It then signs in as an admin of that organization's assigned tenant and calls the
 * service under that identity. Each failure ends with an error coded "1". On success it returns
 * the service message, prefixed with the tenant identity's name.
 */
using Bizgaze.CRM.Accounts.Business.Managers;
using Bizgaze.CRM.Contacts.Managers;
using Bizgaze.CRM.Contacts.Requests;
using Bizgaze.Paybacks.Coupons.Business.Infos;
using Bizgaze.Paybacks.Coupons.Business.Managers;
using Bizgaze.Paybacks.Coupons.Requests;
using Bizgaze.TM.Actions.Managers;
using Bizgaze.TM.Actions.Requests;
using Microsoft.AspNetCore.Http;
using Dramedex.Transact.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Core;
using Unibase.Dependency;
using Unibase.Helpers.ExcelHelper;
using Unibase.Platform.Common.Managers;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Managers;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Forms.Requests;
using Unibase.Platform.Integrations.Managers;
using Unibase.Platform.Integrations.Requests;
using Unibase.Platform.Keys;
using Unibase.Security.Principal;

namespace Dramedex.Providers.ActionProviders
{
    public class L360_CreateLeadSourcePreActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => "Dramedex.Providers.ActionProviders.L360_CreateLeadSourcePreActionProvider";

        public string FormActionName => "L360_CreateLeadSource";

        public string Description => "L360_Lead Source ActionProvider";

        public UniqueKey UniqueId => Transact.Actions.CreateLeadSource;

        public int ActionType => 1;

        #region Implement IL360ActionProvider

        /// <summary>
        /// The record must hold a distributoraccountid entry. Through the ExpandoObject dictionary
        /// view, a missing key throws, and a null value throws on ToString.
        /// </summary>
        private async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, object IdValue, ExpandoObject obj, List<DocParameter> docParametersList, long defaultPKValue)
        {
            IDictionary<string, dynamic> item = obj;
            var partyId = item["distributoraccountid"].ToString();
            var sreq = SelectRequest.FromRequest(request);

            var form = await DependencyConfig.Resolve<IFormManager>().GetFormAsync(sreq, Convert.ToInt64(IdValue));

            var orgManager = DependencyConfig.Resolve<IOrganizationManager>();
            var sourceManager = DependencyConfig.Resolve<ISourceManager>();
            var identityManager = DependencyConfig.Resolve<IUserManager>();
            var addressManager = DependencyConfig.Resolve<IAddressManager>();

            // The lookup uses the caller's own source id together with the distributor account. A
            // null result means the pair is unknown, so the method stops before any tenant switch.
            var syncSettingResponse = await sourceManager.GetSyncSettingAsync(sreq, sreq.Identity.SourceId, partyId);

            if (syncSettingResponse.Result == null)
            {
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Please Enter Valid SourceName Or DistributorAccountId");
            }

            // The setting's RefGuid leads to the organization whose AssaignedTenantId picks the
            // tenant that receives the lead.
            var dbOrg = await orgManager.GetOrganizationByGuidAsync(sreq, syncSettingResponse.Result.RefGuid);

            long AssaignedTenantId = dbOrg.Result.AssaignedTenantId;
            var integratorManager = DependencyConfig.Resolve<IIntegratorManager>();
            // From here on, calls run under this tenant admin identity, not under the caller's
            // identity.
            var identity = await identityManager.GenerateAdminAuthenticationAsync(AssaignedTenantId);

            if (identity == null)
            {
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", "Generate Identity failed for Tenant - " + (AssaignedTenantId));
            }

            request = new ActionRequest { Identity = identity };
            // The service request carries only the tenant identity, so no other field of the
            // caller's request is passed to the service.
            var processorRequest = new ActionRequest { Identity = identity };

            var executeService = new ExecuteService
            {
                PayLoad = obj
            };

            // The submitted record is passed unchanged as the payload of the service named by this
            // code.
            var serviceResponse = await integratorManager.ExecuteRequestByServiceCodeAsync(processorRequest, "organizations_createleads", executeService);

            if (serviceResponse.Status == ResponseStatus.Failed)
            {
                return ActionResponse<FormActionResponse>.CreateErrorResponse("1", processorRequest.Identity.Name + " - " + serviceResponse.Message);
            }

            // Obj stays null and PkValue is set to the default primary key value supplied through
            // the provider object.
            var result = new FormActionResponse();
            result.Obj = null;
            result.PkValue = defaultPKValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse(processorRequest.Identity.Name + " - " + serviceResponse.Message, result);
        }

        /// <summary>
        /// Interface entry point. It unpacks the provider object into the private overload above
        /// and returns its response as is.
        /// </summary>
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(ActionRequest request, FormActionProviderObject providerObject)
        {
            return await ExecuteAsync(request, providerObject.IdValue, providerObject.RequestObject, providerObject.DocParametersList, providerObject.DefaultPKValue);
        }

        /// <summary>
        /// An empty list, so this action is tied to no apps.
        /// </summary>
        public List<UniqueKey> AppliedApps => new List<UniqueKey>();
        #endregion Implement IL360ActionProvider
    }
}
