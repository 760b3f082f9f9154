// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.Paybacks.Helpers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.Paybacks.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
