// Stand-in for the Bizgaze/Unibase platform: a contact as a post provider shows it.
namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class ContactSummary
    {
        public string DisplayName { get; set; }
    }
}
