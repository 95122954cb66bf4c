// Stand-in for the Xfinium.Pdf.Resources namespace, which a report module imports and uses no
// member of.
namespace Xfinium.Pdf.Resources
{
    internal static class NamespaceMarker
    {
    }
}
