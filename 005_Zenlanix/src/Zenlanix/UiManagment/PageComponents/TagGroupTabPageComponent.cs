/*
 * Connects tag-group events to the tab's TagController and TagGroupComponent. Awake null-checks
 * both serialized references and then binds four event handlers: adding tags, editing groups,
 * removing a non-empty group and closing the confirmation panel; OnDestroy unbinds the same four,
 * so each pair must change together. OnEnable refreshes the colors locally, and the rename handler
 * only raises OnRenameGroupEvent.
 */
using Assets.Scripts.Utils;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class TagGroupTabPageComponent : MonoBehaviour, IPageComponent
    {
        #region private serialized fields
        [SerializeField] TagController _tagController;
        [SerializeField] TagGroupComponent _tagGroupComponent;
        #endregion

        #region private life cycle methods
        private void Awake()
        {
            // The null checks run before any handler is bound to these two fields.
            ExtensionMethods.HandleNullChecks(_tagController, _tagGroupComponent);

            var addTagsToGroup = (EventManager.Instance.GetEvent<OnAddTagsToTagGroupEvent>());
            addTagsToGroup.simpleEvent += _tagController.AddTagsToTagGroup;

            var editTagsFromGroup = (EventManager.Instance.GetEvent<OnEditTagGroupsEvent>());
            editTagsFromGroup.simpleEvent += _tagGroupComponent.OnEditTagGroups;

            var removeTagsFromGroup = (EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>());
            // The confirm button of TagGroupDeletePageComponent raises this event, so confirming a
            // deletion reaches RemoveNonEmpty here.
            removeTagsFromGroup.simpleEvent += _tagGroupComponent.RemoveNonEmpty;

            var destroyConfirmationPanel = (EventManager.Instance.GetEvent<OnDestroyConfirmationPanelEvent>());
            // Cancelling in TagGroupDeletePageComponent raises this event.
            destroyConfirmationPanel.simpleEvent += _tagGroupComponent.DestroyConfirmationPanel;
        }

        private void OnEnable()
        {
            gameObject.UpdateColorsLocally();
        }

        /// <summary>
        /// Each handler added in Awake is removed here; a bound delegate would otherwise keep
        /// referring to the destroyed components.
        /// </summary>
        private void OnDestroy()
        {
            var addTagsToGroup = (EventManager.Instance.GetEvent<OnAddTagsToTagGroupEvent>());
            addTagsToGroup.simpleEvent -= _tagController.AddTagsToTagGroup;

            var editTagsFromGroup = (EventManager.Instance.GetEvent<OnEditTagGroupsEvent>());
            editTagsFromGroup.simpleEvent -= _tagGroupComponent.OnEditTagGroups;

            var removeTagsFromGroup = (EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>());
            removeTagsFromGroup.simpleEvent -= _tagGroupComponent.RemoveNonEmpty;

            var destroyConfirmationPanel = (EventManager.Instance.GetEvent<OnDestroyConfirmationPanelEvent>());
            destroyConfirmationPanel.simpleEvent -= _tagGroupComponent.DestroyConfirmationPanel;
        }
        #endregion

        #region public events handlers
        public void OnRenameGroupHandler()
        {
            EventManager.Instance.Invoke<OnRenameGroupEvent>();
        }
        #endregion
        public GameObject GetPage() => gameObject;
    }
}
