// Stand-in for the Bizgaze/Unibase platform: the statements of the CRM's post actions that save an organization's contacts and GSTIN details.
namespace Unibase.Platform.Forms.Providers
{
    public static class ContactsForOrgsPostActionProvider
    {
        public const string AddContactId = "AddContactToOrganization";
        public const string AddOrgContactId = "AddOrganizationContact";
    }

    public static class GstinDetailsPostActionProvider
    {
        public const string AddGstin = "AddGstinDetails";
    }
}
