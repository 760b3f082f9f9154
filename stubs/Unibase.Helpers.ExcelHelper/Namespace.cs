// Stand-in for the Bizgaze/Unibase platform: namespace Unibase.Helpers.ExcelHelper, imported by the plug-in.
namespace Unibase.Helpers.ExcelHelper
{
    // A namespace exists in the built assembly only when it holds a type.
    internal static class NamespaceMarker
    {
    }
}
