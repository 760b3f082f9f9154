// Stand-in for the Bizgaze/Unibase platform: an organization's row and its details (CIN and addresses).
using System.Collections.Generic;

namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class OrganizationInfo
    {
        public long OrganizationId { get; set; }
        public long StageId { get; set; }
        public long DefaultOrgContactId { get; set; }
        public long AssaignedTenantId { get; set; }
    }

    public partial class OrganizationDetails
    {
        public string CIN { get; set; }
        public List<Address> Address { get; set; } = new List<Address>();
    }
}
