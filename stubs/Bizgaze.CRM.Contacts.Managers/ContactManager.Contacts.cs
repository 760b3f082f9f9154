// Stand-in for the Bizgaze/Unibase platform: a contact by id, as post providers read it (bizgazecrm_contacts).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bizgaze.CRM.Contacts.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.CRM.Contacts.Managers
{
    public partial interface IContactManager : IManager
    {
        Task<ActionResponse<ContactSummary>> GetAsync(ActionRequest request, long contactId);
    }

    public partial class ContactManager : BaseManager, IContactManager
    {
        // The contact with its display name; Data null where there is no such contact.
        public Task<ActionResponse<ContactSummary>> GetAsync(ActionRequest request, long contactId)
        {
            var contact = UnibaseData.MapRows<ContactSummary>(UnibaseData.Query(GetConnection(request),
                "SELECT contactname AS displayname FROM bizgazecrm_contacts WHERE contactid = @contactid",
                new List<Parameter> { new Parameter("@contactid", contactId) })).FirstOrDefault();
            return Task.FromResult(ActionResponse<ContactSummary>.CreateSuccessResponse(contact == null ? "Contact not found" : "Success", contact));
        }
    }
}
