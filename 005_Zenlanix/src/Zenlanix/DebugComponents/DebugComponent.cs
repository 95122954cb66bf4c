using UnityEngine;

namespace Zenlanix.DebugComponents
{
    public abstract class DebugComponent : MonoBehaviour
    {
        /// <summary>
        /// Every debug component removes its GameObject on Start, so subclasses take effect only
        /// for the first frame.
        /// </summary>
        private void Start()
        {
            Destroy(this.gameObject);
        }
    }
}
