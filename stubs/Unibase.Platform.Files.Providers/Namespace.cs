// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Files.Providers, imported by the plug-in.
namespace Unibase.Platform.Files.Providers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
