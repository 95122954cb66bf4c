/*
 * Handles the tag input field for a shot group or a tag group. It parses comma-separated text into
 * new tags, adds them to a group, saves the library and asks the TagVisualizer to rebuild the
 * shown tags, optionally filtered. The add button and its prompt text depend on a settings flag
 * and are refreshed on Awake, on each enable and on OnToggleAddButtonEvent. Parsing clears the
 * input field, so each entered batch is used once.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Tags;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tags
{
    public class TagController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _addTagButton;
        private ShotGroup _shotGroup;
        private TagGroup _tagGroup;

        [SerializeField]
        private TagVisualizer _tagVisualizer;
        [SerializeField]
        private TextSwapComponent _searchFieldTextSwapComponent;
        [SerializeField]
        private TMP_InputField _inputField;
        [SerializeField]
        private TMP_Text _addTagsText;
        [SerializeField]
        private bool _canHideAddButton;
        /// <summary>
        /// This flag gates the Awake setup and the event subscription, and OnDestroy unsubscribes
        /// under the same flag, so the two stay paired.
        /// </summary>
        [SerializeField]
        private bool _nullCheck;

        private const int CharacterLimit = 30;
        private string _filter;
        private const string AddTagsEnabledText = "Add New Tags/Search Tags";
        private const string AddTagsDisabledText = "Search Tags";
        
        public ShotGroup ShotGroup
        {
            get => _shotGroup;
            private set => _shotGroup = value;
        }
        public TagGroup TagGroup
        {
            get => _tagGroup;
            set => _tagGroup = value;
        }
        public TagVisualizer TagVisualizer
        {
            private get => _tagVisualizer;
            set => _tagVisualizer = value;
        }
        public TMP_InputField InputField
        {
            private get => _inputField;
            set => _inputField = value;
        }
        
        public string Filter
        {
            private get => _filter;
            set => _filter = value;
        }

        private void Awake()
        {
            if (_nullCheck)
            {
                ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _addTagButton, _searchFieldTextSwapComponent, _inputField, _addTagsText });
                ToggleAddTagsButton();
                // The 30-character limit is applied only when _nullCheck is set.
                _inputField.characterLimit = CharacterLimit;
                EventManager.Instance.GetEvent<OnToggleAddButtonEvent>().simpleEvent += ToggleAddTagsButton;
            }
        }

        private void OnEnable()
        {
            ToggleAddTagsButton();
        }

        private void OnDestroy()
        {
            if (_nullCheck)
            {
                EventManager.Instance.GetEvent<OnToggleAddButtonEvent>().simpleEvent -= ToggleAddTagsButton;         
            }
        }
        
        private List<string> ParsedTags()
        {
            List<string> parsedTags = new List<string>();
            // The text is split on commas, blank pieces are dropped and the rest are trimmed, so
            // "a, ,b ," gives ["a", "b"]; the input is cleared before returning.
            string text = _inputField.text;
            for (int i = 0; i < text.Split(',').Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(text.Split(',')[i]))
                {
                    string attempt = text.Split(',')[i].Trim();
                    parsedTags.Add(attempt);
                }
            }
            ResetInput();
            return parsedTags;
        }

        private void ResetInput()
        {
            _inputField.text = "";
        }

        private void InstantiateTags(bool isShotGroup)
        {
            // Nothing happens without a visualizer, and only the tag-group path passes the current
            // filter.
            if(_tagVisualizer != null)
            {
                if(isShotGroup)
                {
                    _tagVisualizer.InstantiateShotGroupTags();
                }

                else
                {
                    _tagVisualizer.Filter = _filter;
                    _tagVisualizer.InstantiateTagGroupTags();
                }
            }
        }

        private void ToggleAddTagsButton()
        {
            // Only controllers marked to hide the button react; the others keep their button and
            // text.
            if (_canHideAddButton)
            {
                // This flag comes from the settings data model and decides both the prompt text
                // and whether the add button is shown.
                bool adjustableTags = (ServiceLocator.Instance.SaveLibrary
                    .GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel).allowCreationOfNewTagsDuringSelection;

                if (adjustableTags)
                {
                    _addTagsText.text = AddTagsEnabledText;
                    _searchFieldTextSwapComponent.SetDefaultText(AddTagsEnabledText);
                }
                else
                {
                    _addTagsText.text = AddTagsDisabledText;
                    _searchFieldTextSwapComponent.SetDefaultText(AddTagsDisabledText);
                }

                // Refreshes the search field text for the current language after its default text
                // has changed.
                _searchFieldTextSwapComponent.RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
                _addTagButton.SetActive(adjustableTags);
            }
        }

        public void FilterTags(string filter)
        {
            // The filter is stored, so later rebuilds after adding tags keep it.
            _filter = filter;
            InstantiateTags(false);
        }

        public void SetAddButtonInteractable(bool interactable)
        {
            _addTagButton.GetComponent<Button>().interactable = interactable;
        }

        public void SetShotGroup(ShotGroup group)
        {
            // A null group keeps the previous shot group, but the tags are still rebuilt.
            if (group != null)
            {
                _shotGroup = group;
            }
            InstantiateTags(true);
        }

        public void AddTagsToTagGroup()
        {
            // If this object has a Toggle that is off, nothing happens and the input is left as it
            // is.
            if(GetComponent<Toggle>() && !GetComponent<Toggle>().isOn)
            {
                return;
            }
            List<string> newTags = ParsedTags();
            for (int i = 0; i < newTags.Count; i++)
            {
                if(newTags[i] != null && newTags[i] != string.Empty && newTags[i] != "")
                {
                    List<Tag> tags = _tagGroup.GetTags();
                    // Duplicates are checked against the group's current list by exact name, so
                    // within one batch "a,a" adds "a" once, while "A" and "a" are both added.
                    bool containsTag = tags.Any(x => x.name == newTags[i]);
                    if(!containsTag)
                    {
                        SerializableTagGroup serializableTagGroup = new SerializableTagGroup(_tagGroup.GetName(), _tagGroup.libraryKey, _tagGroup.tagGroupColor);
                        Tag tempTag = new Tag(newTags[i], serializableTagGroup);
                        tags.Add(tempTag);
                    }
                }
            }
            // The view is rebuilt with the current filter before the library is saved.
            InstantiateTags(false);
            TagManager.SaveLibrary();
        }
        
        /// <summary>
        /// Unlike the parameterless overload, this one has no toggle check, marks new tags as
        /// Selected and does not rebuild the view.
        /// </summary>
        public void AddTagsToTagGroup(TagGroup group)
        {
            List<string> newTags = ParsedTags();
            for (int i = 0; i < newTags.Count; i++)
            {
                if (string.IsNullOrEmpty(newTags[i])) continue;
                bool containsTag = group.GetTags().Any(x => x.name == newTags[i]);
                if(!containsTag)
                {
                    SerializableTagGroup serializableTagGroup = new SerializableTagGroup(group.GetName(), group.libraryKey, group.tagGroupColor);
                    Tag tempTag = new Tag(newTags[i], serializableTagGroup);
                    tempTag.Selected = true;
                    group.GetTags().Add(tempTag);
                }
            }
            TagManager.SaveLibrary();
        }
    }
}
