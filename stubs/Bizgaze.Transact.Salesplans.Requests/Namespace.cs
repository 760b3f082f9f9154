// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.Transact.Salesplans.Requests, imported by the plug-in.
namespace Bizgaze.Transact.Salesplans.Requests
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
