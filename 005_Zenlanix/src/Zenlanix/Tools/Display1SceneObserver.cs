/*
 * Deactivates its own game object as soon as the observer base runs initialization.
 */
using Zenlanix.Tools.Base;

namespace Zenlanix.Tools
{
    public class Display1SceneObserver : SceneCoordinatorObserverBase
    {
        #region Private Functions
        protected override void Initialize()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
