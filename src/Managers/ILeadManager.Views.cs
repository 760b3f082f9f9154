/*
 * Declares the view-based lead lookup: the LeadView rows a select request picks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dramedex.Views;
using Unibase.Platform.Data;

namespace Dramedex.Managers
{
    public partial interface ILeadManager
    {
        Task<ActionResponse<List<LeadView>>> GetAsync(SelectRequest request);
    }
}
