using System.Collections.Generic;
using System.Threading.Tasks;
using Dramedex.Infos;
using Dramedex.Requests;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Unibase.Security.Principal;

namespace Dramedex.Managers
{
    public partial class DramedexManager : BaseManager, IDramedexManager
    {
        public Task<ActionResponse<AppIdentity>> GetDistibutorIdentityForL360Async(ActionRequest arequest, string sourcevalue)
        {
            throw new System.NotImplementedException();
        }

        public Task<decimal> GetARBasePointsAsync(SelectRequest srequest)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse<List<ARItemSettings>>> GetARItemSettingsAsync(SelectRequest srequest)
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> IsCustomerIsARAsync(SelectRequest srequest, long AssignedTenantId)
        {
            throw new System.NotImplementedException();
        }

        public Task<SelectResponse> GetInvitePeopleAsync(SelectRequest request, long MeetingId, long ContactId)
        {
            throw new System.NotImplementedException();
        }

        public Task<ActionResponse> SaveInvitePeopleAsync(ActionRequest request, InvitePeople obj)
        {
            throw new System.NotImplementedException();
        }
    }
}
