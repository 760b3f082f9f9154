// Stand-in for the Bizgaze/Unibase platform: the next series of an app, under the current identity.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Unibase.Platform.Series.Requests;
using Unibase.Platform.Services;
using SeriesInfo = Unibase.Platform.Series.Infos.Series;

namespace Unibase.Platform.Series.Managers
{
    public partial interface ISeriesManager : IManager
    {
        Task<ActionResponse<SeriesInfo>> GetNextSeriesAsync(GenerateSeries request);
    }

    public partial class SeriesManager : BaseManager, ISeriesManager
    {
        // The first active series (status 1) of the installed app (AppId; 0: of any app); an error where there is none.
        public Task<ActionResponse<SeriesInfo>> GetNextSeriesAsync(GenerateSeries request)
        {
            var series = UnibaseData.MapRows<SeriesInfo>(UnibaseData.Query(UnibaseData.Connection(MakeService.Current),
                "SELECT * FROM unibase_series WHERE seriesstatusid = 1 AND (@installedappid = 0 OR installedappid = @installedappid) ORDER BY seriesid",
                new List<Parameter> { new Parameter("@installedappid", request.AppId) })).FirstOrDefault();
            return Task.FromResult(series == null
                ? ActionResponse<SeriesInfo>.CreateErrorResponse("404", "No series found")
                : ActionResponse<SeriesInfo>.CreateSuccessResponse("Success", series));
        }
    }
}
