// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Apps.Enums, imported by the plug-in.
namespace Unibase.Platform.Apps.Enums
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
