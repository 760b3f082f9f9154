// Stand-in for the Bizgaze/Unibase platform: a numbering series of an installed app (unibase_series).
namespace Unibase.Platform.Series.Infos
{
    public partial class Series
    {
        public long SeriesId { get; set; }
        public string SeriesName { get; set; }
        public long InstalledAppId { get; set; }
        public long BranchId { get; set; }
        public int SeriesStatusId { get; set; }
    }
}
