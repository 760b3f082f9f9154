// Stand-in for the Bizgaze/Unibase platform: the CRM's entities an organization is read with, the view type of leads and the service that lists records views.
namespace Bizgaze.CRM.Contacts.Infos
{
    public static class CRM
    {
        public const long LeadViewTypeId = 1;
        public const string odataService = "odata";

        public static class Entities
        {
            public const string Organizations = "bizgazecrm_organizations";
            public const string OrganizationFields = "bizgazecrm_organizationfields";
            public const string OrganizationContacts = "bizgazecrm_organizationcontacts";
            public const string Contacts = "bizgazecrm_contacts";
            public const string ContactFields = "bizgazecrm_contactfields";
            public const string ContactAddresses = "bizgazecrm_contactaddress";
            public const string ContactNumbers = "bizgazecrm_contactnumbers";
            public const string ContactEmails = "bizgazecrm_contactemails";
            public const string GstinDetails = "bizgazecrm_gstindetails";
        }
    }
}
