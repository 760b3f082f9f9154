// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.Transact.Offers.Requests.Criteria, imported by the plug-in.
namespace Bizgaze.Transact.Offers.Requests.Criteria
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
