using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using Zenlanix.EventSystem;

namespace Zenlanix.Tags
{
    /// <summary>
    /// Component for a tag group that represents a single tab.  Controls the add, remove, rename functionality.
    /// </summary>
    public class TagGroupComponent : MonoBehaviour
    {
        [SerializeField] protected GameObject _deleteButton;
        [SerializeField] private DoubleClickHandler _doubleClickHandler;
        private GameObject _confirmation;

        [SerializeField] private Image _groupColor;
        [SerializeField] private RectTransform _tabBackground;
        /// <summary>
        /// The tag group that this Game object is based on.
        /// </summary>
        protected TagGroup _tagGroup;
        public TagGroup TagGroup { get => _tagGroup; private set => _tagGroup = value; }
        [SerializeField] private TagVisualizer _tagVisualizer;
        [SerializeField] protected TMP_InputField _groupNameInput;
        [SerializeField] protected TMP_Text _groupNameText;
        [SerializeField] private Toggle _toggle;
        private bool _isEditing;
        private bool _isDeleting;
        private bool _canEdit;

        private readonly Color GeneralColor = new Color(0.011764706f, 0.09803922f, 0.15294118f, 1);
        private const float YPosSelected = -10;
        private const float YPosUnSelected = 0;

        private const string GeneralGroupName = "General";

        public bool IsEditing { get => _isEditing; private set => _isEditing = value; }
        public bool CanEdit { private get => _canEdit; set => _canEdit = value; }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(new Object[] { _groupColor, _tabBackground });
            if (_groupNameInput != null)
            {
                _groupNameInput.onEndEdit.AddListener(a =>
                {
                    RenameTagGroup(_groupNameInput);
                });
            }
        }

