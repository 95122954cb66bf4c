/*
 * A component holding inspector-assigned references for a popup: header and message texts, a
 * disconnect button and a LicensingPageComponent. Awake runs them through HandleNullChecks, and
 * GetPage returns the component's own GameObject.
 */
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class PLMConnectionInfoPopupComponent : MonoBehaviour ,IPageComponent
    {
        public TMP_Text headerText;
        public TMP_Text messageText;
        public Button buttonDisconnect;
        public LicensingPageComponent licenseActivationCanvas;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(headerText, messageText, buttonDisconnect, licenseActivationCanvas);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
    }

}
