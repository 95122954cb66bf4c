// Stand-in for Sigtrap's Relays (typed events). DataTileComponent.cs imports the namespace Sigtrap.Relays and
// uses no member of it, so the stand-in holds the namespace and nothing else.
namespace Sigtrap.Relays
{
    internal static class NamespaceMarker
    {
    }
}
