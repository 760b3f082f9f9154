// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Core, imported by the plug-in.
namespace Unibase.Core
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
