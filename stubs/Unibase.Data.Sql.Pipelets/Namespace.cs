// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Data.Sql.Pipelets, imported by the plug-in.
namespace Unibase.Data.Sql.Pipelets
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
