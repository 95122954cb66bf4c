/*
 * Drives a tag picker: it reads the current library's tag groups, filters and sorts them by
 * keyword, last use, name, use count or favorite flag, and packs the result into width-limited
 * rows that a recyclable scroll view pulls through GetItemCount and SetCell. When a tag is toggled
 * on, the controller records it in _activeTags and creates a chip under _activeParent; when it is
 * toggled off, the chip is destroyed and the matching row toggle is unchecked, and the library is
 * saved after either change. Awake subscribes to global events and calls Initialize, and OnEnable
 * rebuilds the lists and snapshots the selected tags so SetPreviousActiveTags can restore them
 * later. _selectedGroup is the shared scope: null means the all-groups view, otherwise each
 * refresh is limited to that group.
 */
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using PolyAndCode.UI;
using Sirenix.OdinInspector;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using StringComparison = System.StringComparison;

namespace Zenlanix.Tags {
    /// <summary>
    /// Serves as its own data source for _recyclableScrollRect (assigned in Initialize), so
    /// _tagRowList must hold the final rows before ReloadData is called.
    /// </summary>
    public class TagFilteringController : MonoBehaviour, IRecyclableScrollRectDataSource {
        [SerializeField] private Button _clearButton;
        [SerializeField] private GameObject _groupDivider;
        [SerializeField] private GameObject _tagButton;
        [SerializeField] private GameObject _activeTagButton;
        [SerializeField] private RectTransform _scrollContentRect;
        [SerializeField] private RecyclableScrollRect _recyclableScrollRect;
        [SerializeField] private TagController _tagController;
        /// <summary>
        /// Null means the all-groups view. FilterByTagGroup sets it, AllTagsTabLoad clears it, and
        /// keyword search, add-tag and the existence check all read it to choose their scope.
        /// </summary>
        private TagGroup _selectedGroup = null;
        [SerializeField] private TagGroupController _tagGroupController;
        [SerializeField] private TMP_InputField _searchField;
        [SerializeField] private TMP_Text _inactiveContainerLabel;
        [SerializeField] private Toggle _allGroupsTab;
        [SerializeField] private Transform _activeParent;

        public Transform ActiveParent {
            get => _activeParent;
            private set => _activeParent = value;
        }
        /// <summary>
        /// One inner list per visual row. LoadTagsList fills it with whole groups, but
        /// UpdateContent replaces it with width-packed rows, so its shape depends on which of the
        /// two ran last.
        /// </summary>
        private List<List<Tag>> _tagRowList = new List<List<Tag>>();
        private List<Tag> _tagsToAdd = new List<Tag>();
        /// <summary>
        /// Tags selected through UpdateTags; only its count is read here, to enable the clear
        /// button.
        /// </summary>
        private readonly List<Tag> _activeTags = new List<Tag>();
        /// <summary>
        /// Selection snapshot taken in OnEnable and restored by SetPreviousActiveTags.
        /// </summary>
        private List<Tag> _previousActiveTags = new();
        private List<TagGroup> _allGroups = new List<TagGroup>();
        /// <summary>
        /// FilterByAlphabet and FilterByMostUsed keep the date, alphabet and most-used flags
        /// exclusive, with date switched back on whenever either is turned off. The star flag
        /// narrows whichever sort is active, and the keyword flag overrides all of them.
        /// </summary>
        private bool _filteredByStar = false;
        private bool _filteredByDate = true;
        private bool _filteredByAlphabet = false;
        private bool _filteredByMostUsed = false;
        private bool _filteredByKeyword = false;
        private bool _isInitialized;
        /// <summary>
        /// Fixed allowance added to each tag's measured text width when UpdateContent packs rows.
        /// </summary>
        private const float TagWidth = 190;
        private const string TagsTranslationKey = "TAGS";
        private const string AllTranslationLabel = "ALL";

        private IUiManager _uiManager;
        /// <summary>
        /// Zenject calls this method to supply the UI manager, which only AddTagToGroup uses.
        /// </summary>
        [Inject]
        void Constructor(IUiManager uiManager) {
            _uiManager = uiManager;
        }

