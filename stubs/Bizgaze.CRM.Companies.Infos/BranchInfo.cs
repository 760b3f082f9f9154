// Stand-in for the Bizgaze/Unibase platform: a company branch and a line of business.
namespace Bizgaze.CRM.Companies.Infos
{
    public partial class BranchInfo
    {
        public long CompanyId { get; set; }
    }

    public partial class LobInfo
    {
        public long LobId { get; set; }
    }
}
