// Stand-in for the Bizgaze/Unibase platform: what a value of an integration source maps to (unibase_syncsettings).
namespace Unibase.Platform.Integrations.Infos
{
    public partial class SyncSetting
    {
        public long SyncSettingId { get; set; }
        public long SourceId { get; set; }
        public string Value { get; set; }
        public long RefId { get; set; }
        public string RefGuid { get; set; }
    }
}
