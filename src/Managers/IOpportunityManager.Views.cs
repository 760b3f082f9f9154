/*
 * Declares the opportunity lookups over the L360 and detail views, and an update of detail columns
 * for one object key and, optionally, one app.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using Dramedex.Views;
using Unibase.Platform.Data;

namespace Dramedex.Managers
{
    public partial interface IOpportunityManager
    {
        Task<ActionResponse<List<OpportunityL360View>>> GetAsync(SelectRequest request);
        Task<ActionResponse<List<OpportunityDetailView>>> GetDetailAsync(SelectRequest request);
        /// <summary>
        /// appId 0 means the update is not limited to one app.
        /// </summary>
        Task<ActionResponse> UpdateDetailAsync(ExpandoObject values, long objectKey, long appId = 0);
    }
}
