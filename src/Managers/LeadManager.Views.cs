using System.Collections.Generic;
using System.Threading.Tasks;
using Dramedex.Views;
using Unibase.Platform.Data;

namespace Dramedex.Managers
{
    public partial class LeadManager
    {
        // The leads the request selects from the L360 view; an error where there are none.
        public async Task<ActionResponse<List<LeadView>>> GetAsync(SelectRequest request)
        {
            var rows = await request.ExecuteAsync<LeadView>();
            // An empty result is reported as an error with code "404", not as an empty list.
            // Callers must check the status, not the item count.
            return rows.Items.Count == 0
                ? ActionResponse<List<LeadView>>.CreateErrorResponse("404", "Lead not found")
                : ActionResponse<List<LeadView>>.CreateSuccessResponse("Success", rows.Items);
        }
    }
}
