// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.Platform that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.Platform
{
    internal static class NamespaceMarker
    {
    }
}
