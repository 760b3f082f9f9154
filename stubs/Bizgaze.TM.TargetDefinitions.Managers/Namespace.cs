// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM.TargetDefinitions.Managers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM.TargetDefinitions.Managers
{
    internal static class NamespaceMarker
    {
    }
}
