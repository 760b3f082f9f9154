// Stand-in for the Bizgaze/Unibase platform: an organization's line of business and its addresses.
using System.Collections.Generic;

namespace Bizgaze.CRM.Companies.Infos
{
    public partial class CompanyLob
    {
        public long OrganizationId { get; set; }
        public long LobId { get; set; }
        public string Lob { get; set; }
    }

    public partial class CompanyOrganization
    {
        public long OrganizationId { get; set; }
        public List<CompanyAddress> OrganizationAddresses { get; set; } = new List<CompanyAddress>();
    }

    public partial class CompanyAddress
    {
        public long AddressId { get; set; }
        public bool IsDefault { get; set; }
    }
}
