// Stand-in for the Bizgaze/Unibase platform: the CRM's organizations, contacts, contact numbers and emails as providers read them by schema.
using Newtonsoft.Json;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;

namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class Organization
    {
        // An organization with the name of its contact (whose id is the organization's) and that contact's phone number (the default one first).
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_organizations", new Select("bizgazecrm_organizations o")
            .LeftOuterJoin("bizgazecrm_contacts c", Exp.EqColumns("c.contactid", "o.organizationid"))
            .Columns("o.*", "c.contactname AS organizationname",
                "(SELECT n.phonenumber FROM bizgazecrm_contactnumbers n WHERE n.contactid = o.organizationid ORDER BY n.isdefault DESC, n.contactnumberid LIMIT 1) AS phonenumber"));

        public string OrganizationName { get; set; }
        public string PhoneNumber { get; set; }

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
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contactnumbers");

        public long ContactNumberId { get; set; }
        public string PhoneNumber { get; set; }
        public string PhoneType { get; set; }
        public bool IsDefault { get; set; }

        [JsonIgnore]
        public long Id => ContactNumberId;

        [JsonIgnore]
        public bool IsPrimary => IsDefault;

        public static partial class Fields
        {
            public const string Id = "contactnumberid";
            public const string ContactId = "contactid";
            public const string PhoneNumber = "phonenumber";
            public const string PhoneType = "phonetype";
            public const string IsPrimary = "isprimary";
            public const string CreatedDate = "createddate";
        }
    }

    public partial class Email
    {
        public static EntitySchema Schema => new EntitySchema("bizgazecrm_contactemails");

        public long ContactEmailId { get; set; }
        public string EmailAddress { get; set; }

        [JsonIgnore]
        public long Id => ContactEmailId;

        public static partial class Fields
        {
            public const string Id = "contactemailid";
            public const string ContactId = "contactid";
            public const string EmailAddress = "emailaddress";
            public const string CreatedDate = "createddate";
        }
    }
}
