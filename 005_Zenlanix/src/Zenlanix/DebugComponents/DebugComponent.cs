using UnityEngine;

namespace Zenlanix.DebugComponents
{
    public abstract class DebugComponent : MonoBehaviour
    {
        /// <summary>
        /// Every debug component removes its GameObject on Start in non-debug builds, so subclasses
        /// take effect only in debug builds.
        /// </summary>
        private void Start()
        {
            if (!UnityEngine.Debug.isDebugBuild)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