        public List<Tag> TagsToAdd {
            get => _tagsToAdd;
            private set => _tagsToAdd = value;
        }


        private void Awake() {
            new UnityEngine.Object[] {
                _clearButton, _groupDivider, _tagButton, _activeTagButton,
                _scrollContentRect, _recyclableScrollRect, _tagController, _tagGroupController, _searchField,
                _inactiveContainerLabel, _allGroupsTab, _activeParent
            }.HandleNullChecks();
            // Each subscription made here is removed in OnDestroy, so any new one needs a matching
            // removal there.
            EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>().objectEvent += RemoveTags;
            EventManager.Instance.GetEvent<OnRemoveTagEvent>().objectEvent += RemoveTag;
            EventManager.Instance.GetEvent<OnToggleTagEvent>().objectEvent += UpdateTags;
            EventManager.Instance.GetEvent<OnAddTagsToTagGroupEvent>().simpleEvent += OnAddTag;
            EventManager.Instance.GetEvent<OnRenameGroupEvent>().simpleEvent += ForceUpdateTagContainerLabel;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += TranslateTextsHandler;

            _tagGroupController.OnTagGroupSelected += FilterByTagGroup;
            _clearButton.onClick.AddListener(ClearAllSelectedTags);
            // Initialize is guarded by _isInitialized, so a later public call does nothing.
            Initialize();
        }

        private void OnEnable() {
            // The order matters: _allGroups and the row data are rebuilt from the library first,
            // then the view is redrawn for the current tab, and only then is the selection
            // snapshot taken from the fresh groups.
            LoadTagsList();
            ReloadTags();
            _previousActiveTags = FindSelectedTags();
        }

        private void OnDestroy() {
            EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>().objectEvent -= RemoveTags;
            EventManager.Instance.GetEvent<OnRemoveTagEvent>().objectEvent -= RemoveTag;
            EventManager.Instance.GetEvent<OnToggleTagEvent>().objectEvent -= UpdateTags;
            EventManager.Instance.GetEvent<OnAddTagsToTagGroupEvent>().simpleEvent -= OnAddTag;
            EventManager.Instance.GetEvent<OnRenameGroupEvent>().simpleEvent -= ForceUpdateTagContainerLabel;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= TranslateTextsHandler;

            _tagGroupController.OnTagGroupSelected -= FilterByTagGroup;
            _clearButton.onClick.RemoveListener(ClearAllSelectedTags);
        }

        /// <summary>
        /// Check if any group is toggled on under the Tag Library.
        /// </summary>
        private TagGroup GetSelectedTagGroup() {
            TagGroup selected = null;

            // With the all-groups tab on, the result is null. Otherwise the loop returns the last
            // group component whose toggle is on, or null if none is on.
            if (!_allGroupsTab.isOn) {
                var tagGroupComponents = _tagGroupController.gameObject.GetComponentsInChildren<TagGroupComponent>();
                for (var i = 0; i < tagGroupComponents.Length; i++) {
                    var tagGroupComponent = tagGroupComponents[i];
                    if (tagGroupComponent.GetComponent<Toggle>().isOn) {
                        selected = tagGroupComponent.TagGroup;
                    }
                }
            }

            return selected;
        }

        /// <summary>
        /// Reads _selectedGroup again from the UI toggles instead of trusting the cached field,
        /// then redraws using the current filter flags.
        /// </summary>
        private void ReloadTags() {
            _selectedGroup = GetSelectedTagGroup();
            if (_selectedGroup != null) {
                // if there is a pre selected group then use that instead of 0
                FilterByTagGroup(_selectedGroup);
            }
            else {
                // if there is no pre selected group then use 0
                AllTagsTabLoad(true);
            }
        }

        /// <summary>
        /// Flattens the tags of every group in _allGroups, in group order, into a new list, so
        /// sorting the result leaves the groups' own lists in their order.
        /// </summary>
        private List<Tag> GetAllTags(List<TagGroup> groups) {
            var allTags = new List<Tag>();
            for (var idx = 0; idx < _allGroups.Count; idx++) {
                allTags = allTags.Concat(_allGroups[idx].GetTags()).ToList();
            }

            return allTags;
        }

