// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.Paybacks.Coupons.Requests that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.Paybacks.Coupons.Requests
{
    internal static class NamespaceMarker
    {
    }
}
