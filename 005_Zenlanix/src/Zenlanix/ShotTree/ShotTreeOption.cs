/*
 * Forwards a click on an open TMP dropdown to the shot tree options controller as the dropdown's
 * current index, so the controller can act on the chosen entry.
 */
using Zenlanix.ShotTree.Models;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zenlanix.ShotTree {
    public class ShotTreeOption : MonoBehaviour, IPointerClickHandler {
        [SerializeField]
        private TMP_Dropdown dropDown;
        [SerializeField]
        private ShotTreeOptionsController masterController;

        private void Awake() {
        }

        public void OnPointerClick(PointerEventData eventData) {
            // Clicks while the list is collapsed are ignored.
            if (dropDown.IsExpanded) {
                GameObject selectedItem = eventData.selectedObject;
                if (masterController != null) {
                    masterController.ChooseOptions(dropDown.value);
                }
            }
        }
    }
}
