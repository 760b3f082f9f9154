// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Extensions, imported by the plug-in.
namespace Unibase.Extensions
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
