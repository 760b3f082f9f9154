// Stand-in for the Bizgaze/Unibase platform: an organization's line of business and addresses, as post providers read them.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Companies.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Companies.Managers
{
    public partial interface ICompanyManager : IManager
    {
        Task<ActionResponse<CompanyLob>> GetLob(ActionRequest request, long organizationId);
        Task<ActionResponse<CompanyOrganization>> GetAsync(ActionRequest request, long organizationId);
    }

    public partial class CompanyManager : BaseManager, ICompanyManager
    {
        // The organization's line of business by name (bizgazecrm_organizationlobs, bizgazecrm_lobs); Data null where it has none.
        public Task<ActionResponse<CompanyLob>> GetLob(ActionRequest request, long organizationId)
        {
            var lob = UnibaseData.MapRows<CompanyLob>(UnibaseData.Query(GetConnection(request),
                "SELECT l.lobname AS lob FROM bizgazecrm_organizationlobs ol INNER JOIN bizgazecrm_lobs l ON l.lobid = ol.lobid " +
                "WHERE ol.organizationid = @organizationid ORDER BY ol.organizationlobid",
                new List<Parameter> { new Parameter("@organizationid", organizationId) })).FirstOrDefault();
            return Task.FromResult(ActionResponse<CompanyLob>.CreateSuccessResponse(lob == null ? "No line of business" : "Success", lob));
        }

        // The organization with its addresses (those of its contact, whose id is the organization's); Data null where there is no such organization.
        public Task<ActionResponse<CompanyOrganization>> GetAsync(ActionRequest request, long organizationId)
        {
            var connection = GetConnection(request);
            var parameters = new List<Parameter> { new Parameter("@organizationid", organizationId) };
            var organization = UnibaseData.MapRows<CompanyOrganization>(UnibaseData.Query(connection,
                "SELECT organizationid FROM bizgazecrm_organizations WHERE organizationid = @organizationid", parameters)).FirstOrDefault();
            if (organization != null)
                organization.OrganizationAddresses = UnibaseData.MapRows<CompanyAddress>(UnibaseData.Query(connection,
                    "SELECT contactaddressid AS addressid, isdefault FROM bizgazecrm_contactaddress WHERE contactid = @organizationid ORDER BY contactaddressid",
                    parameters));
            return Task.FromResult(ActionResponse<CompanyOrganization>.CreateSuccessResponse(organization == null ? "Organization not found" : "Success", organization));
        }
    }
}
