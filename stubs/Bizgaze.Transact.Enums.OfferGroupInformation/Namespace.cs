// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.Transact.Enums.OfferGroupInformation, imported by the plug-in.
namespace Bizgaze.Transact.Enums.OfferGroupInformation
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
