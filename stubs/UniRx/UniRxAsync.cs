// Stand-in for UniRx: the UniRx.Async namespace, which 005 imports but takes nothing from.
namespace UniRx.Async
{
    internal static class NamespaceMarker { }
}
