// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Filters.Objects.Enums, imported by the plug-in.
namespace Unibase.Platform.Filters.Objects.Enums
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
