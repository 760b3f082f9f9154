// Stand-in for the Bizgaze/Unibase platform: organizations (bizgazecrm_organizations) by id, version guid and assigned tenant, and their details.
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Infos;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Contacts.Managers
{
    public partial interface IOrganizationManager : IManager
    {
        Task<SelectResponse<OrganizationInfo>> GetOrganizationByIdAsync(SelectRequest request, long organizationId);
        Task<SelectResponse<OrganizationInfo>> GetOrganizationByGuidAsync(SelectRequest request, string versionGuid);
        Task<SelectResponse<OrganizationInfo>> GetOrganizationByAssignedTenantIdAsync(SelectRequest request, long assignedTenantId);
        Task<SelectResponse<OrganizationDetails>> GetOrganizationDetailsAsync(SelectRequest request, long organizationId);
    }

    public partial class OrganizationManager : BaseManager, IOrganizationManager
    {
        public Task<SelectResponse<OrganizationInfo>> GetOrganizationByIdAsync(SelectRequest request, long organizationId) =>
            GetOrganizationAsync(request, Exp.Eq("o.organizationid", organizationId));

        public Task<SelectResponse<OrganizationInfo>> GetOrganizationByGuidAsync(SelectRequest request, string versionGuid) =>
            GetOrganizationAsync(request, Exp.Eq("o.versionguid", versionGuid));

        public Task<SelectResponse<OrganizationInfo>> GetOrganizationByAssignedTenantIdAsync(SelectRequest request, long assignedTenantId) =>
            GetOrganizationAsync(request, Exp.Eq("o.assaignedtenantid", assignedTenantId));

        // The organization's CIN (from its contact) and its addresses, the default one first; Result null where there is no such organization.
        public async Task<SelectResponse<OrganizationDetails>> GetOrganizationDetailsAsync(SelectRequest request, long organizationId)
        {
            var select = new Select("bizgazecrm_organizations o")
                .InnerJoin("bizgazecrm_contacts c", Exp.EqColumns("c.contactid", "o.organizationid"))
                .Columns("c.cin AS cin")
                .Where(Exp.Eq("o.organizationid", organizationId));
            var details = UnibaseData.MapRows<OrganizationDetails>(await GetDataTableAsync(request, select, null)).FirstOrDefault();
            if (details == null)
            {
                return SelectResponse<OrganizationDetails>.CreateSuccessResponse("Organization not found", null);
            }
            details.Address = await AddressManager.GetAddressesAsync(this, request, Exp.Eq("ca.contactid", organizationId));
            return SelectResponse<OrganizationDetails>.CreateSuccessResponse("Success", details);
        }

        private async Task<SelectResponse<OrganizationInfo>> GetOrganizationAsync(SelectRequest request, Exp condition)
        {
            var select = new Select("bizgazecrm_organizations o")
                .Columns("o.organizationid AS organizationid", "o.stageid AS stageid", "o.defaultorgcontactid AS defaultorgcontactid",
                    "o.assaignedtenantid AS assaignedtenantid")
                .Where(condition)
                .OrderBy(new Unibase.Data.Sorting.SortList { new Unibase.Data.Sorting.Sort("o.organizationid") });
            var items = UnibaseData.MapRows<OrganizationInfo>(await GetDataTableAsync(request, select, null));
            return SelectResponse<OrganizationInfo>.FromItems(items);
        }
    }
}
