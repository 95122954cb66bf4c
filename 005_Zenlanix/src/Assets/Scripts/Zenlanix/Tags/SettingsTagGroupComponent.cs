/*
 * Acts as a settings tab for one tag group, showing hover and selection states and the group's
 * localized name. Delete and edit buttons are subscribed in Awake for the component's lifetime.
 * Selecting or deselecting recolors the tab line, shows or hides the edit and delete buttons and
 * the selected background, and sets the text color for the current theme. It then raises
 * OnChangeSettingsTagTab through the event manager. OnEnable reapplies theme colors and refreshes
 * the name once a group has been assigned.
 */
namespace Assets.Scripts.Zenlanix.Tags
{
    using Assets.Scripts.Utils;
    using global::Zenlanix;
    using global::Zenlanix.EventSystem;
    using global::Zenlanix.Extensions;
    using TMPro;
    using UniRx;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class SettingsTagGroupComponent : global::Zenlanix.Tags.TagGroupComponent, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image _tabLine;
        [SerializeField]
        private GameObject _selectedBackground;
        [SerializeField]
        private GameObject _hoveredBackground;
        [SerializeField]
        private Button _editButton;

        private const string SelectedColor = "#2AB2EE";
        private const string DeselectedColor = "#19343F";
        private const string DarkThemeTextColorHex = "#141F23";
        private const string WhiteThemeTextColorHex = "#FBFFFF";
  
        // MONO

        private void Awake()
        {
            // AddTo ties each subscription to this component, so it is disposed when the object is
            // destroyed.
            _deleteButton.GetComponent<Button>().OnClickAsObservable().Subscribe(_ => RemoveTagsTab()).AddTo(this);
            _editButton.OnClickAsObservable().Subscribe(_ => EditTagsTab()).AddTo(this);

            this.CheckForSerializeFieldNulls();
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        // IPointerEnterHandler

        public void OnPointerEnter(PointerEventData eventData)
        {
            _hoveredBackground.SetActive(true);
        }

        // IPointerExitHandler

        public void OnPointerExit(PointerEventData eventData)
        {
            _hoveredBackground.SetActive(false);
        }

        // TAGGROUPCOMPONENT PUBLIC METHODS

        public override void SetTagGroup(global::Zenlanix.Tags.TagGroup group)
        {
            _tagGroup = group;

            _groupNameInput.text = LanguageProcessor.GetString(_tagGroup.GetName());
        }

        public override void SetTabSelected(bool isOn)
        {
            // The tab line takes the selected hex when on and the deselected hex when off.
            ColorUtility.TryParseHtmlString(isOn ? SelectedColor : DeselectedColor, out var tabLineColor);
            _tabLine.color = tabLineColor;

            _editButton.gameObject.SetActive(isOn);
            _deleteButton.SetActive(isOn);
            _selectedBackground.SetActive(isOn);

            SetTextColor(isOn);

            // The event fires on every call, for deselection as well as selection.
            EventManager.Instance.Invoke<OnChangeSettingsTagTab>();
        }

        // PRIVATE METHODS

        private void SetTextColor(bool isOn)
        {
            // Deselected text follows the theme, using the dark hex in default mode and the light
            // hex otherwise. Selected text is always white.
            if (!isOn)
            {
                var hex = ServiceLocator.Instance.ColorChangeController.IsDefaultMode() ? DarkThemeTextColorHex : WhiteThemeTextColorHex;
               
                if (ColorUtility.TryParseHtmlString(hex, out var textColor))
                {
                    _groupNameText.color = isOn ? Color.white : textColor;
                }
            }
            else
            {
                _groupNameText.color = Color.white;
            }
        }

        private void OnEnable()
        {
            gameObject.UpdateColorsLocally();

            // _tagGroup stays null until SetTagGroup runs, so an early enable skips the name
            // refresh.
            if (_tagGroup != null) 
                _groupNameInput.text = LanguageProcessor.GetString(_tagGroup.GetName());
        }

        private void RemoveTagsTab() => Remove();
        /// <summary>
        /// The flag is set first, so it is already true when MakeRenamable runs.
        /// </summary>
        private void EditTagsTab()
        {
            CanEdit = true;
            MakeRenamable();
        }
    }
}
