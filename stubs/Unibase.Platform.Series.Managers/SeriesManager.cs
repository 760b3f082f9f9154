// Stand-in for the Bizgaze/Unibase platform: the numbering series of installed apps.
using System.Collections.Generic;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Enums;
using Unibase.Data.Expressions;
using Unibase.Data.Sorting;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using SeriesInfo = Unibase.Platform.Series.Infos.Series;

namespace Unibase.Platform.Series.Managers
{
    public partial interface ISeriesManager : IManager
    {
        Task<SelectResponse<List<SeriesInfo>>> GetActiveSeriesListAsync(SelectRequest request, long branchId, long installedAppId);
    }

    public partial class SeriesManager : BaseManager, ISeriesManager
    {
        // The active series (status 1) of the app, of the branch where one is given (0: every branch), in id order.
        public async Task<SelectResponse<List<SeriesInfo>>> GetActiveSeriesListAsync(SelectRequest request, long branchId, long installedAppId)
        {
            var condition = Exp.Eq("unibase_series.installedappid", installedAppId) & Exp.Eq("unibase_series.seriesstatusid", 1);
            if (branchId != 0)
                condition = condition & Exp.Eq("unibase_series.branchid", branchId);
            var select = new Select().From("unibase_series").AllColumns().Where(condition)
                .OrderBy(new SortList { new Sort("unibase_series.seriesid", SortOrder.Asc) });
            var series = UnibaseData.MapRows<SeriesInfo>(await GetDataTableAsync(request, select, null));
            return SelectResponse<List<SeriesInfo>>.CreateSuccessResponse("Success", series);
        }
    }
}
