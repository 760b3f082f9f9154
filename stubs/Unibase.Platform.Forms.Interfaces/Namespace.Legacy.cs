// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Platform.Forms.Interfaces, imported by L360OrganizationActionProvider.
namespace Unibase.Platform.Forms.Interfaces
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class LegacyNamespaceMarker
    {
    }
}
