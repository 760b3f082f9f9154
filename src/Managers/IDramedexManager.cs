/*
 * Contract for distributor identity lookup, AR base points and item settings, AR customer checks,
 * and meeting invitees.
 */
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Unibase.Security.Principal;
using System.Threading.Tasks;
using System.Collections.Generic;
using Dramedex.Infos;
using Dramedex.Requests;

namespace Dramedex.Managers
{
    public interface IDramedexManager : IManager
    {
        /// <summary>
        /// Resolves an AppIdentity from a single source value string.
        /// </summary>
        Task<ActionResponse<AppIdentity>> GetDistibutorIdentityForL360Async(ActionRequest arequest, string sourcevalue);

        Task<decimal> GetARBasePointsAsync(SelectRequest srequest);
        Task<SelectResponse<List<ARItemSettings>>> GetARItemSettingsAsync(SelectRequest srequest);

        /// <summary>
        /// Answers a yes or no question about the customer for the tenant id passed in.
        /// </summary>
        Task<bool> IsCustomerIsARAsync(SelectRequest srequest, long AssignedTenantId);

        /// <summary>
        /// Reads invitees for one meeting and contact; SaveInvitePeopleAsync below writes them.
        /// </summary>
        Task<SelectResponse> GetInvitePeopleAsync(SelectRequest request, long MeetingId, long ContactId);
        Task<ActionResponse> SaveInvitePeopleAsync(ActionRequest request, InvitePeople obj);
    }
}
