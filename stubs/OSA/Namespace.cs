// Stand-in for the Optimized ScrollView Adapter asset. PlayerSelectionComponent.cs imports the namespace DTT.UI.OSA and
// uses no member of it, so the stand-in holds the namespace and nothing else.
namespace DTT.UI.OSA
{
    internal static class NamespaceMarker
    {
    }
}
