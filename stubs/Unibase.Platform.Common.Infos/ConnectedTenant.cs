// Stand-in for the Bizgaze/Unibase platform: a tenant and the tenant it is connected to (unibase_tenants).
namespace Unibase.Platform.Common.Infos
{
    public partial class ConnectedTenant
    {
        public long ParentTenantId { get; set; }
    }
}
