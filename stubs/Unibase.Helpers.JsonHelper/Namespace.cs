// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Helpers.JsonHelper, imported by the plug-in.
namespace Unibase.Helpers.JsonHelper
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
