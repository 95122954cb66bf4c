/*
 * Exposes the serialized parts of a two-panel popup without adding behavior of its own. The help
 * panel has link and cancel buttons, header, description and button-message texts, and a URL. The
 * about panel has a logo, user, version, SDK and help-URL texts, and a close button. Other code
 * reads these properties to fill in texts and attach button handlers. The two panel parents and
 * the URL can be reassigned, and every other reference is get-only.
 */
namespace Assets.Scripts.Zenlanix.UiManagment.PageComponents
{
    using global::Zenlanix.UiManagment;
    using TMPro;
    using UnityEngine;
    using UI = UnityEngine.UI;

    public class LinkPopupPageComponent : MonoBehaviour, IPageComponent
    {
        /// <summary>
        /// Header attributes only group the fields in the Inspector and do not change behavior.
        /// </summary>
        [Header("Panel Parents")]
        [SerializeField]
        private GameObject _aboutPageParent;
        [SerializeField]
        private GameObject _helpCenterParent;
        [Header("Help Panel")]
        [SerializeField]
        private UI.Button _linkButton;
        [SerializeField]
        private UI.Button _cancelButton;
        [SerializeField]
        private TMP_Text _headerText;
        [SerializeField]
        private TMP_Text _descriptionText;
        [SerializeField]
        private TMP_Text _buttonMessageText;
        /// <summary>
        /// The URL belongs to the help panel, and the Url property lets code replace the Inspector
        /// value at runtime.
        /// </summary>
        [SerializeField]
        private string url;
        [Header("About Panel")]
        [SerializeField]
        private UI.Image _bigLogo;
        [SerializeField]
        private TMP_Text _userText;
        [SerializeField]
        private TMP_Text _versionText;
        [SerializeField]
        private TMP_Text _sdkText;
        [SerializeField]
        private TMP_Text _urlHelpText;
        [SerializeField]
        private UI.Button _closeButton;

        // PROPERTIES

        public GameObject AboutPageParent
        {
            // The setter lets code swap which object serves as the about panel's root.
            get { return _aboutPageParent; }
            // ReSharper disable once UnusedMember.Global
            set { _aboutPageParent = value; }
        }

        public GameObject HelpCenterParent
        {
            get { return _helpCenterParent; }
            // ReSharper disable once UnusedMember.Global
            set { _helpCenterParent = value; }
        }

        /// <summary>
        /// From here on the properties are get-only, so callers can configure the returned
        /// components but cannot replace the references.
        /// </summary>
        public UI.Image BigLogo
        {
            get { return _bigLogo; }
        }

        public UI.Button LinkButton
        {
            get { return _linkButton; }
        }

        public UI.Button CancelButton
        {
            get { return _cancelButton; }
        }

        public UI.Button CloseButton
        {
            get { return _closeButton; }
        }

        public TMP_Text HeaderText
        {
            get { return _headerText; }
        }

        public TMP_Text DescriptionText
        {
            get { return _descriptionText; }
        }

        public TMP_Text ButtonMessageText
        {
            get { return _buttonMessageText; }
        }

        public TMP_Text UserText
        {
            get { return _userText; }
        }

        public TMP_Text VersionText
        {
            get { return _versionText; }
        }

        public TMP_Text SdkText
        {
            get { return _sdkText; }
        }

        public TMP_Text UrlHelpText
        {
            get { return _urlHelpText; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        // IPageComponent

        public GameObject GetPage()
        {
            // The popup's own GameObject is the page handed back through IPageComponent.
            return gameObject;
        }
    }
}
