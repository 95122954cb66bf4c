/*
 * Holds a page with decline and confirm buttons and a description label. Other code wires these
 * through the public fields, and GetPage returns the page's GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PLMSubscriptionUploadLimitPageComponent : MonoBehaviour, IPageComponent
    {
        public Button declineButton;
        public Button confirmButton;
        public TMP_Text descriptionText;

        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
