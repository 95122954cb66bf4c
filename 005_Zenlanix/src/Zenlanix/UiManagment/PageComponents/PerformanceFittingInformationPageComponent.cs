/*
 * Runs an information popup whose background sprite, description text and OK action are set by
 * calling code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenlanix.Extensions;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PerformanceFittingInformationPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _okButton;
        [SerializeField] private TMP_Text _textDescription;
        [SerializeField] private Image _background;
        [SerializeField] private Sprite[] _backgrounds;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_okButton, _textDescription, _background);
            ExtensionMethods.HandleNullChecks(_backgrounds);
        }

        /// <summary>
        /// An index inside the sprite array shows that sprite, re-enabling the image if needed;
        /// outside it, only 2 hides the image and any other value changes nothing. Example: with
        /// two sprites, 0 and 1 show them, 2 hides the background, and 5 does nothing.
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
                return;
            }

            if (type == 2)
            {
                _background.enabled = false;
            }
        }

        public void SetDescription(string text)
        {
            // Null becomes an empty string.
            _textDescription.text = text ?? "";
        }

        public void SetButtonAction(UnityAction callback)
        {
            // Clears earlier listeners so only the latest callback runs on OK.
            _okButton.onClick.RemoveAllListeners();
            _okButton.onClick.AddListener(callback);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

    }
}
