// Stand-in for the Bizgaze/Unibase platform: the CRM's organizations, contacts, contact numbers and emails as older providers read them
// by schema (the views bizgazecrm_organizationsview, bizgazecrm_contactsview, bizgazecrm_contactnumbersview, bizgazecrm_contactemailsview).
using Unibase.Platform.Data;

namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class Organization
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_organizationsview");

        public long OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public string PhoneNumber { get; set; }
        public long CreatedBy { get; set; }

        public static partial class Fields
        {
            public const string Id = "organizationid";
            public const string CreatedBy = "createdby";
            public const string AttemptOrderId = "attemptorderid";
            public const string LeadStatus = "leadstatus";
            public const string ReassignCount = "reassigncount";
            public const string AssignedAgentId = "assignedagentid";
            public const string AssignedTSMId = "assignedtsmid";
            public const string AssignedMerchandiserId = "assignedmerchandiserid";
            public const string AssignedRSMId = "assignedrsmid";
            public const string AssignedSRSMId = "assignedsrsmid";
            public const string AssignedTLId = "assignedtlid";
            public const string LocationStatus = "locationstatus";
            public const string ServiceableStatus = "serviceablestatus";
            public const string SaleStatus = "salestatus";
            public const string LSAID = "lsaid";
            public const string AssignedAgentName = "assignedagentname";
            public const string AssignedTSMName = "assignedtsmname";
            public const string AssignedMerchandiserName = "assignedmerchandisername";
            public const string AssignedRSMName = "assignedrsmname";
            public const string AssignedSRSMName = "assignedsrsmname";
            public const string AssignedTLName = "assignedtlname";
            public const string MobilityOperatorId = "mobilityoperatorid";
            public const string RequestType = "requesttype";
            public const string ARPUPlanId = "arpuplanid";
            public const string ARPU = "arpu";
            public const string Discount = "discount";
            public const string DeactivationInfo = "deactivationinfo";
            public const string Meta = "meta";
            public const string ModifiedBy = "modifiedby";
            public const string ModifiedDate = "modifieddate";
            public const string AssignedUserId = "assigneduserid";
        }
    }

    public partial class Contact
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contacts");

        public static partial class Fields
        {
            public const string Id = "contactid";
            public const string ContactName = "contactname";
        }
    }

    public partial class ContactNumber
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contactnumbersview");

        public long Id { get; set; }
        public long ContactId { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneType { get; set; }
        public bool IsPrimary { get; set; }

        public static partial class Fields
        {
            public const string Id = "id";
            public const string ContactId = "contactid";
            public const string PhoneNumber = "phonenumber";
            public const string PhoneType = "phonetype";
            public const string IsPrimary = "isprimary";
            public const string CreatedDate = "createddate";
        }
    }

    public partial class Email
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contactemailsview");

        public long Id { get; set; }
        public long ContactId { get; set; }
        public string EmailAddress { get; set; }

        public static partial class Fields
        {
            public const string Id = "id";
            public const string ContactId = "contactid";
            public const string EmailAddress = "emailaddress";
            public const string CreatedDate = "createddate";
        }
    }
}
