// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM.Actions.Managers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM.Actions.Managers
{
    internal static class NamespaceMarker
    {
    }
}
