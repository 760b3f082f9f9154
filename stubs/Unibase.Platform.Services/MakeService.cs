// Stand-in for the Bizgaze/Unibase platform: the service locator of providers, working under the current identity.
using System.Threading;
using Unibase.Dependency;
using Unibase.Platform.Apps.Managers;
using Unibase.Platform.Forms;
using Unibase.Platform.Series.Managers;
using Unibase.Security.Principal;

namespace Unibase.Platform.Services
{
    public static partial class MakeService
    {
        private static readonly AsyncLocal<AppIdentity> CurrentIdentity = new AsyncLocal<AppIdentity>();

        // The identity that calls made without a request work under; the host sets it before it runs a provider
        // (it flows into the calls made after it is set, per flow of async calls).
        public static AppIdentity Current
        {
            get => CurrentIdentity.Value;
            set => CurrentIdentity.Value = value;
        }

        public static FormServices FormManager => new FormServices();

        public static ISeriesManager SeriesManager() => DependencyConfig.Resolve<ISeriesManager>();

        public static StageManager StageManager() => new StageManager();

        public static SqlDatabase SQLDatabase() => new SqlDatabase(Current);

        public static FormService FormService() => new FormService();
    }
}
