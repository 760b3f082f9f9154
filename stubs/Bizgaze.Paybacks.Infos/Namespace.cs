// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.Paybacks.Infos that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.Paybacks.Infos
{
    internal static class NamespaceMarker
    {
    }
}
