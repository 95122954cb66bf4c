// Stand-in for the UnityUIExtensions namespace, which two 005_Zenlanix path-tree controllers
// import and use no member of.
namespace UnityUIExtensions
{
    internal static class NamespaceMarker
    {
    }
}
