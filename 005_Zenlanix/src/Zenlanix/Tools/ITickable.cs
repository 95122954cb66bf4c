// An object ticked each frame by the core Updater.
namespace Zenlanix.Tools
{
    public interface ITickable
    {
        void Tick();
    }
}
