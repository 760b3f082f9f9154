// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Data.Aggregate, imported by the plug-in.
namespace Unibase.Data.Aggregate
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
