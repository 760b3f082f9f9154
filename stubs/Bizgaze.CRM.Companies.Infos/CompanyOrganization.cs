// Stand-in for the Bizgaze/Unibase platform: an organization's line of business and its addresses.
using System.Collections.Generic;

namespace Bizgaze.CRM.Companies.Infos
{
    public partial class CompanyLob
    {
        public string Lob { get; set; }
    }

    public partial class CompanyOrganization
    {
        public List<CompanyAddress> OrganizationAddresses { get; set; } = new List<CompanyAddress>();
    }

    public partial class CompanyAddress
    {
        public long AddressId { get; set; }
        public bool IsDefault { get; set; }
    }
}
