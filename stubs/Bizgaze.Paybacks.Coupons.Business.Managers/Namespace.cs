// Stand-in for the Bizgaze/Unibase platform: the namespace Bizgaze.Paybacks.Coupons.Business.Managers that the plug-in imports (an internal marker, so that the namespace exists in the assembly).
namespace Bizgaze.Paybacks.Coupons.Business.Managers
{
    internal static class NamespaceMarker
    {
    }
}
