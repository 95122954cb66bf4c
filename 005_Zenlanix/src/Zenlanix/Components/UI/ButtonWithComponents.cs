/*
 * A Unity Button that, on every selection-state change, copies the matching colour from its own
 * ColorBlock onto a list of extra objects, so that their Image or TextMeshPro text follows the
 * button's tint.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components.UI
{
    public class ButtonWithComponents : Button
    {
        public GameObject[] gameObjectReferences;

        protected override void DoStateTransition(UnityEngine.UI.Selectable.SelectionState state, bool instant)
        {
            base.DoStateTransition(state, instant);

            // With an empty array only the standard transition runs.
            if (gameObjectReferences.Length == 0)
            {
                return;
            }

            // A default Color is transparent black (0,0,0,0), and it stays that way for any state
            // the switch does not list.
            Color color = new Color();

            switch (state)
            {
                case SelectionState.Normal:
                    color = colors.normalColor;
                    break;

                case SelectionState.Highlighted:
                    color = colors.highlightedColor;
                    break;

                case SelectionState.Pressed:
                    color = colors.pressedColor;
                    break;

                case SelectionState.Selected:
                    color = colors.selectedColor;
                    break;

                case SelectionState.Disabled:
                    color = colors.disabledColor;
                    break;
            }

            // Null entries are skipped, and an object that has both an Image and a TMP_Text gets
            // only the Image colour, because that branch is tested first.
            for (int i = 0; i < gameObjectReferences.Length; i++)
            {
                GameObject item = gameObjectReferences[i];
                if (item == null)
                {
                    continue;
                }
                if (item.GetComponent<Image>() != null)
                {
                    // The colour is assigned directly, without the colour multiplier or fade
                    // duration, so the change is immediate whatever the instant flag says.
                    item.GetComponent<Image>().color = color;
                }
                else if (item.GetComponent<TMP_Text>() != null)
                {
                    item.GetComponent<TMP_Text>().color = color;
                }
            }
        }
    }
}
