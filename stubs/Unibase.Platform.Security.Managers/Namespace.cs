// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Security.Managers, imported by the plug-in.
namespace Unibase.Platform.Security.Managers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
