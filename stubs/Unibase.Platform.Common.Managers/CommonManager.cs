// Stand-in for the Bizgaze/Unibase platform: the tenants connected to the request's tenant.
using System.Linq;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Data.Expressions;
using Unibase.Data.Sql;
using Unibase.Platform.Common.Infos;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;

namespace Unibase.Platform.Common.Managers
{
    public partial interface ICommonManager : IManager
    {
        Task<SelectResponse<ConnectedTenant>> GetConnectedTenantAsync(SelectRequest request, long tenantId);
    }

    public partial class CommonManager : BaseManager, ICommonManager
    {
        // The tenant as the request's database knows it, with its parent tenant; Result null where it is not known there.
        public async Task<SelectResponse<ConnectedTenant>> GetConnectedTenantAsync(SelectRequest request, long tenantId)
        {
            var select = new Select().From("unibase_tenants").AllColumns().Where(Exp.Eq("unibase_tenants.tenantid", tenantId));
            var tenant = UnibaseData.MapRows<ConnectedTenant>(await GetDataTableAsync(request, select, null)).FirstOrDefault();
            return SelectResponse<ConnectedTenant>.CreateSuccessResponse(tenant == null ? "Tenant not found" : "Success", tenant);
        }
    }
}
