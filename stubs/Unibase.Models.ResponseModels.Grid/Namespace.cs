// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Models.ResponseModels.Grid, imported by the plug-in.
namespace Unibase.Models.ResponseModels.Grid
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
