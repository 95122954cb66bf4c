/*
 * Lets the left and right arrow keys step through the ball type toggles, but only while this
 * object is active and the tab at sibling index 2 is selected. Each step starts from the active
 * toggle's sibling position and is clamped to the toggle list, so it stops at the first and last
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Zenlanix.Workflows
{
    public class BallTypeListener : MonoBehaviour
    {
        [SerializeField]
        private ToggleGroup toggleGroup;
        [SerializeField]
        private TabGroup tabGroup;
        private Toggle[] toggles = null;

        private void LateUpdate()
        {
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            if (tabGroup.GetSelectedTab().transform.GetSiblingIndex() != 2)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                SwitchButton(1); 
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                SwitchButton(-1);
            }
        }

        private void SwitchButton(int move)
        {
            if (toggles == null)
            {
                // The toggle list is looked up on first use, and looked up again if an earlier
                // lookup found none.
                toggles = GetComponentsInChildren<Toggle>();
            }

            if (toggles.Length == 0)
            {
                toggles = GetComponentsInChildren<Toggle>();
            }

            // Expects at least one active toggle in the group; its sibling index is used as the
            // position in the toggles array.
            int index = toggleGroup.ActiveToggles().ToList()[0].transform.GetSiblingIndex();

            index += move;

            // Example: with 4 toggles and the active one at index 3, a right arrow gives 4, which
            // clamps back to 3.
            index = Mathf.Clamp(index, 0, toggles.Length - 1);
            // The listener is invoked before isOn is set, so its handlers run even when the
            // clamped toggle is already on.
            toggles[index].onValueChanged.Invoke(true);
            toggles[index].isOn = true;
        }
    }
}
