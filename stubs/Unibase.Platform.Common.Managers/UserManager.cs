// Stand-in for the Bizgaze/Unibase platform: the identities a provider runs other requests under.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Unibase.Data;
using Unibase.Platform.Data;
using Unibase.Platform.Managers;
using Unibase.Security.Principal;

namespace Unibase.Platform.Common.Managers
{
    public partial interface IUserManager : IManager
    {
        Task<AppIdentity> GenerateAdminAuthenticationAsync(object tenantId);
        Task<AppIdentity> GenerateSecondaryIdentityAsync(ActionRequest request);
        Task<AppIdentity> GenerateSecondaryIdentityAsync(SelectRequest request);
    }

    public partial class UserManager : BaseManager, IUserManager
    {
        // The admin identity of the tenant given (a long, an int, or a value read off a row); null where the tenant does not exist.
        public Task<AppIdentity> GenerateAdminAuthenticationAsync(object tenantId)
        {
            if (!long.TryParse(Convert.ToString(tenantId, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                return Task.FromResult<AppIdentity>(null);
            return Task.FromResult(UnibaseData.LoadIdentity(id, false));
        }

        public Task<AppIdentity> GenerateSecondaryIdentityAsync(ActionRequest request) => Task.FromResult(SecondaryIdentity(request.Identity));

        public Task<AppIdentity> GenerateSecondaryIdentityAsync(SelectRequest request) => Task.FromResult(SecondaryIdentity(request.Identity));

        // The same tenant and user on the secondary side; null where the tenant does not exist.
        private static AppIdentity SecondaryIdentity(AppIdentity identity)
        {
            if (identity == null)
                return null;
            var secondary = UnibaseData.LoadIdentity(identity.TenantId, true);
            if (secondary == null)
                return null;
            secondary.UserId = identity.UserId;
            secondary.Name = identity.Name ?? secondary.Name;
            secondary.SourceId = identity.SourceId;
            secondary.Settings = new Dictionary<string, string>(identity.Settings ?? secondary.Settings);
            return secondary;
        }
    }
}
