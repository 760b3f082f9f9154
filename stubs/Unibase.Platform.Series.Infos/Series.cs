// Stand-in for the Bizgaze/Unibase platform: a numbering series of an installed app (unibase_series).
namespace Unibase.Platform.Series.Infos
{
    public partial class Series
    {
        public long SeriesId { get; set; }
    }
}
