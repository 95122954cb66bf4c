// Stand-in for Meta's Voice SDK (Wit.ai) library folder. DevelopmentToolbarPopupCoordinator.cs imports the namespace Facebook.WitAi.Lib and
// uses no member of it, so the stand-in holds the namespace and nothing else.
namespace Facebook.WitAi.Lib
{
    internal static class NamespaceMarker
    {
    }
}
