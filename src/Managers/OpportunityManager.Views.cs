using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Dramedex.Views;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Services;

namespace Dramedex.Managers
{
    public partial class OpportunityManager
    {
        // The opportunities the request selects from the L360 view; an error where there are none.
        public async Task<ActionResponse<List<OpportunityL360View>>> GetAsync(SelectRequest request)
        {
            var rows = await request.ExecuteAsync<OpportunityL360View>();
            return rows.Items.Count == 0
                ? ActionResponse<List<OpportunityL360View>>.CreateErrorResponse("404", "Opportunity not found")
                : ActionResponse<List<OpportunityL360View>>.CreateSuccessResponse("Success", rows.Items);
        }

        // The opportunity details the request selects; an error where there are none.
        public async Task<ActionResponse<List<OpportunityDetailView>>> GetDetailAsync(SelectRequest request)
        {
            var rows = await request.ExecuteAsync<OpportunityDetailView>();
            return rows.Items.Count == 0
                ? ActionResponse<List<OpportunityDetailView>>.CreateErrorResponse("404", "Opportunity details not found")
                : ActionResponse<List<OpportunityDetailView>>.CreateSuccessResponse("Success", rows.Items);
        }

        // Sets the values (by column name) on the opportunity details of the object key, of the app where one is given,
        // under the current identity; an error where there are no such details.
        public Task<ActionResponse> UpdateDetailAsync(ExpandoObject values, long objectKey, long appId = 0)
        {
            // Keys are lower-cased to match the view's column names. Two keys that differ only in
            // case make ToDictionary throw ArgumentException.
            var columns = ((IDictionary<string, object>)values).ToDictionary(x => x.Key.ToLowerInvariant(), x => x.Value);
            var condition = Exp.Eq("objectkey", objectKey);
            // An app id of 0 leaves the app out, so the update reaches the details of that object
            // key in every app.
            if (appId != 0)
                condition = condition & Exp.Eq("appid", appId);
            var update = new Update(Opportunity.Views.ivOpportunityDetail).Values(columns).Where(condition);
            var changed = BaseProvider._repository.Execute(new ActionRequest { Identity = MakeService.Current }, update);
            // changed is the row count the repository reports. Zero means no details matched the
            // key, and the app where one was given.
            return Task.FromResult(changed == 0
                ? ActionResponse.CreateErrorResponse("404", "Opportunity details not found")
                : ActionResponse.CreateSuccessResponse("Opportunity details updated", changed));
        }
    }
}
