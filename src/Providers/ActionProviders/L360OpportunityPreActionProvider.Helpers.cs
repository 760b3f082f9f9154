using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Services;

namespace Dramedex.Providers.ActionProviders
{
    public partial class L360OpportunityPreActionProvider
    {
        // The withdrawals (transaction type 1) or deposits (2) of the opportunity (dramedex_opportunitytransactions),
        // as a table, under the current identity.
        private async Task<object> GetData(int transactionType, long opportunityId)
        {
            // Both filters must match, and rows come back in ascending transactionid order, so
            // callers see transactions in the order they were recorded.
            var select = new Select("dramedex_opportunitytransactions").AllColumns()
                .Where(Exp.Eq("opportunityid", opportunityId) & Exp.Eq("transactiontype", transactionType))
                .OrderBy(new SortList { new Sort("transactionid", SortOrder.Asc) });
            return await GetDataTableAsync(new SelectRequest { Identity = MakeService.Current }, select, null);
        }

        // The transit action of that name among those evaluated (a JSON list, or a comma-separated one), case ignored;
        // null where it is not among them.
        private string FindTransitAction(string evaluateTransitActions, string action)
        {
            if (string.IsNullOrWhiteSpace(evaluateTransitActions))
                return null;
            // Leading whitespace is ignored when choosing the format: " [\"A\"]" is read as a JSON
            // list, while "A, B" is split on commas.
            var actions = evaluateTransitActions.TrimStart().StartsWith("[")
                ? JsonConvert.DeserializeObject<string[]>(evaluateTransitActions)
                : evaluateTransitActions.Split(',');
            // Entries are trimmed before the case-insensitive compare, so "
            // ClientModificationAction" matches "clientmodificationaction". The trimmed entry is
            // what gets returned.
            return actions.Select(x => x?.Trim()).FirstOrDefault(x => string.Equals(x, action, StringComparison.OrdinalIgnoreCase));
        }
    }
}
