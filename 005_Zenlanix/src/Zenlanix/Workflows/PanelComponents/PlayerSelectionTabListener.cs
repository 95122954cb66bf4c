/*
 * Cycles the player selection by clicking the button for the entry after the first active one in
 * the list, wrapping from the last entry to the first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows.PanelComponents
{
    public class PlayerSelectionTabListener : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> buttons;

        public void Switch()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].activeInHierarchy)
                {
                    int index = i + 1;
                    // E.g. with 3 entries and entry 2 active, index 3 wraps to 0.
                    if (index > buttons.Count - 1)
                    {
                        index = 0;
                    }
                    // The Button may sit on the entry itself or on one of its parents; invoking
                    // onClick runs its listeners as a click would.
                    buttons[index].GetComponentInParent<Button>().onClick.Invoke();
                    return;
                }
            }
        }
    }
}
