// Stand-in for the Bizgaze/Unibase platform: namespace Bizgaze.TM.IoT.Devices.Managers, imported by L360OpportunityPreActionProvider.
namespace Bizgaze.TM.IoT.Devices.Managers
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class LegacyNamespaceMarker
    {
    }
}
