// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Data.Sql.ComplexTypeHandlers, imported by the plug-in.
namespace Unibase.Data.Sql.ComplexTypeHandlers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
