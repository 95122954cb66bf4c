using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class TutorialPopupPageComponent : MonoBehaviour, IPageComponent
    {
        #region private serialized fields
        [SerializeField] private TMP_Text textFeatureMessage;
        [SerializeField] private Button buttonOpenLink;
        [SerializeField] private Button _exitButton;
        #endregion
        #region private constants
        private const string MessageFirstPart = "For more information on how to use the '";
        private const string MessageSecondPart = "' click the button below to view a tutorial video.";
        #endregion
        #region private properties
        private IUiManager _uiManager;
        #endregion
        #region injected variables
        public GameObject GetPage() => gameObject;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }
        #endregion
        #region monobehaviour lifecylce
        private void Awake()
        {
            // AddTo ties the click subscription to this object's lifetime, which is why OnDestroy
            // needs no cleanup for it.
            _exitButton.OnClickAsObservable().Subscribe(_ => OnClosePopup()).AddTo(this);
        }

        private void OnDestroy()
        {
            
        }
        #endregion
        #region public methods
        /// <summary>
        /// Feature is a title of the message, video is a string that holds the link to the tutorial video
        /// based on the feauture
        /// </summary>
        /// <param name="feature">The object passed sets off all methods that depend on a valid feature name</param>
        /// <param name="video">The link to the video</param>
        /// <param name="replaceAllText">Whether the feature text replaces the whole message.</param>
        public void SetFullText(string feature, string video, bool replaceAllText)
        {
            SetFeatureNameText(feature, replaceAllText);
            SetVideoLinkText(video);
        }
        #endregion
        #region private methods
        /// <summary>
        /// Given the name of the feature, it will replace the text on the message
        /// box of the component.
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="replaceAllText"></param>
        private void SetFeatureNameText(string feature, bool replaceAllText)
        {
            if (replaceAllText)
            {
                // Here feature itself is the localization key for the entire message.
                textFeatureMessage.text = LanguageProcessor.GetString(feature);
            }
            else
            {
                var fullString = MessageFirstPart + feature + MessageSecondPart;

                textFeatureMessage.text = LanguageProcessor.GetString(fullString);
            }
        }
        #endregion
        #region public event handlers
        private void OnClosePopup()
        {
            // The popup is closed by asking the UI manager to destroy the page, not by
            // deactivating this object.
            _uiManager.DestroyPage<TutorialPopupPage>();
        }
        #endregion
        #region private methods
        private void SetVideoLinkText(string video)
        {
            // Old listeners are cleared first, so reopening the popup with another video opens
            // only the latest link.
            buttonOpenLink.onClick.RemoveAllListeners();
            buttonOpenLink.onClick.AddListener(() =>
            {
                Application.OpenURL(video);
            });
        }
        #endregion
    }
}
