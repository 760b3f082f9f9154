// Stand-in for the Bizgaze/Unibase platform: a contact's address with its city, district, state and country.
namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class Address
    {
        public long ContactAddressId { get; set; }
        public string AddressName { get; set; }
        public string Addressline1 { get; set; }
        public string ZipCode { get; set; }
        public long CityId { get; set; }
        public string CityName { get; set; }
        public long DistrictId { get; set; }
        public long StateId { get; set; }
        public string StateName { get; set; }
        public string CountryName { get; set; }
    }
}
