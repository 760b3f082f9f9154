// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.TM.Actions.Requests that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.TM.Actions.Requests
{
    internal static class NamespaceMarker
    {
    }
}
