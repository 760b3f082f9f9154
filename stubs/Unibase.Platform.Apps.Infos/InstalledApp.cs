// Stand-in for the Bizgaze/Unibase platform: an app installed in a tenant (unibase_installedapps).
namespace Unibase.Platform.Apps.Infos
{
    public partial class InstalledApp
    {
        public long InstalledAppId { get; set; }
        public string TableName { get; set; }
    }
}
