// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.CRM.Helpers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.CRM.Helpers
{
    internal static class NamespaceMarker
    {
    }
}
