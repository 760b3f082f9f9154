// Stand-in for the Bizgaze/Unibase platform: the sub-requests a post action makes to another service of the platform.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;

namespace Unibase.Platform.Forms.Providers
{
    public static partial class FormsPostActionProvider
    {
        // Posts a sub-request to the service. "Selectrecordsview" answers the records view of the view type (ViewTypeId)
        // for the app code (AppCode) from unibase_recordsviews; null where there is none, or where the action is unknown.
        public static Task<DataTable> PostSubRequest(ActionRequest request, string actionName, string service, IDictionary<string, object> values)
        {
            if (!string.Equals(actionName, "Selectrecordsview", StringComparison.OrdinalIgnoreCase))
                return Task.FromResult<DataTable>(null);
            values.TryGetValue("ViewTypeId", out var viewTypeId);
            values.TryGetValue("AppCode", out var appCode);
            var table = UnibaseData.Query(UnibaseData.Connection(request.Identity),
                "SELECT * FROM unibase_recordsviews WHERE viewtypeid = @viewtypeid AND appcode IS @appcode ORDER BY recordsviewid",
                new List<Parameter> { new Parameter("@viewtypeid", viewTypeId), new Parameter("@appcode", appCode) });
            return Task.FromResult(table.Rows.Count == 0 ? null : table);
        }
    }
}
