/*
 * Shows one tag as a toggle element: its name, group colour, favourite star and selected state. It
 * writes toggle changes back into its Tag. It subscribes to the colour-theme event for its
 * lifetime. SetTagDetails binds a Tag and sizes the element to fit the name. ToggleSelection keeps
 * the nearest TagFilteringController's TagsToAdd list in step, stamps the last-used time and
 * raises OnToggleTagEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Zenlanix.UiManagment.Pages;
using UnityEngine.Networking;
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;

namespace Zenlanix.Tags
{
    public class TagToggleComponent : MonoBehaviour
    {
        [SerializeField] private Image _selectedBackground;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _tagImage;
        [SerializeField] private Image _unselectedStar;
        [SerializeField] private Image _selectedStar;
        [SerializeField] private Image[] _selectedImages;

        [SerializeField] private LayoutElement _elementInfo;
        [SerializeField] private RectTransform _tagBody;

        private TagGroup _tagGroup;
        [SerializeField] private TMP_Text _textField;

        [SerializeField] private Toggle _starToggle;
        [SerializeField] private Toggle _tagToggle;

        public Tag Tag{ get => _tag; private set => _tag = value; }
        public Toggle TagToggle{ get => _tagToggle; private set => _tagToggle = value; }

        /// <summary>
        /// Placeholder tag used until SetTagDetails binds a real one.
        /// </summary>
        private Tag _tag = new(null, null, false, null);

        private const float RightSideLength = 100f; //Represents the distance of the right side components from the start of the left side components in tag-body space.
        /// <summary>
        /// Extra width added after the text so the label does not touch the element's edge.
        /// </summary>
        private const float NewTextWidth = 50f;

        private const string OkKey = "OK";
        private const string MessagePart1 = "This action will permanently delete";
        private const string MessagePart2 = "from your tag library.";

        /// <summary>
        /// Dark colour used instead of a pure white group colour.
        /// </summary>
        private readonly Color GeneralColor = new (3/255f, 25/255f, 39/255f);
        private Color _groupColor;
        /// <summary>
        /// Index 0 is the unselected background colour and index 1 the selected one, so the array
        /// needs at least two entries.
        /// </summary>
        [SerializeField] private Color[] _colors;

        /// <summary>
        /// Runs in the editor to flag unassigned serialized references, including every entry in
        /// _selectedImages.
        /// </summary>
        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _selectedBackground, _backgroundImage, _tagImage, _unselectedStar, _selectedStar, _elementInfo, _tagBody, _textField, _starToggle, _tagToggle });
            _selectedImages.HandleNullChecksArray();
        }

        /// <summary>
        /// Paired with the unsubscribe in OnDestroy so the colour controller does not keep calling
        /// into a destroyed element.
        /// </summary>
        private void Awake() {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += ChangeColorTheme;
        }

        private void OnDestroy() {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= ChangeColorTheme;
        }

        /// <summary>
        /// Renames the GameObject and the tag, then widens the layout element to fit the text; a
        /// preferred text width of 120 gives 100 + 120 + 50 = 270.
        /// </summary>
        private void ResizeToNewText(string newText)
        {
            name = $"tag_{newText}";
            _tag.name = newText;
            _textField.SetText(newText);
            Vector2 newPreferredValues = _textField.GetPreferredValues(newText);
            ChangeColorTheme();
            _elementInfo.preferredWidth = RightSideLength + newPreferredValues.x + NewTextWidth;
        }

        /// <summary>
        /// If JsonDateTime does not parse, LastUsed keeps its previous value.
        /// </summary>
        private void SetLastUsed()
        {
            if (DateTime.TryParse(_tag.JsonDateTime, out DateTime result))
            {
                _tag.LastUsed = result;
            }
        }

        /// <summary>
        /// When a group is set, it unselects the toggle and removes the first tag with the same
        /// name from the group's list. It then raises OnRemoveTagEvent with that tag and saves the
        /// library. The GameObject is destroyed either way.
        /// </summary>
        private void RemoveTagFromGroup()
        {
            if (_tagGroup != null)
            {
                _tagToggle.isOn = false;
                List<Tag> tags = _tagGroup.GetTags();
                Tag tagToRemove = tags.Find(x => x.name == _tag.name);
                tags.Remove(tagToRemove);

                EventManager.Instance.GetEvent<OnRemoveTagEvent>().InvokeObject(tagToRemove);
                TagManager.SaveLibrary();
            }
            Destroy(gameObject);
        }

        public void SetTagDetails(ref Tag tag, SerializableTagGroup group, Color32 groupColor)
        {
            _tag = tag;
            // The group is stored on the tag itself so that other code reading the tag can find
            // its group.
            _tag.tagGroup = group;
            ResizeToNewText(tag.name);
            _groupColor = groupColor;

            // The Color32 is compared as a Color, so only exact white (255,255,255,255) is swapped
            // for GeneralColor.
            if (_groupColor == Color.white) {
                _groupColor = GeneralColor;
            }

            _textField.color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.tagText);
            _tagImage.color = _groupColor;

            // Without-notify avoids firing the star toggle's handlers; for a non-favourite tag the
            // star is left as it already was.
            if (_tag.Favorite)
            {
                _starToggle.SetIsOnWithoutNotify(true);
            }

            // Fills LastUsed from the tag's stored timestamp string.
            SetLastUsed();
        }

        /// <summary>
        /// Toggles tag selection.
        /// </summary>
        /// <param name="isOn">Indicates if the tag should be toggled on or off.</param>
        public void ToggleSelection(bool isOn)
        {
            TMP_Text nameText = GetComponentInChildren<TMP_Text>();
            // The search includes inactive parents, and the first result is the nearest one; with
            // none found, only the local state and events below are updated.
            TagFilteringController[] tfcs = GetComponentsInParent<TagFilteringController>(true);
            TagFilteringController tfc = tfcs.Length > 0 ? tfcs[0] : null;

            if (isOn)
            {
                // The Contains check keeps the same tag from being added twice when selection is
                // toggled on repeatedly.
                if (tfc != null && tfc.TagsToAdd != null && !tfc.TagsToAdd.Contains(_tag))
                {
                    tfc.TagsToAdd.Add(_tag);
                }
                // The timestamp is written with the current culture's format, which is the format
                // SetLastUsed parses it back with.
                _tag.JsonDateTime = DateTime.UtcNow.ToString();
                SetLastUsed();
            }
            else 
            {
                if (tfc != null && tfc.TagsToAdd != null && tfc.TagsToAdd.Contains(_tag))
                {
                    tfc.TagsToAdd.Remove(_tag);
                }
            }

            // Setting isOn raises onValueChanged only when the value changes, so calling this from
            // that same event does not recurse.
            _tagToggle.isOn = isOn;
            for (int i = 0; i < _selectedImages.Length; i++)
            {
                _selectedImages[i].gameObject.SetActive(isOn);
            }

            _tag.Selected = isOn;
            // The event is raised twice: once with the tag as payload and once without, for
            // listeners of either kind.
            EventManager.Instance.GetEvent<OnToggleTagEvent>().InvokeObject(_tag);
            EventManager.Instance.GetEvent<OnToggleTagEvent>().Invoke();   

            SetSelectedUi(isOn);
        }

        /// <summary>
        /// Toggles star selection for tag.
        /// </summary>
        /// <param name="isOn">Indicates if the tag should be starred.</param>
        public void ToggleStar(bool isOn)
        {
            // As with the tag toggle, assigning isOn notifies listeners only when the value
            // changes.
            _starToggle.isOn = isOn;
            _tag.Favorite = isOn;
        }

        /// <summary>
        /// Visually changes the background color of the tag on click.
        /// </summary>
        /// <param name="isOn">Indicates if the tag should be visually presented as selected or not selected.</param>
        public void SetSelectedUi(bool isOn)
        {
            // Uses the two-entry _colors array: index 1 when selected, index 0 otherwise.
            _selectedBackground.color = isOn ? _colors[1] : _colors[0];
        }

        /// <summary>
        /// Re-reads the theme colours for the analysis configuration page; called on theme changes
        /// and from ResizeToNewText.
        /// </summary>
        public void ChangeColorTheme() {
            _backgroundImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.inputBackground);
            _selectedStar.color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.highlightColorImage);
            _unselectedStar.color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.highlightColorImage);
            _textField.color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.tagText);
        }
    }
}
