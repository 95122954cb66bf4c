/*
 * Holds public references to the remove-session dialog's buttons, a row prefab and the list's
 * content holder; it has no behaviour of its own, so other code wires the buttons and fills the
 * list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SessionRemoveLibraryPageComponent : MonoBehaviour, IPageComponent
    {
        public Button removeButton;
        public Button cancelButton;
        public Button closeButton;
        public GameObject dataPrefab;
        
        public Transform contentHolder;

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
