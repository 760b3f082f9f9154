// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Core.Constants, imported by the plug-in.
namespace Unibase.Core.Constants
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
