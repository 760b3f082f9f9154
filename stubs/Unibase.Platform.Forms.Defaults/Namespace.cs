// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Forms.Defaults, imported by the plug-in.
namespace Unibase.Platform.Forms.Defaults
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
