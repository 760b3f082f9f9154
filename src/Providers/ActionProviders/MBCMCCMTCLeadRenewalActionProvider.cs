/*
 * Prepares a renewal form submission. It reads the contact id from the submitted fields and looks
 * up that contact's organization and DMS volume. When the organization is found, it converts
 * several fields to typed values and fills in address, volume, distributor, status, tenant and
 * renewal-type values. The same field set is returned as the form's object with a success
 * response.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Forms.Providers;
using Unibase.Platform.Keys;
using Bizgaze.CRM.Contacts.Managers;
using Dramedex.Managers;

namespace Dramedex.Providers.ActionProviders
{
    public class MBCMCCMTCLeadRenewalActionProvider : BaseFormActionProvider, IFormActionProvider
    {
        public string ControllerClass => typeof(MBCMCCMTCLeadRenewalActionProvider).FullName;
        public string FormActionName => "MBCRenewal";
        public string Description => "MBCMCCMTCLeadRenewal ActionProvider";
        public UniqueKey UniqueId => Transact.Actions.MBCRenewal;
        public int ActionType => 1;
        public List<UniqueKey> AppliedApps => new List<UniqueKey> { Dramedex.Transact.Actions.MBCRenewal };
        public async Task<ActionResponse<FormActionResponse>> ExecuteAsync(
            ActionRequest request, FormActionProviderObject providerObject)
        {
            var idValue = providerObject.IdValue;
            var docObjectDynamic = providerObject.RequestObject;
            var mappingList = providerObject.DocParametersList;
            var defaultPkValue = providerObject.DefaultPKValue;

            var organizationManager = DependencyConfig.Resolve<IOrganizationManager>();

            var leadManager = DependencyConfig.Resolve<ILeadManager>();

            // These zero defaults stay when the DMS query returns no rows, so a contact without
            // DMS data is written with volume 0 and distributor 0.
            var dmsvolume = 0;
            long distributorid = 0;
            // The request object is viewed as a string-keyed dictionary, so every write below
            // changes the object returned at the end. Reading a missing key throws instead of
            // defaulting.
            IDictionary<string, dynamic> dynamicFields = docObjectDynamic;


            var selectRequest = SelectRequest.FromRequest(request);
            // Going through ToString accepts the value whether it arrives as text or a number, so
            // "1024" and 1024 both become 1024L.
            var contactId = Convert.ToInt64(dynamicFields["contactid"].ToString());
            var getOrganization = await organizationManager.GetOrganizationDetailsAsync(selectRequest, contactId);

            var getDMSData = await leadManager.GetDMSVolumeDataTableAsync(selectRequest, contactId);
            if (getDMSData.Rows.Count > 0)
            {
                // Only the first row is read, even if the query returns several.
                dmsvolume = Convert.ToInt32(getDMSData.Rows[0]["volume"]);
                distributorid = Convert.ToInt64(getDMSData.Rows[0]["tenantid"]);
            } 
            // Without an organization, no field is converted or added, and the request object
            // passes through unchanged.
            if (getOrganization.Result != null)
            {
                dynamicFields["mbcmccmtcleadid"] = Convert.ToInt64(dynamicFields["mbcmccmtcleadid"].ToString());

                dynamicFields["iwstypeid"] = Convert.ToInt32(dynamicFields["iwstypeid"].ToString());
                dynamicFields["proposedcategoryid"] = Convert.ToInt32(dynamicFields["proposedcategoryid"].ToString());
                dynamicFields["agreementstartdate"] = Convert.ToDateTime(dynamicFields["agreementstartdate"].ToString());
                dynamicFields["agreementenddate"] = Convert.ToDateTime(dynamicFields["agreementenddate"].ToString());

                dynamicFields["contactid"] = contactId;
                dynamicFields["globalcin"] = getOrganization.Result.CIN;
                // If Address is null, the null-conditional check compares null and is false, so
                // the address fields are skipped.
                if (getOrganization.Result.Address?.Count > 0)
                {
                    dynamicFields["pincode"] = getOrganization.Result.Address[0].ZipCode;
                    dynamicFields["cityid"] = getOrganization.Result.Address[0].CityId;
                    dynamicFields["stateid"] = getOrganization.Result.Address[0].StateId;
                    dynamicFields["districtid"] = getOrganization.Result.Address[0].DistrictId;
                    dynamicFields["address"] = getOrganization.Result.Address[0].AddressName;
                }

                dynamicFields["dmsvolume"] = dmsvolume;
                dynamicFields["distributorid"] = distributorid;
                dynamicFields["statusid"] = 1;
                dynamicFields["tenantid"] = request.Identity.TenantId;

                dynamicFields["renewtype"] = "Renewal";
            }


            var actionResponse = new FormActionResponse();
            // The `as` cast gives null rather than throwing if the request object is not an
            // ExpandoObject.
            actionResponse.Obj = dynamicFields as ExpandoObject;
            actionResponse.PkValue = defaultPkValue;
            return ActionResponse<FormActionResponse>.CreateSuccessResponse("success", actionResponse);
        }
    }
}