        private void OnDestroy()
        {
            _toggle.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// Destorys this tab and removes the taggroup it is bound to.
        /// </summary>
        /// <param name="tagGroup"></param>
        protected void RemoveTagGroup(TagGroup tagGroup)
        {
            // Deletion only goes ahead once Remove has set _isDeleting, so a call without a
            // user-started delete does nothing.
            if (tagGroup != null && _isDeleting)
            {
                // Destroy is deferred to the end of the frame, so the cleanup below still runs on
                // this component before the tab disappears.
                Destroy(gameObject);
                if (_tagVisualizer != null)
                {
                    _tagVisualizer.ClearTags();
                }
                if (_confirmation != null)
                {
                    DestroyConfirmationPanel();
                }
                TagManager.RemoveTagGroup(tagGroup);
            }
        }

        /// <summary>
        /// Renames this tab and its binding tag group
        /// </summary>
        /// <param name="input">Where the text is coming from</param>
        protected void RenameTagGroup(TMP_InputField input)
        {
            if (_tagGroup != null)
            {
                // The typed text is replaced by a name TagManager makes unique, and written back
                // so the field shows the stored name.
                var groupName = TagManager.GetUniqueGroupName(input.text);
                input.text = groupName;
                _tagGroup.SetGroupName(groupName);
            }
        }

        /// <summary>
        /// Sets this tab to its tag group
        /// </summary>
        /// <param name="group"></param>
        public virtual void SetTagGroup(TagGroup group)
        {
            _tagGroup = group;
            var color = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.headerText);
            if(_groupNameInput!=null)
            {
                _groupNameInput.text = group.GetName();
                _groupNameInput.textComponent.color = color;
            }
            if (_groupNameText != null)
            {
                _groupNameText.text = group.GetName();
                _groupNameText.color = color;
            }
            _deleteButton.GetComponent<Image>().color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.closeButtonIcon);
        }

        /// <summary>
        /// Sets the tag group color.
        /// </summary>
        /// <param name="color">The color to set the group to</param>
        public void SetGroupColor(Color color)
        {
            // White is taken as "no colour set" and is drawn in the general dark colour instead.
            if (color == Color.white)
            {
                color = GeneralColor;
            }
            _groupColor.color = color;
        }

        /// <summary>
        /// Called whenever a user attempts to edit/rename/remove a tag group.  This will edit/rename/remove
        /// all the tab groups and notify any other tag group that this tag group was changed.
        /// </summary>
        public void OnEditTagGroups()
        {
            if (_canEdit)
            {
                // Each call toggles edit mode, so calls must stay paired with the edit toggle or
                // the tab falls out of step with it.
                _isEditing = !_isEditing;
                if (_deleteButton != null)
                {
                    // This flips the current state rather than setting it from _isEditing, so the
                    // button only tracks editing if the two start in step.
                    _deleteButton.SetActive(!_deleteButton.activeSelf);
                }
                if (_doubleClickHandler != null)
                {
                    _doubleClickHandler.Editing = _isEditing;
                }

                TagController controller = GetComponentInParent<TagController>();
                if (controller)
                {
                    var controllerGroup = controller.TagGroup;
                    // The General group keeps its name and cannot be deleted, so this undoes what
                    // the lines above enabled.
                    if (controllerGroup != null && string.Equals(controllerGroup.GetName(), GeneralGroupName)) //Don't rename or delete general group tags
                    {
                        if (_deleteButton.activeInHierarchy)
                        {
                            _deleteButton.SetActive(false);
                        }
                        if (_groupNameInput != null)
                        {
                            _groupNameInput.enabled = false;
                        }
                        if (_doubleClickHandler != null)
                        {
                            _doubleClickHandler.Editing = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the user wants to make this tag group's name editable.
        /// </summary>
        public void MakeRenamable()
        {
            _groupNameInput.enabled = true;
            _groupNameInput.interactable = true;
            _groupNameInput.Select();
        }

        public void MakeEditable(GameObject tagTabObject)
        {
            if (_deleteButton != null)
            {
                _deleteButton.SetActive(true);
            }

            if (_groupNameInput != null)
            {
                _groupNameInput.enabled = true;
            }

            // This assumes a TagController with a bound TagGroup in the parents, unlike
            // OnEditTagGroups, which checks for one.
            if (string.Equals(GetComponentInParent<TagController>().TagGroup.GetName(), GeneralGroupName)) //Don't rename or delete general group tags
            {
                if (_deleteButton != null)
                {
                    _deleteButton.SetActive(false);
                }
                if (_groupNameInput != null)
                {
                    _groupNameInput.enabled = false;
                }
                if (_doubleClickHandler != null)
                {
                    _doubleClickHandler.Editing = false;
                }
            }
        }

        /// <summary>
        /// Removes this tag group and tab.  If there are tags in the group, opens a confirmation panel.
        /// </summary>
        public void Remove()
        {
            _isDeleting = true;
            // A group with tags goes through a confirmation event first, and RemoveNonEmpty
            // finishes the delete once the user confirms.
            int numOfTags = _tagGroup.GetTags().Count;
            if (numOfTags > 0)
            {
                EventSystem.EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>().InvokeRemovalConfirmation(_tagGroup);
            }
            else
            {
                RemoveTagGroup(_tagGroup);
            }
        }

        /// <summary>
        /// Directly removes this tag group
        /// </summary>
        public void RemoveNonEmpty()
        {
            RemoveTagGroup(_tagGroup);
        }

        /// <summary>
        /// Renames this tag group and removes its editable properties.
        /// </summary>
        public void Rename()
        {
            if (_groupNameInput != null)
            {
                RenameTagGroup(_groupNameInput);
                _groupNameInput.enabled = false;
            }
        }

        /// <summary>
        /// Destroys this confirmation panel.
        /// </summary>
        public void DestroyConfirmationPanel()
        {
            Destroy(_confirmation);
        }

        public virtual void SetTabSelected(bool isOn)
        {
            // The selected tab's background bottom offset is lowered by 10 units (-10 against 0),
            // so it stands out from the others.
            float yPos = 0;
            if (isOn)
            {
                yPos = YPosSelected;
            }
            else
            {
                yPos = YPosUnSelected;
            }
            // Only the bottom offset changes, and the horizontal offset is kept as it was.
            _tabBackground.offsetMin = new Vector2(_tabBackground.offsetMin.x, yPos);
        }

        /// <summary>
        /// Used for localization centrally where the unique "General" name is localized.
        /// "General" is still used to enable various functionalities.  This is name exists outside of
        /// the UI.  The UI localization is handled here.
        /// </summary>
        /// <param name="translation"></param>
        public void SetLocalization(string translation)
        {
            _groupNameInput.text = translation;
        }
    }
}
