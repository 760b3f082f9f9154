// Stand-in for the Bizgaze/Unibase platform: the request that moves a record of an installed app to another stage.
namespace Unibase.Platform.Apps.Requests
{
    public partial class ChangeStage
    {
        public string VersionGuid { get; set; }
        public long StageId { get; set; }
        public long InstalledAppId { get; set; }
        public long OldStageId { get; set; }
    }
}
