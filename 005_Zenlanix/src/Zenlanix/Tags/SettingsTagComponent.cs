/*
 * Makes a tag chip on the settings page selectable, editable and removable. The base Awake applies
 * theme colors and then calls Init. Init wires two global events (check all chips, remove checked
 * chips), the edit button, the selection toggle and the inline input field. Pressing edit unlocks
 * the input field. Ending the edit renames the tag through the base class and locks the field
 * again. The selection toggle shows the edit and close buttons and switches the text color.
 */
using System;
using Assets.Scripts.Utils;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zenlanix.Tags
{
    /// <summary>
    /// The two toggles have separate jobs: _settingsTagToggle is the check box that the toggle-all
    /// event sets and that removal reads, while _selectToggle joins a ToggleGroup and drives the
    /// edit controls.
    /// </summary>
    public class SettingsTagComponent : TagComponent, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Toggle _settingsTagToggle;
        [SerializeField]
        private Toggle _selectToggle;
        [SerializeField]
        private Button _editTagButton;
        [SerializeField]
        private TMP_InputField _editTagInputField;
        [SerializeField]
        private GameObject _hoveredBackground;

        private const string DarkThemeTextColorHex = "#141F23";
        private const string WhiteThemeTextColorHex = "#FBFFFF";
        
        private void Awake()
        {
            // The base Awake runs Init, which already uses the serialized fields, so the null
            // check below runs only after that wiring.
            base.Awake();
            this.CheckForSerializeFieldNulls(true);
        }

        private void OnDestroy()
        {
            // These unsubscriptions pair with the subscriptions in Init; the UniRx subscriptions
            // need no removal here because AddTo(this) ends them with this object.
            EventManager.Instance.GetEvent<OnToggleAllSettingsTags>().boolEvent -= EnableDisableToggle;
            EventManager.Instance.GetEvent<OnClickRemoveSettingsTags>().simpleEvent -= RemoveTag;
            base.OnDestroy();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _hoveredBackground.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _hoveredBackground.SetActive(false);
        }
        
        #region initialization

        public override void SetToggleGroup(ToggleGroup toggleGroup)
        {
            _selectToggle.group = toggleGroup;
        }

        /// <summary>
        /// Called during Awake. Initialize your stuff in an overridden manner
        /// </summary>
        protected override void Init()
        {
            EventManager.Instance.GetEvent<OnToggleAllSettingsTags>().boolEvent += EnableDisableToggle;
            EventManager.Instance.GetEvent<OnClickRemoveSettingsTags>().simpleEvent += RemoveTag;
            
            _editTagButton.OnClickAsObservable().Subscribe(_ => EditTagButtonHandler()).AddTo(this);
            _selectToggle.OnValueChangedAsObservable().Subscribe(OnSelectToggleHandler).AddTo(this);
            _editTagInputField.onEndEdit.AddListener(SaveEditChanges);
            // The input field starts locked, so the label can change only after the edit button is
            // pressed.
            _editTagInputField.interactable = false;
            _editTagInputField.enabled = false;
            gameObject.UpdateColorsLocally();
        }
        #endregion

        protected override void SetTagColor(Color color)
        {
            // Unlike the base version, this recolors only the group stripe and the text; a pure
            // white group color falls back to _generalColor.
            groupColor.color = color == Color.white ? _generalColor : color;
        
            textField.color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.tagText);
        }

        private void EnableDisableToggle(bool isOn)
        {
            _settingsTagToggle.isOn = isOn;
        }
        
        private void RemoveTag()
        {
            // Every chip hears the same remove event, so only checked chips delete themselves and
            // unchecked ones ignore it.
            if (_settingsTagToggle.isOn)
            {
                RemoveFromTagGroupTags();
            }
        }

        private void EditTagButtonHandler()
        {
            // The field is enabled again before Select, so it takes the focus.
            _editTagInputField.interactable = true;
            _editTagInputField.enabled = true;
            _editTagInputField.Select();
        }

        private void SaveEditChanges(string changedText)
        {
            // EditTag renames only when a tag group is set, but the field is locked again either
            // way.
            EditTag(changedText);
            _editTagInputField.interactable = false;
            _editTagInputField.enabled = false;
        }

        protected override void ResizeToNewText(string tag, float fontSize)
        {
            base.ResizeToNewText(tag, fontSize);
            // Keeps the edit field showing the current label, so editing starts from it.
            _editTagInputField.text = tag;
        }
        
        private void OnSelectToggleHandler(bool isOn)
        {
            _editTagButton.gameObject.SetActive(isOn);
            closeButtonImage.gameObject.SetActive(isOn);
            SetTextColor(isOn);
        }
        
        private void SetTextColor(bool isOn)
        {
            var tmpText = _editTagInputField.textComponent;
            if (!isOn)
            {
                // Unselected text uses DarkThemeTextColorHex when IsDefaultMode() is true and
                // WhiteThemeTextColorHex otherwise; if the string fails to parse, the color stays
                // as it was.
                if (ColorUtility.TryParseHtmlString(ServiceLocator.Instance.ColorChangeController.IsDefaultMode() ? DarkThemeTextColorHex : WhiteThemeTextColorHex, out Color color))
                {
                    tmpText.color = isOn? Color.white : color;
                }
            }
            else
            {
                tmpText.color = Color.white;
            }
        }
    }
}
