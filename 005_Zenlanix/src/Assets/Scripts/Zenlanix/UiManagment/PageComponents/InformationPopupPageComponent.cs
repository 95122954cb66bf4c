/*
 * Shows a popup with header and description text over a background image chosen by index. Awake
 * reports any missing serialized references, and GetPage returns the popup's own object as the
 * page.
 */
namespace Assets.Scripts.Zenlanix.UiManagment.PageComponents
{
    using global::Zenlanix;
    using global::Zenlanix.Extensions;
    using global::Zenlanix.UiManagment;
    using TMPro;
    using UnityEngine;
    using UI = UnityEngine.UI;

    public class InformationPopupPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField]
        private UI.Button _closeButton;
        [SerializeField]
        private TMP_Text _textHeader;
        [SerializeField]
        private TMP_Text _textDescription;
        [SerializeField]
        private UI.Image _background;
        [SerializeField]
        private Sprite[] _backgrounds;

        // MONO
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_closeButton, _textDescription, _textHeader, _background);
            ExtensionMethods.HandleNullChecks(_backgrounds);
        }

        // PUBLIC METHODS

        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// An in-range index re-enables the image and swaps its sprite; for example, type 1 with
        /// three sprites shows the second one. An out-of-range value equal to
        /// MinimalEmptyBackground hides the image, and any other out-of-range value leaves the
        /// background unchanged.
        /// </summary>
        public void SetBackground(int type)
        {
            if (type < _backgrounds.Length && type >= 0)
            {
                if (!_background.enabled)
                {
                    _background.enabled = true;
                }

                _background.sprite = _backgrounds[type];
            }
            else
            {
                if (type == (int)BackgroundType.MinimalEmptyBackground)
                {
                    // use black background
                    _background.enabled = false;
                }
            }
        }

        public void SetPopupText(string headerText, string descriptionText)
        {
            // Null texts are written as empty strings.
            _textHeader.text = headerText == null ? "" : headerText;
            _textDescription.text = descriptionText == null ? "" : descriptionText;
        }
    }
}
