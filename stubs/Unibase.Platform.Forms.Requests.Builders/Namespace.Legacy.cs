// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Forms.Requests.Builders, imported by L360OrganizationActionProvider.
namespace Unibase.Platform.Forms.Requests.Builders
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class LegacyNamespaceMarker
    {
    }
}
