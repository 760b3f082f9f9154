// Stand-in for the Bizgaze/Unibase platform: a stage of an installed app with its stage status (unibase_stages, unibase_stagestatus).
namespace Unibase.Platform.Apps.Infos
{
    public partial class Stage
    {
        public long StageId { get; set; }
        public string StageName { get; set; }
        public long InstalledAppId { get; set; }
        public long RefStatusId { get; set; }
    }
}
