// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM.Constants.Forms that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM.Constants.Forms
{
    internal static class NamespaceMarker
    {
    }
}
