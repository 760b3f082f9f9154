// Stand-in for the Bizgaze/Unibase platform: the field names and values of a contact enrolled from a mobile device.
namespace Bizgaze.CRM.Constants.Contacts
{
    public static partial class MobileConstants
    {
        public const string ServiceId = "serviceid";
        public const string LeadAddress = "leadaddress";
        public const string DeviceType = "devicetype";
        public const string AndroidDevice = "android";
        public const string IOSDevice = "ios";
        public const string SaleId = "saleid";
        public const string ContactId = "contactid";
        public const string EnrolledByMobile = "mobile";
    }
}
