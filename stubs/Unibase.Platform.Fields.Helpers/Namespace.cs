// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Fields.Helpers, imported by the plug-in.
namespace Unibase.Platform.Fields.Helpers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
