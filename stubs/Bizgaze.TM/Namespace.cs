// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM
{
    internal static class NamespaceMarker
    {
    }
}
