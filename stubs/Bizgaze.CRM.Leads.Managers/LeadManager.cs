// Stand-in for the Bizgaze/Unibase platform: the CRM lead manager (resolved by the plug-in, none of its members is called).
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Leads.Managers
{
    public partial interface ILeadManager : IManager
    {
    }

    public partial class LeadManager : BaseManager, ILeadManager
    {
    }
}
