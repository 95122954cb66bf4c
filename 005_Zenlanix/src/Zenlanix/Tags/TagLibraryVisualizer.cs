using Assets.Scripts.Utils;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Tags
{
    /// <summary>
    /// This is the top level component for managing visualization of both tag groups and tags.
    /// </summary>
    public class TagLibraryVisualizer : MonoBehaviour
    {
        /// <summary>
        /// Button enabling "Add Tab" button on the UI.
        /// </summary>
        [SerializeField] Button _addButton = null;

        /// <summary>
        /// Button enabling "+" button on UI.
        /// </summary>
        [SerializeField] Button _addTagsButton = null;

        /// <summary>
        /// This is the tag group prefab. This gets instantiated into the GroupTabsLayout gameobject.
        /// </summary>
        [SerializeField] GameObject _groupTabPrefab = null;

        /// <summary>
        /// This is the empty gameobject to house the instantiated tag group prefabs. 
        /// This gets set to the "content" component of the tag group ScrollView. 
        /// </summary>
        [SerializeField] GameObject _groupTabsLayout = null;

        /// <summary>
        /// This is the root component for instantiated tags that display in the ScrollView in the main panel of the UI.
        /// Each tag in the tag group is instantiated here.
        /// </summary>
        [SerializeField] GameObject _tagContainer = null;

        /// <summary>
        /// This is the scroll rect for auto-tab positioning. 
        /// </summary>
        [SerializeField] ScrollRect _scrollRect = null;

        /// <summary>
        /// Tag controller.
        /// </summary>
        [SerializeField] TagController _tagController = null;

        /// <summary>
        /// Tag library.
        /// </summary>
        [SerializeField] TagLibrary _tagLibrary = null;

        /// <summary>
        /// Tag filter.
        /// </summary>
        [SerializeField] TMP_InputField _inputField;

        /// <summary>
        /// Tag edit toggle.
        /// </summary>
        [SerializeField] private Toggle _editToggle;

        [SerializeField] private Toggle _selectAllTagsToggle;

        [SerializeField] private Button _deleteTagsButton;

        private const float HorizontalNormalizedScrollRectPosition = 1.0F;

        private const string GeneralTabName = "General";
        private const string TargetPracticeTabName = "TargetPractice";
        private TagComponentFactory _tagComponentFactory;

        // Don't forget that the injection is not available at OnAwake or OnStart. Don't use it for UI setup.
        [Inject]
        private void Constructor(TagComponentFactory tagComponentFactory)
        {
            _tagComponentFactory = tagComponentFactory;

            // Tabs built at Awake got no factory; rebuild them now that it is available.
            if (_groupTabsLayout != null && _groupTabsLayout.transform.childCount > 0)
            {
                ResetVisualization();
            }
        }

        /// <summary>
        /// Is called once - do not call this function arbitrarily. Use the event system.
        /// </summary>
        private void Awake()
        {
            // Reads the static library directly because Zenject injection has not happened yet at
            // Awake; Initialize must already have run.
            _tagLibrary = TagManager.CurrentLibrary;

            this.CheckForSerializeFieldNulls();

            InstantiateTagGroups();

            _addButton.onClick.AddListener(() => { CreateNewTagGroup();  });

            //plus button
            _addTagsButton.onClick.AddListener(() => { AddTagsToTagGroup(); });

            _editToggle.onValueChanged.AddListener((isOn) => { InvokeEditing(isOn); });

            // Subscriptions are tied to this component with AddTo, so they end when it is
            // destroyed; the button and toggle listeners above are not removed.
            _selectAllTagsToggle.OnValueChangedAsObservable().Subscribe(OnSelectDeselectAll).AddTo(this);

            _deleteTagsButton.OnClickAsObservable().Subscribe(_ => RemoveSelectedTags()).AddTo(this);
        }


        /// <summary>
        /// Is called when this scripts gameobject is enabled. Use this, not onAwake or onStart, when event system subscriptions are needed.
        /// </summary>
        private void OnEnable()
        {
            gameObject.UpdateColorsLocally();
            // This subscribes on every enable, so OnDisable must remove the handler or it would
            // fire twice after re-enabling.
            EventManager.Instance.GetEvent<OnChangeSettingsTagTab>().simpleEvent += OnTabChanged;

        }

        private void OnDisable()
        {
            EventManager.Instance.GetEvent<OnChangeSettingsTagTab>().simpleEvent -= OnTabChanged;
        }

        /// <summary>
        /// Creates the tag group tab.
        /// </summary>
        /// <returns>The tag group tab.</returns>
        private GameObject CreateTagGroupTab()
        {
            GameObject tagGroup = GameObject.Instantiate(_groupTabPrefab, _groupTabsLayout.transform);
            tagGroup.transform.localScale = Vector3.one;
            // The factory comes from injection, so tabs created before Constructor runs receive a
            // null factory.
            tagGroup.GetComponent<TagVisualizer>().SetTagComponentFactory(_tagComponentFactory);
            tagGroup.GetComponent<TagManualInformer>().GetTagManualController();
            tagGroup.UpdateColorsLocally();
            return tagGroup;
        }

        /// <summary>
        /// Sets the tag group.
        /// </summary>
        /// <param name="group">Group.</param>
        /// <param name="tagGroup">Tag group.</param>
        private void SetTagGroupValues(GameObject group, TagLibrary library, TagGroup tagGroup, Color color, bool isNew = false, string filter = "")
        {
            TagGroupComponent tabView = group.GetComponent<TagGroupComponent>();
            TagVisualizer tagVisualizer = group.GetComponent<TagVisualizer>();
            TagController tagController = group.GetComponent<TagController>();
            Toggle toggle = group.GetComponent<Toggle>();

            tabView.SetTagGroup(tagGroup);
            tabView.SetGroupColor(tagGroup.tagGroupColor);
    		// Every tab created here is editable, including General.
    		tabView.CanEdit = true;
            tagController.TagGroup = tagGroup;
            tagController.Filter = filter;
            tagController.InputField = _inputField;

            tagVisualizer.Filter = filter;
            tagVisualizer.TagContainer = _tagContainer;

            // Sharing the layout's ToggleGroup keeps only one tab selected at a time.
            toggle.group = _groupTabsLayout.GetComponent<ToggleGroup>();

            // A newly added group becomes the selected tab, opens for renaming, and the strip
            // scrolls to its right end where the new tab is placed.
            if (isNew == true)
            {
                toggle.isOn = true;
                group.GetComponent<TagGroupComponent>().MakeRenamable();

                //auto position to the right
                StartCoroutine(PositionScrollArea(HorizontalNormalizedScrollRectPosition));
            }
        }

        /// <summary>
        /// Invokes the Editing event for isOn/Normal.
        /// </summary>
        /// <param name="isOn">If set to <c>true</c> is on.</param>
        private void InvokeEditing(bool isOn)
        {
            //enable/disable add button
            _addButton.gameObject.SetActive(!isOn);

            //invoke event for entering/exiting editing mode
            EventManager.Instance.Invoke<OnEditTagGroupsEvent>();
        }

        /// <summary>
        /// Adds the tags to tag group. Called when "+" button is hit.
        /// </summary>
        private void AddTagsToTagGroup()
        {
            TagController[] tagControllers = _groupTabsLayout.GetComponentsInChildren<TagController>();
            foreach (TagController tagController in tagControllers)
            {
                tagController.AddTagsToTagGroup();
            }

            EventManager.Instance.Invoke<OnAddTagsToTagGroupEvent>();
        }

        /// <summary>
        /// Positions the scroll area.
        /// </summary>
        /// <returns>The scroll area.</returns>
        /// <param name="pos">Position.</param>
        private IEnumerator PositionScrollArea(float pos)
        {
            // Waiting for the end of frame lets the layout include the new tab before the scroll
            // position is set; setting it sooner would use the old content width.
            yield return new WaitForEndOfFrame();
            if(_scrollRect != null) _scrollRect.horizontalNormalizedPosition = pos;
        }

        /// <summary>
        /// Builds one tab per group in library order; the filter text is passed to each tab's
        /// controller and visualizer.
        /// </summary>
        private void InstantiateTagGroups(string input = "")
        {
            _tagLibrary = TagManager.CurrentLibrary;

            string mess = string.Empty;

            List<TagGroup> tagGroups = _tagLibrary.GetTagGroups();

            for (int i = 0; i < tagGroups.Count; ++i)
            {
                TagGroup tagGroup = tagGroups[i];
                
                mess += tagGroup.name;
                
                // Groups named exactly TargetPractice are kept in the library but never shown as
                // tabs.
                if(tagGroup.GetName() == TargetPracticeTabName)
                {
                    continue;
                }

                GameObject tagGroupTab = CreateTagGroupTab();

                Color c = tagGroup.tagGroupColor;
                Color32 c32 = (Color32)c;

                SetTagGroupValues(tagGroupTab, _tagLibrary, tagGroup, c32, false, input);

                // General is selected by default and shown under its localized label; the
                // comparison is exact and case-sensitive.
                if (tagGroup.GetName() == GeneralTabName)
                {
                    tagGroupTab.GetComponent<Toggle>().isOn = true;
                    tagGroupTab.GetComponent<TagGroupComponent>().SetLocalization(LanguageProcessor.GetString(GeneralTabName));
                }

                //keep the sub component input field(s) from being active when the tag controller sets KeyboardOpacity
                tagGroupTab.GetComponentInChildren<TMP_InputField>().enabled = false;
            }

            Logger.Log("ALL TAG GROUPS INSTANTIATING: " + mess);
        }

        private void CreateNewTagGroup()
        {
            Color c = TagGroupColorRotator.Instance.NewTagGroupColor();

            // The group is created and saved before its tab exists, so a failure while building
            // the tab still leaves the group saved.
            TagGroup tagGroup = TagManager.CreateTagGroup(_tagLibrary.GetStringKey(), c);    
            GameObject tagGroupTab = CreateTagGroupTab();

            SetTagGroupValues(tagGroupTab, _tagLibrary, tagGroup, c, true);
        }

        /// <summary>
        /// Applies the filter to all tag group tabs' "tags" - does this by invoking each tag group's filterTags method
        /// </summary>
        /// <param name="filter">Filter.</param>
        private void ApplyFilter(string filter)
        {
            TagController[] taggers = _groupTabsLayout.GetComponentsInChildren<TagController>();
            foreach (var tc in taggers)
            {
                tc.FilterTags(filter);
            }
        }

        private void OnSelectDeselectAll(bool isOn)
        {
            EventManager.Instance.InvokeBool<OnToggleAllSettingsTags>(isOn);
        }

        private void RemoveSelectedTags()
        {
            EventManager.Instance.Invoke<OnClickRemoveSettingsTags>();
            // Clearing the toggle after deletion means that, if its change handler runs, a
            // deselect-all event is broadcast.
            _selectAllTagsToggle.isOn = false;
        }

        private void OnTabChanged()
        {
            _selectAllTagsToggle.isOn = false;
        }

        /// <summary>
        /// Resets all instantiated visualizations and re-instantiates using input. Updates information.
        /// </summary>
        /// <param name="input">Input.</param>
        public void ResetVisualization(string input = "")
        {
            //tab(s)
            for (int i = _groupTabsLayout.transform.childCount - 1; i >= 0; --i)
            {
                GameObject.Destroy(_groupTabsLayout.transform.GetChild(i).gameObject);
            }

            //tags
            for (int i = _tagContainer.transform.childCount - 1; i >= 0; --i)
            {
                GameObject.Destroy(_tagContainer.transform.GetChild(i).gameObject);
            }

            // Passing input makes the rebuilt tabs start with the same filter.
            InstantiateTagGroups(input);
        }

        public void UpdateVisualizationWithInput(string input)
        {
            ApplyFilter(input);
        }

        public GameObject GetTagsGroupPrefab()
        {
            return _groupTabPrefab;
        }

        public List<TagGroup> GetTagsGroup()
        {
            return _tagLibrary.GetTagGroups();
        }
    }
}