        /// <summary>
        /// Caches the library's groups in _allGroups and seeds _tagRowList with one row per
        /// non-empty group.
        /// </summary>
        private void LoadTagsList() {
            if (_tagRowList != null) {
                _tagRowList.Clear();
            }

            if (TagManager.CurrentLibrary != null) {
                _allGroups = TagManager.CurrentLibrary.GetTagGroups();
                for (var idx = 0; idx < _allGroups.Count; idx++) {
                    var group = _allGroups[idx];
                    if (group.GetTags().Count != 0) {
                        // Stamps each tag with a serializable copy of its group's name, key and
                        // color; ActivateTag matches chips by tagGroup.tagGroupName and colors new
                        // chips with tagGroupColor, so this must run before a tag is activated.
                        var serializableGroup = new SerializableTagGroup(group.GetName(), group.libraryKey,
                            group.tagGroupColor);
                        for (var i = 0; i < group.tags.Count; i++) {
                            group.tags[i].tagGroup = serializableGroup;
                        }

                        // The group's own list object is added, so changes to group.tags stay
                        // visible here until UpdateContent replaces _tagRowList.
                        _tagRowList.Add(group.tags);
                    }
                }
            }
            else {
                // In this case _allGroups keeps its previous value while _tagRowList is left
                // empty.
                Tools.Logger.LogError("TagManager.CurrentLibrary is null", Tools.Logger.LogPrefixEnum.TagManager);
            }
        }

        /// <summary>
        /// After a group is removed, this reloads and then forces the all-groups tab through
        /// ResetTags instead of restoring the previously selected group.
        /// </summary>
        private void RemoveTags(object group) {
            LoadTagsList();
            ResetTags();
        }

        private void RemoveTag(object tag) {
            // The removed tag goes through UpdateTags before the lists are reloaded, so its chip
            // and _activeTags entry follow its Selected flag.
            UpdateTags(tag); // unchecks tag
            LoadTagsList();
            ReloadTags();
        }

        /// <summary>
        /// ClearAllSelectedTags also calls this to redraw after clearing.
        /// </summary>
        private void OnAddTag() {
            LoadTagsList();
            ReloadTags();
        }

        /// <summary>
        /// Does nothing when isOn is false. With a sort flag set, it produces one merged list of
        /// all groups, which UpdateContent then packs into rows.
        /// </summary>
        private void AllTagsTabLoad(bool isOn) {
            if (isOn) {
                UpdateTagContainerLabel(LanguageProcessor.GetString(AllTranslationLabel));
                _selectedGroup = null;
                var filteredTagGroups = new List<List<Tag>>();
                // A keyword search comes first, as in GetFilteredGroup. Sort modes are then checked
                // in the order date, alphabet, most-used. The star flag only narrows whichever sort
                // is active. The all-groups view merges every group into one list.
                if (_filteredByKeyword) {
                    filteredTagGroups.Add(GetTagsWithKeyword(_searchField.text));
                }
                else if (_filteredByDate) {
                    var recentGroups = GetAllTags(_allGroups)
                        .OrderByDescending(t => t == null ? System.DateTime.MinValue : t.LastUsed)
                        .ToList();
                    if (_filteredByStar) {
                        var filteredGroup = recentGroups.FindAll(x => x.Favorite);
                        filteredTagGroups.Add(filteredGroup);
                    }
                    else {
                        filteredTagGroups.Add(recentGroups);
                    }
                }
                else if (_filteredByAlphabet) {
                    var filteredaAll = GetAllTags(_allGroups).OrderBy(t => t == null ? " " : t.name).ToList();
                    if (_filteredByStar) {
                        var filteredGroup = filteredaAll.FindAll(x => x.Favorite);
                        filteredTagGroups.Add(filteredGroup);
                    }
                    else {
                        filteredTagGroups.Add(filteredaAll);
                    }
                }
                else if (_filteredByMostUsed) {
                    var mostUsedTags = GetAllTags(_allGroups)
                        .OrderByDescending(t => t == null ? 0 : t.UsedTimes).ToList();
                    if (_filteredByStar) {
                        var filteredGroup = mostUsedTags.FindAll(x => x.Favorite);
                        filteredTagGroups.Add(filteredGroup);
                    }
                    else {
                        filteredTagGroups.Add(mostUsedTags);
                    }
                }
                else {
                    for (int i = 0; i < _allGroups.Count; i++) {
                        var filteredGroup = GetFilteredGroup(_allGroups[i]);
                        filteredTagGroups.Add(filteredGroup);
                    }
                }

                // UpdateContent splits these lists into rows that fit the content width.
                UpdateContent(filteredTagGroups);
            }
        }

