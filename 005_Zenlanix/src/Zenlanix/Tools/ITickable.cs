// Gap filled from its callers: an object ticked each frame by the core Updater.
namespace Zenlanix.Tools
{
    public interface ITickable
    {
        void Tick();
    }
}
