// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Data.Contracts, imported by the plug-in.
namespace Unibase.Data.Contracts
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
