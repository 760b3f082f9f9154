// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM.IoT.Devices.Managers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM.IoT.Devices.Managers
{
    internal static class NamespaceMarker
    {
    }
}
