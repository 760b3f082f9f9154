// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.CRM.Constants.Apps, imported by L360_OrganizationPreActionProvider.
namespace Bizgaze.CRM.Constants.Apps
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class LegacyNamespaceMarker
    {
    }
}
