// Stand-in for the Bizgaze/Unibase platform: the rule manager, over bizgazetransact_seriessettings.
using System.Collections.Generic;
using System.Threading.Tasks;
using Bizgaze.Transact.Automation.Infos;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Bizgaze.Transact.Automation.Managers
{
    public partial interface IRuleManager : IManager
    {
        Task<SelectResponse<List<SeriesSetting>>> GetSeriesSettingsAsync(SelectRequest request, long lobId, long branchId, long installedAppId);
    }

    public partial class RuleManager : BaseManager, IRuleManager
    {
        // The series configured for the app and LOB: the branch's own setting first, then the LOB-wide one (branch 0).
        // An empty list where none is configured.
        public Task<SelectResponse<List<SeriesSetting>>> GetSeriesSettingsAsync(SelectRequest request, long lobId, long branchId, long installedAppId)
        {
            var table = UnibaseData.Query(GetConnection(request),
                "SELECT seriesid, seriesname, seriesstatusid FROM bizgazetransact_seriessettings " +
                "WHERE installedappid = @installedappid AND lobid = @lobid AND (branchid = @branchid OR coalesce(branchid, 0) = 0) " +
                "ORDER BY CASE WHEN branchid = @branchid THEN 0 ELSE 1 END, seriessettingid",
                new List<Parameter>
                {
                    new Parameter("@installedappid", installedAppId),
                    new Parameter("@lobid", lobId),
                    new Parameter("@branchid", branchId)
                });
            return Task.FromResult(SelectResponse<List<SeriesSetting>>.CreateSuccessResponse(null, UnibaseData.MapRows<SeriesSetting>(table)));
        }
    }
}
