/*
 * On Awake, activates or deactivates its own GameObject according to the serialized PC flag.
 */
using UnityEngine;


namespace Zenlanix.Tools
{
    public class CrossPlatformEnabler : MonoBehaviour
    {
        [SerializeField] private bool enabledForPC = false;
        [SerializeField] private bool enabledForMobile = false;
        

        private void Awake()
        {
            gameObject.SetActive(enabledForPC);
        }
    }
}
