// Stand-in for the Bizgaze/Unibase platform: the installed apps of the request's tenant.
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Apps.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Apps.Managers
{
    public partial interface IAppManager : IManager
    {
        Task<SelectResponse<InstalledApp>> GetInstalledAppAsync(SelectRequest request, string uniqueId);
    }

    public partial class AppManager : BaseManager, IAppManager
    {
        // The installed app whose unique id is given; Result null where the tenant has not installed it.
        public async Task<SelectResponse<InstalledApp>> GetInstalledAppAsync(SelectRequest request, string uniqueId)
        {
            var select = new Select().From("unibase_installedapps").AllColumns()
                .Where(Exp.Eq("unibase_installedapps.uniqueid", uniqueId));
            var table = await GetDataTableAsync(request, select, null);
            var app = UnibaseData.MapRows<InstalledApp>(table).FirstOrDefault();
            return SelectResponse<InstalledApp>.CreateSuccessResponse(app == null ? "Installed app not found" : "Success", app);
        }
    }
}
