// Stand-in for the Bizgaze/Unibase platform: the sync settings of integration sources.
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Data;
using Unibase.Platform.Integrations.Infos;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Integrations.Managers
{
    public partial interface ISourceManager : IManager
    {
        Task<SelectResponse<SyncSetting>> GetSyncSettingAsync(SelectRequest request, long sourceId, string value);
    }

    public partial class SourceManager : BaseManager, ISourceManager
    {
        // What the source's value maps to; Result null where the source has no such value.
        public async Task<SelectResponse<SyncSetting>> GetSyncSettingAsync(SelectRequest request, long sourceId, string value)
        {
            var select = new Select().From("unibase_syncsettings").AllColumns()
                .Where(Exp.Eq("unibase_syncsettings.sourceid", sourceId) & Exp.Eq("unibase_syncsettings.value", value));
            var setting = UnibaseData.MapRows<SyncSetting>(await GetDataTableAsync(request, select, null)).FirstOrDefault();
            return SelectResponse<SyncSetting>.CreateSuccessResponse(setting == null ? "Sync setting not found" : "Success", setting);
        }
    }
}
