// The core per-frame updater that ticks every registered ITickable (CoreServiceLocator.Instance.Updater.Tickables).
using System.Collections.Generic;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Ticks its tickables in the order they were added; the Initializer calls Tick once a frame.
    /// </summary>
    public class Updater
    {
        public List<ITickable> Tickables { get; } = new List<ITickable>();

        public void Tick()
        {
            // A copy, so a tickable may add or remove tickables while being ticked.
            foreach (var tickable in Tickables.ToArray())
            {
                tickable?.Tick();
            }
        }
    }
}
