// Stand-in for the Bizgaze/Unibase platform: the filter helpers that L360OpportunityPreActionProvider imports (it uses none of them).
namespace Unibase.Platform.Utilities
{
    public static partial class Filters
    {
    }
}
