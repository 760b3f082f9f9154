// Stand-in for the Bizgaze/Unibase platform: the namespace Httpserver.RESTApi.RequestObjects that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Httpserver.RESTApi.RequestObjects
{
    internal static class NamespaceMarker
    {
    }
}
