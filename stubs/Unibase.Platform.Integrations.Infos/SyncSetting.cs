// Stand-in for the Bizgaze/Unibase platform: what a value of an integration source maps to (unibase_syncsettings).
namespace Unibase.Platform.Integrations.Infos
{
    public partial class SyncSetting
    {
        public long RefId { get; set; }
        public string RefGuid { get; set; }
    }
}
