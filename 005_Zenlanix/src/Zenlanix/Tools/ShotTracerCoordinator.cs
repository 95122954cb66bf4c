// ShotViewModel keeps one in a field and calls nothing on it yet, so it holds nothing.
namespace Zenlanix.Tools
{
    public class ShotTracerCoordinator
    {
    }
}
