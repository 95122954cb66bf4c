// Stand-in for the Sirenix.Serialization namespace, which a 005_Zenlanix file imports and uses no
// member of.
namespace Sirenix.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