        /// <summary>
        /// Example: a group named "Work" gives "Work " followed by the translated TAGS text.
        /// </summary>
        private void UpdateTagContainerLabel(string group) {
            _inactiveContainerLabel.text = group + " " + LanguageProcessor.GetString(TagsTranslationKey);
        }

        /// <summary>
        /// In the all-groups view the label stays as it is; with a group selected, a renamed
        /// group's current name is shown.
        /// </summary>
        private void ForceUpdateTagContainerLabel() {
            if (_selectedGroup != null) {
                _inactiveContainerLabel.text = _selectedGroup.GetName() + " " + LanguageProcessor.GetString(TagsTranslationKey);
            }
        }

        /// <summary>
        /// Handles the group selector's event, and the filter setters call it again to redraw a
        /// single group.
        /// </summary>
        private void FilterByTagGroup(TagGroup group) {
            UpdateTagContainerLabel(group.GetName());
            _selectedGroup = group;
            var filteredTagGroups = new List<List<Tag>>();
            var filteredGroup = GetFilteredGroup(group);
            filteredTagGroups.Add(filteredGroup);
            UpdateContent(filteredTagGroups);
        }

        private void UpdateContent(List<List<Tag>> filteredTagGroups) {
            // Greedy row packing. Example with width 800 and text widths 100, 150 and 300: item
            // widths are 290, 340 and 490; 290 fits, 290+340=630 fits, and 630+490=1120 exceeds
            // 800, so the rows are [a, b] and [c]. Each input list is packed separately, so rows
            // never mix two lists.
            var width = _scrollContentRect.rect.width;
            var updatedFilteredTagGroups = new List<List<Tag>>();

            for (int i = 0; i < filteredTagGroups.Count; i++) {
                var tagGroup = filteredTagGroups[i];
                // Empty lists are skipped so they produce no blank rows.
                if (tagGroup.Count < 1) {
                    continue;
                }

                var currentSubList = new List<Tag>();
                float cumulativeWidth = 0;
                for (int j = 0; j < tagGroup.Count; j++) {
                    var tag = tagGroup[j];
                    // Measured with the label's own text settings, so a change to that label's
                    // font or size changes how rows break.
                    var itemWidthFloat = _inactiveContainerLabel.GetPreferredValues(tag.name)
                        .x;
                    var itemWidth = itemWidthFloat + TagWidth;

                    // If adding this tag exceeds the width, start a new sublist
                    if (cumulativeWidth + itemWidth > width) {
                        updatedFilteredTagGroups.Add(currentSubList);
                        currentSubList = new List<Tag>();
                        cumulativeWidth = 0; // Reset cumulative width for the new sublist
                    }

                    // Add the tag to the current sublist
                    cumulativeWidth += itemWidth;
                    currentSubList.Add(tag);
                }

                // Add the last sublist if it has any tags
                updatedFilteredTagGroups.Add(currentSubList);
            }

            // ReloadData makes the scroll view query GetItemCount and SetCell again against the
            // new rows.
            _tagRowList = updatedFilteredTagGroups;
            _recyclableScrollRect.ReloadData();
        }

