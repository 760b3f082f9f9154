// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.Transact.Constants, imported by the plug-in.
namespace Bizgaze.Transact.Constants
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
