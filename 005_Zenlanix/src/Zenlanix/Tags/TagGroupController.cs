using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tags
{
    public class TagGroupController : MonoBehaviour
    {
        /// <summary>
        /// Triggered when a tag group is selected and passes the tag group when done so.
        /// </summary>
        /// <param name="group"></param>
        public delegate void TagGroupSelected(TagGroup group);
        /// <summary>
        /// Raised only when a tab's toggle turns on, never when it turns off.
        /// </summary>
        public event TagGroupSelected OnTagGroupSelected;

        [SerializeField] private Button _addButton;
        [SerializeField] private GameObject _groupTab;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Toggle _allToggle;
        [SerializeField] private Toggle _editToggle;
        [SerializeField] private ToggleGroup _toggleGroup;

        private Dictionary<TagGroup, GameObject> _groupTabsDict = new Dictionary<TagGroup, GameObject>();

        private readonly Color GeneralColor = new Color(0.011764706f, 0.09803922f, 0.15294118f, 1);

        private const string GeneralGroupName = "General";
        private const string TargetPracticeGroupName = "TargetPractice";

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(new Object[] { _addButton, _groupTab, _scrollRect,
                            _allToggle, _editToggle });
            _addButton.onClick.AddListener(() => CreateGroup());
            _editToggle.onValueChanged.AddListener((isOn) => InvokeEditing(isOn));

            OnRenameGroupEvent renameEvent = EventManager.Instance.GetEvent<OnRenameGroupEvent>();
            renameEvent.simpleEvent += UpdateTabsDisplay;

            OnRemoveTagGroupEvent removeEvent = EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>();
            removeEvent.objectEvent += RemoveTagGroup;
            // Tabs are built in Awake, so TagManager.CurrentLibrary has to be loaded before this
            // object wakes.
            CreateGroupTabs();
        }

        private void OnEnable()
        {
            UpdateTabsDisplay();
        }

        private void OnDestroy()
        {
            // These lambdas are new instances, so RemoveListener does not detach the ones added in
            // Awake.
            _addButton.onClick.RemoveListener(() => CreateGroup());
            _editToggle.onValueChanged.RemoveListener((isOn) => InvokeEditing(isOn));

            OnRenameGroupEvent renameEvent = EventManager.Instance.GetEvent<OnRenameGroupEvent>();
            renameEvent.simpleEvent -= UpdateTabsDisplay;

            OnRemoveTagGroupEvent removeEvent = EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>();
            removeEvent.objectEvent -= RemoveTagGroup;
        }

        /// <summary>
        /// Instantiates a game object tab based off the group tab prefab
        /// </summary>
        /// <returns></returns>
        private void CreateGroup()
        {
            //Creates and serializes a new tag group in the tag library
            Color color = TagGroupColorRotator.Instance.NewTagGroupColor();
            TagGroup group = TagManager.CreateTagGroup(TagManager.CurrentLibrary.GetStringKey(), color);
            GameObject tab = CreateTab(group);

            // Turning the new tab on selects it through the toggle group and raises
            // OnTagGroupSelected.
            tab.GetComponent<Toggle>().isOn = true;
            var groupComponent = tab.GetComponent<TagGroupComponent>();
            groupComponent.MakeRenamable();
            // A fresh tab starts renamable but stays out of the edit-mode toggling.
            groupComponent.CanEdit = false;

            // The value 1 scrolls fully right, where the new tab was added; it waits a frame so
            // layout has sized the content.
            StartCoroutine(PositionScrollArea(1));
        }

        /// <summary>
        /// Creates tabs for all created groups
        /// </summary>
        private void CreateGroupTabs()
        {
            List<TagGroup> tagGroups = TagManager.CurrentLibrary.GetTagGroups();

            for (int i = 0; i < tagGroups.Count; i++)
            {
                TagGroup group = tagGroups[i];
                // TargetPractice and General get no tab of their own here.
                if (group.GetName() != TargetPracticeGroupName && group.GetName() != GeneralGroupName)
                {
                    CreateTab(group);
                }
            }
        }

        /// <summary>
        /// Sets currently selected group.
        /// </summary>
        /// <param name="isOn"> Whether or not the tab is currently selected </param>
        /// <returns></returns>
        private void SetSelectedGroup(TagGroup group, bool isOn)
        {
            if (isOn)
            {
                OnTagGroupSelected?.Invoke(group);
            }
        }

        /// <summary>
        /// Creates a Game object tab based off the group tab prefab
        /// </summary>
        /// <returns></returns>
        private GameObject CreateTab(TagGroup group)
        {
            var tab = Instantiate(_groupTab, transform);
            tab.name = group.GetName() ?? "";
            Toggle toggle = tab.GetComponent<Toggle>();
            toggle.group = _toggleGroup;

            var tabColor = group.tagGroupColor;
            if (group.GetName() == GeneralGroupName)
            {
                tabColor = GeneralColor;
            }

            var groupComponent = tab.GetComponent<TagGroupComponent>();
            groupComponent.SetTagGroup(group);
            groupComponent.SetGroupColor(tabColor);

            //Binds the tabs controller class with its tag group name.
            tab.GetComponent<TagController>().TagGroup = group;
            // Captures group and tab, so each toggle reports its own group.
            toggle.onValueChanged.AddListener((a) => SetSelectedGroup(group, tab.GetComponent<Toggle>().isOn));

            // Add throws if the group already has a tab, so each group must be passed here only
            // once.
            _groupTabsDict.Add(group, tab);
            return tab;
        }

        /// <summary>
        /// Removes a tag group from the tabs dictionary.
        /// </summary>
        /// <param name="group">The TagGroup object to remove.</param>
        private void RemoveTagGroup(object group)
        {
            // Only the tab object is destroyed; the dictionary entry stays, so UpdateTabsDisplay
            // still sees this group as having a tab.
            _groupTabsDict.TryGetValue((group as TagGroup), out GameObject tab);
            if (tab != null)
            {
                Destroy(tab);
            }
        }

        /// <summary>
        /// Renames a Game object
        /// </summary>
        /// <param name="name">The name of the tag group to be renamed</param>
        private void RenameGroup(string name, GameObject tab)
        {
            tab.name = name;
            // This writes to the first TMP_Text found under the tab, which is expected to be the
            // name label.
            tab.GetComponentInChildren<TMP_Text>().text = name;
        }

        private void InvokeEditing(bool isOn)
        {
            _addButton.gameObject.SetActive(!isOn);
            // The edit toggle's value itself is not passed, so listeners toggle their own state on
            // each event.
            EventManager.Instance.Invoke<OnEditTagGroupsEvent>();
        }
        /// <summary>
        /// Repositions the viewpoint of the scroll area
        /// </summary>
        /// <param name="pos"> 0 is left most position. 1 is right most </param>
        /// <returns></returns>
        private IEnumerator PositionScrollArea(float pos)
        {
            yield return new WaitForEndOfFrame();
            _scrollRect.horizontalNormalizedPosition = pos;
        }

        /// <summary>
        /// Goes through the tag group library and updates the group game objects.
        /// </summary>
        private void UpdateTabsDisplay()
        {
            foreach (var group in TagManager.CurrentLibrary.GetTagGroups())
            {
                // A group with no tab yet gets one here, so groups added elsewhere show up when
                // the tabs refresh.
                if (!_groupTabsDict.Keys.Any(x => x == group))
                {
                    if (group.GetName() != TargetPracticeGroupName && group.GetName() != GeneralGroupName)
                    {
                        CreateTab(group);
                    }
                }
                else
                {
                    GameObject tab = _groupTabsDict[group];
                    string objName = tab.name;
                    string groupName = group.GetName();
                    // Tabs are named after their group, so a mismatch means the group was renamed.
                    if (groupName != objName)
                    {
                        RenameGroup(groupName, tab);
                    }
                }
            }
        }
    }
}
