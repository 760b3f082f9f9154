// Stand-in for the Bizgaze/Unibase platform: the opportunity's contact, as the plug-in's opportunity details fill it.
namespace Bizgaze.Transact.Opportunities.Infos
{
    public partial class Opportunity
    {
        public long OrgContactId { get; set; }
    }
}
