// Stand-in for the Bizgaze/Unibase platform: the categories of numbering series.
namespace Unibase.Platform.Constants.Series
{
    public enum SeriesCategory : short
    {
        ManualSeries = 2
    }
}
