// Stand-in for Cysharp's UniTask (async for Unity). ClubReportScreen.cs and TargetModeGreenController.cs import the namespace Cysharp.Threading.Tasks and
// use no member of it, so the stand-in holds the namespace and nothing else.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespaceMarker
    {
    }
}