        /// <summary>
        /// Follows the same priority as AllTagsTabLoad but is limited to one group. The keyword
        /// branch ignores the group argument and scopes by _selectedGroup through
        /// GetTagsWithKeyword.
        /// </summary>
        private List<Tag> GetFilteredGroup(TagGroup group) {
            // if the user is filtering by keyword string
            if (_filteredByKeyword) {
                string keyword = _searchField.GetComponent<TMP_InputField>().text;
                return GetTagsWithKeyword(keyword);
            }
            // if the user is filtering by date
            else if (_filteredByDate) {
                var recentGroups = group.GetTags().OrderByDescending(a => a == null ? System.DateTime.MinValue : a.LastUsed).ToList();
                if (_filteredByStar) {
                    return recentGroups.FindAll(x => x.Favorite);
                }
                else {
                    return recentGroups;
                }
            }
            // if the user is filtering by alphabet order
            else if (_filteredByAlphabet) {
                var filteredGroup = group.GetTags().OrderBy(a => a == null ? " " : a.name).ToList();
                if (_filteredByStar) {
                    return filteredGroup.FindAll(x => x.Favorite);
                }
                else {
                    return filteredGroup;
                }
            }
            else if (_filteredByMostUsed) {
                var filteredGroup = group.GetTags().OrderByDescending(a => a == null ? 0 : a.UsedTimes).ToList();
                if (_filteredByStar) {
                    return filteredGroup.FindAll(x => x.Favorite);
                }
                else {
                    return filteredGroup;
                }
            }
            // otherwise, if filtered by star
            else if (_filteredByStar) {
                return group.GetTags().FindAll(x => x.Favorite);
            }
            // remove all filters
            else {
                return group.GetTags();
            }
        }

        /// <summary>
        /// Searches _selectedGroup's tags, or every group's tags when none is selected.
        /// </summary>
        private List<Tag> GetTagsWithKeyword(string keyword) {
            List<Tag> filteredGroup;

            if (_selectedGroup != null) {
                filteredGroup = _selectedGroup.GetTags();
            }
            else {
                filteredGroup = GetAllTags(_allGroups);
            }

            // FindAll returns a new list, so the selected group's own tag list is not altered.
            // Names are compared with CompareOptions.IgnoreCase under the current culture.
            return filteredGroup.FindAll(tag => tag.name.Contains(keyword, CompareOptions.IgnoreCase,
                CultureInfo.CurrentCulture));
        }

        private void CheckForSelectedTags() {
            // The clear button is enabled only while at least one tag is active.
            _clearButton.interactable = _activeTags.Count > 0;
        }

