/*
 * Flips the referenced UI Toggle on each call, letting other components switch it.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DeviceConnections
{
    public class ExternalToggle : MonoBehaviour
    {
        [SerializeField] Toggle toggle;
        public void Toggle()
        {
            toggle.isOn = !toggle.isOn;
        }
    }

}
