// Stand-in for the NativeShare plugin (mobile share sheet), written from 005_Zenlanix's calls: the
// share result the tag exporter's interface reports, and the NativeShare.Scripts namespace that
// three view models import and use no member of.
namespace NativeShare
{
    /// <summary>How a share sheet closed.</summary>
    public enum ShareResult
    {
        Unknown = 0,
        Shared = 1,
        NotShared = 2
    }
}

namespace NativeShare.Scripts
{
    internal static class NamespaceMarker
    {
    }
}
