/*
 * Shows a confirmation panel before a non-empty tag group is cleared. Awake listens for the
 * nonEmptyRemovalEvent of OnRemoveTagGroupEvent, which fills the header with the group's name and
 * opens the panel; OnDestroy removes that listener. Confirm raises OnRemoveTagGroupEvent, to which
 * TagGroupTabPageComponent binds RemoveNonEmpty, and cancel raises
 * OnDestroyConfirmationPanelEvent; both then close the panel.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.UiManagment.Pages;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class TagGroupDeletePageComponent : MonoBehaviour, IPageComponent
    {
        #region private serialized fields
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private GameObject _confirmationPanel;
        [SerializeField] private TMP_Text _header;
        #endregion

        #region private life cycle methods
        private void Awake()
        {
            this.CheckForSerializeFieldNulls();

            var removeTagsFromGroup = (EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>());
            removeTagsFromGroup.nonEmptyRemovalEvent += InstantiateConfirmation;

            // AddTo(this) ends both button subscriptions when this object is destroyed, so only
            // the event manager handler needs explicit removal in OnDestroy.
            _confirmButton.OnClickAsObservable().Subscribe(_ => OnDeleteHandler()).AddTo(this);
            _cancelButton.OnClickAsObservable().Subscribe(_ => OnCancelHandler()).AddTo(this);
        }

        private void OnDisable()
        {
            // Closing the panel on disable keeps a half-finished confirmation from reappearing
            // when the page is shown again.
            _confirmationPanel.SetActive(false);
        }

        private void OnDestroy()
        {
            var removeTagsFromGroup = (EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>());
            removeTagsFromGroup.nonEmptyRemovalEvent -= InstantiateConfirmation;
        }

        #endregion

        #region private methods

        private void InstantiateConfirmation(object group)
        {
            var grp = group as TagGroup;

            // Only the template is uppercased, before the lookup; the group name goes into the
            // token list as returned by GetName.
            _header.text = LanguageProcessor.GetStringWithTokens("Delete all tags from group {0}?".ToUpper(), new List<string> { grp.GetName() });
            _confirmationPanel.SetActive(true);
        }
        #endregion

        #region public event handlers
        public void OnCancelHandler()
        {
            EventManager.Instance.Invoke<OnDestroyConfirmationPanelEvent>();
            _confirmationPanel.SetActive(false);
        }

        public void OnDeleteHandler()
        {
            EventManager.Instance.Invoke<OnRemoveTagGroupEvent>();
            _confirmationPanel.SetActive(false);
        }
        #endregion
        public GameObject GetPage() => gameObject;
    }
}
