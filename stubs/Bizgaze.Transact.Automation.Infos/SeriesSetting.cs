// Stand-in for the Bizgaze/Unibase platform: the series configured for a LOB, branch and app, with the series' name and status.
namespace Bizgaze.Transact.Automation.Infos
{
    public partial class SeriesSetting
    {
        public long SeriesId { get; set; }
        public string SeriesName { get; set; }
        public long SeriesStatusId { get; set; }
    }
}
