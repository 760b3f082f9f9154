// Stand-in for the Bizgaze/Unibase platform: a contact's default number and email, its organization, and the manager of an address for a LOB.
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Infos;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Dependency;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Contacts.Managers
{
    public partial interface IContactManager : IManager
    {
        Task<SelectResponse<EmployeeInfo>> GetManagerAsync(SelectRequest request, long lobId, long contactAddressId);
        Task<SelectResponse<ContactNumberInfo>> getdefautcontactnumberAsync(SelectRequest request, long contactId);
        Task<SelectResponse<ContactEmailInfo>> getdefautcontactemailAsync(SelectRequest request, long contactId);
        Task<SelectResponse<OrganizationInfo>> GetOrganizationAsync(SelectRequest request, long organizationId);
    }

    public partial class ContactManager : BaseManager, IContactManager
    {
        // The employee who manages the address for the LOB (bizgazecrm_contactaddresslobs); Result null where none is set.
        public async Task<SelectResponse<EmployeeInfo>> GetManagerAsync(SelectRequest request, long lobId, long contactAddressId)
        {
            var select = new Select("bizgazecrm_contactaddresslobs al")
                .InnerJoin("bizgazecrm_employees e", Exp.EqColumns("e.employeeid", "al.managerid"))
                .Columns("e.employeeid AS employeeid")
                .Where(Exp.Eq("al.contactaddressid", contactAddressId) & Exp.Eq("al.lobid", lobId))
                .OrderBy(new SortList { new Sort("al.contactaddresslobid") });
            return SelectResponse<EmployeeInfo>.FromItems(UnibaseData.MapRows<EmployeeInfo>(await GetDataTableAsync(request, select, null)));
        }

        // The contact's default phone number; Result null where it has none.
        public async Task<SelectResponse<ContactNumberInfo>> getdefautcontactnumberAsync(SelectRequest request, long contactId)
        {
            var select = new Select("bizgazecrm_contactnumbers")
                .Columns("phonenumber AS phonenumber")
                .Where(Exp.Eq("contactid", contactId) & Exp.Eq("isdefault", 1))
                .OrderBy(new SortList { new Sort("contactnumberid") });
            return SelectResponse<ContactNumberInfo>.FromItems(UnibaseData.MapRows<ContactNumberInfo>(await GetDataTableAsync(request, select, null)));
        }

        // The contact's default email address; Result null where it has none.
        public async Task<SelectResponse<ContactEmailInfo>> getdefautcontactemailAsync(SelectRequest request, long contactId)
        {
            var select = new Select("bizgazecrm_contactemails")
                .Columns("emailaddress AS emailaddress")
                .Where(Exp.Eq("contactid", contactId) & Exp.Eq("isdefault", 1))
                .OrderBy(new SortList { new Sort("contactemailid") });
            return SelectResponse<ContactEmailInfo>.FromItems(UnibaseData.MapRows<ContactEmailInfo>(await GetDataTableAsync(request, select, null)));
        }

        // The organization whose contact this is (an organization's contact id is its organization id).
        public Task<SelectResponse<OrganizationInfo>> GetOrganizationAsync(SelectRequest request, long organizationId) =>
            DependencyConfig.Resolve<IOrganizationManager>().GetOrganizationByIdAsync(request, organizationId);
    }
}
