// Stand-in for the Bizgaze/Unibase platform: a contact's number, email and the employee managing an address.
namespace Bizgaze.CRM.Contacts.Infos
{
    public partial class ContactNumberInfo
    {
        public string PhoneNumber { get; set; }
    }

    public partial class ContactEmailInfo
    {
        public string EmailAddress { get; set; }
    }

    public partial class EmployeeInfo
    {
        public long EmployeeId { get; set; }
    }
}
