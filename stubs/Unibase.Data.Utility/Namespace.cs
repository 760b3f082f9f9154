// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Data.Utility, imported by the plug-in.
namespace Unibase.Data.Utility
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