        /// <summary>
        /// Finds an existing chip by tag name and group name, both compared ignoring case, so a tag
        /// with the same name in another group gets its own chip. Activating with no chip creates
        /// one; deactivating an existing chip removes it. Activating when a chip already exists, or
        /// deactivating when none does, leaves the chips as they are. The library is saved in every
        /// case.
        /// </summary>
        private void ActivateTag(Tag tag, bool activated) {
            var tags = _activeParent.GetComponentsInChildren<TagToggleComponent>(true);
            var tagToggle = tags.Where(x => x.Tag.name.Equals(tag.name, StringComparison.OrdinalIgnoreCase) && x.Tag.tagGroup.tagGroupName.Equals(tag.tagGroup.tagGroupName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            if (!tagToggle) {
                if (activated) {
                    var thisTag = tag;
                    var instance = Instantiate(_activeTagButton, _activeParent);
                    tagToggle = instance.GetComponent<TagToggleComponent>();
                    tagToggle.SetTagDetails(ref thisTag, tag.tagGroup, tag.tagGroup.tagGroupColor);

                    // Looks up the tag among the current rows; if the active filter has hidden it,
                    // no row entry is marked Selected.
                    var filteredTag = _tagRowList.SelectMany(sublist => sublist, (sublist, item) => new { sublist, item })
                        .Where(a => a.item.Equals(thisTag))
                        .Select(a => a.item)
                        .FirstOrDefault();

                    if (filteredTag != null) {
                        if (filteredTag.Selected == false) {
                            filteredTag.Selected = activated;
                        }
                    }
                }
            }
            else {
                if (!activated) {
                    var instance = _scrollContentRect.GetComponentsInChildren<TagToggleComponent>(true)
                        .Where(x => x.Tag.Equals(tagToggle.Tag)).FirstOrDefault();
                    if (instance) {
                        // SetIsOnWithoutNotify updates the row toggle without invoking its
                        // onValueChanged listeners.
                        instance.TagToggle.SetIsOnWithoutNotify(activated);
                        instance.SetSelectedUi(activated);
                    }

                    // Unity destroys the chip at the end of the frame, so a lookup later in the
                    // same frame can still find it.
                    Destroy(tagToggle.gameObject);
                }
            }

            TagManager.SaveLibrary();
        }

        private void TranslateTextsHandler(string language) {
            // Only the ALL label goes through translation; a group's name is shown as stored.
            var label = _selectedGroup == null ? LanguageProcessor.GetString(AllTranslationLabel) : _selectedGroup.GetName();
            UpdateTagContainerLabel(label);
        }

        /// <summary>
        /// Builds the snapshot used by OnEnable from every tag's Selected flag.
        /// </summary>
        private List<Tag> FindSelectedTags() {
            var selectedTags = new List<Tag>();
            var tags = GetAllTags(_allGroups);
            for (int i = 0; i < tags.Count; i++) {
                var tag = tags[i];
                if (tag.Selected) {
                    selectedTags.Add(tag);
                }
            }

            return selectedTags;
        }

        /// <summary>
        /// Clears the selection in the tag data, the chips and _activeTags together. The chips are
        /// destroyed directly rather than through UpdateTags, and the rows are refreshed by the
        /// redraw through OnAddTag at the end.
        /// </summary>
        private void ClearAllSelectedTags() {
            var tags = GetAllTags(_allGroups);
            for (int i = 0; i < tags.Count; i++) {
                tags[i].Selected = false;
            }

            foreach (var chip in _activeParent.GetComponentsInChildren<TagToggleComponent>(true)) {
                Destroy(chip.gameObject);
            }

            _activeTags.Clear();
            CheckForSelectedTags();
            TagManager.SaveLibrary();
            OnAddTag();
        }

        /// <summary>
        /// The data source is assigned before the first-run clear, because that clear redraws
        /// through ReloadData. When TagManager.AreTagsInitialized is false, every stored selection
        /// is cleared once and the flag is then set.
        /// </summary>
        public void Initialize() {
            if (_isInitialized) {
                return;
            }

            LoadTagsList();
            _recyclableScrollRect.DataSource = this;

            if (!TagManager.AreTagsInitialized) {
                ClearAllSelectedTags();
                TagManager.AreTagsInitialized = true;
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Handler for the toggle event. obj must be a Tag whose Selected flag already holds the
        /// new state, and that flag decides whether the tag is added or removed.
        /// </summary>
        public void UpdateTags(object obj) {
            var tag = obj as Tag;
            var activated = tag.Selected;
            if (activated) {
                _activeTags.Add(tag);
            }
            else {
                _activeTags.Remove(tag);
            }

            ActivateTag(tag, activated);
            CheckForSelectedTags();
        }

        /// <summary>
        /// Switches off the Toggle components under _activeParent with notification, so their own
        /// listeners run. Chips on inactive objects are skipped, because GetComponentsInChildren is
        /// called without includeInactive.
        /// </summary>
        public void ClearAll() {
            var toggles = _activeParent.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles) {
                toggle.isOn = false;
            }
        }

        public void ResetTags() {
            // If this changes the tab's value, its Toggle listeners run as well; the load that
            // follows redraws the all-groups view either way.
            _allGroupsTab.isOn = true;
            AllTagsTabLoad(true);
        }

        /// <summary>
        /// Redraws the current scope with the new star flag, then raises OnTagDragEnd.
        /// </summary>
        public void FilterByStar(bool filter) {
            _filteredByStar = filter;
            if (_selectedGroup != null) {
                FilterByTagGroup(_selectedGroup);
            }
            else {
                AllTagsTabLoad(true);
            }
            EventManager.Instance.GetEvent<OnTagDragEnd>().Invoke();
        }

        /// <summary>
        /// Example: FilterByAlphabet(true) turns off date and most-used; FilterByAlphabet(false)
        /// switches date back on and leaves most-used off.
        /// </summary>
        public void FilterByAlphabet(bool filter) {
            _filteredByAlphabet = filter;
            if (_filteredByAlphabet) {
                _filteredByDate = false;
                _filteredByMostUsed = false;
            }
            else {
                _filteredByDate = true;
            }

            if (_selectedGroup != null) {
                FilterByTagGroup(_selectedGroup);
            }
            else {
                AllTagsTabLoad(true);
            }
            EventManager.Instance.GetEvent<OnTagDragEnd>().Invoke();
        }

        /// <summary>
        /// Mirrors FilterByAlphabet: turning it on clears the other two sort flags, and turning it
        /// off switches date back on.
        /// </summary>
        public void FilterByMostUsed(bool filter) {
            _filteredByMostUsed = filter;
            if (_filteredByMostUsed) {
                _filteredByDate = false;
                _filteredByAlphabet = false;
            }
            else {
                _filteredByDate = true;
            }

            if (_selectedGroup != null) {
                FilterByTagGroup(_selectedGroup);
            }
            else {
                AllTagsTabLoad(true);
            }
            EventManager.Instance.GetEvent<OnTagDragEnd>().Invoke();
        }

        /// <summary>
        /// An empty keyword clears the keyword flag and redraws the current scope. Any other
        /// keyword sets the flag and shows one list of matches without changing the container
        /// label.
        /// </summary>
        public void FilterByKeyword(string keyword) {
            if (keyword.Equals(string.Empty)) {
                _filteredByKeyword = false;
                if (_selectedGroup != null) {
                    FilterByTagGroup(_selectedGroup);
                }
                else {
                    AllTagsTabLoad(true);
                }
            }
            else {
                _filteredByKeyword = true;
                var filteredTagGroups = new List<List<Tag>>();
                var filteredGroup = GetTagsWithKeyword(keyword);
                filteredTagGroups.Add(filteredGroup);
                UpdateContent(filteredTagGroups);
            }
        }

        /// <summary>
        /// With no group selected, new tags go to the general group obtained from the main settings
        /// page's TagLibraryController, and the all-groups view is redrawn.
        /// </summary>
        public void AddTagToGroup() {
            if (_selectedGroup != null) {
                _tagController.AddTagsToTagGroup(_selectedGroup);
                FilterByTagGroup(_selectedGroup);
            }
            else {
                TagLibraryController tlc = _uiManager.GetElement<MainSettingsPage>().GetPageComponent<MainSettingsComponent>().TagLibraryController;
                _tagController.AddTagsToTagGroup(tlc.GetGeneralTagGroup());
                AllTagsTabLoad(true);
            }
        }

        /// <summary>
        /// The add button is enabled only for a non-empty keyword that matches no tag name in the
        /// current scope, ignoring case. For example, "work" keeps it disabled when "Work" exists.
        /// </summary>
        public void CheckAllTags(string keyword) {
            if (keyword.Length < 1) {
                _tagController.SetAddButtonInteractable(false);
            }
            else {
                List<Tag> taggroup = new List<Tag>();
                if (_selectedGroup != null) {
                    taggroup = _selectedGroup.GetTags();
                }
                else {
                    taggroup = GetAllTags(_allGroups);
                }

                bool isThere = taggroup.Where(x => x.name.Equals(keyword, StringComparison.OrdinalIgnoreCase)).Take(1).ToList().Any();
                if (isThere) {
                    _tagController.SetAddButtonInteractable(false);
                }
                else {
                    _tagController.SetAddButtonInteractable(true);
                }
            }
        }

        /// <summary>
        /// One cell per packed row, not per tag.
        /// </summary>
        public int GetItemCount() {
            return _tagRowList.Count;
        }

        /// <summary>
        /// The scroll view passes a row index into _tagRowList; the cell must be a TagRowCell.
        /// </summary>
        public void SetCell(ICell cell, int index) {
            var item = cell as TagRowCell;
            item.ConfigureCell(_tagRowList[index], index);
        }

        /// <summary>
        /// Makes each tag's Selected flag match the OnEnable snapshot: tags in the snapshot are
        /// selected and all others are cleared. Only the flags change; chips and _activeTags are
        /// left as they are.
        /// </summary>
        public void SetPreviousActiveTags() {
            List<Tag> tags = GetAllTags(_allGroups);
            for (var i = 0; i < tags.Count; i++) {
                var tag = tags[i];
                if (_previousActiveTags.Contains(tag)) {
                    tag.Selected = true;
                }
                else {
                    tag.Selected = false;
                }
            }
        }
    }
}
