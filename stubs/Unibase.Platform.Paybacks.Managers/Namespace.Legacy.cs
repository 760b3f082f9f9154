// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Paybacks.Managers, imported by L360OrganizationActionProvider.
namespace Unibase.Platform.Paybacks.Managers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class LegacyNamespaceMarker
    {
    }
}
