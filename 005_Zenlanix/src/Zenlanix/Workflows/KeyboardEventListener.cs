/*
 * Fires a serialized UnityEvent, and optionally a button's click, when one configured key is
 * pressed, unless something on screen should swallow the key. Update runs its guards in a fixed
 * order, and each boolean field switches on one guard. A guard returns early while a given page is
 * active, or while a static numpad, creating or editing flag is set. After those come the objects
 * in defBlockers and then the overridable CheckBlock. Other code can attach or detach handlers
 * through AddEvent and RemoveEvent.
 */
using System.Collections.Generic;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Workflows
{
    public class KeyboardEventListener : MonoBehaviour
    {
        [SerializeField] private UnityEvent keyEvent;
        [SerializeField] private Button button;
        [SerializeField] private KeyCode keyCode;
        /// <summary>
        /// Any of these objects being active in the hierarchy blocks the key; an empty list blocks
        /// nothing.
        /// </summary>
        [SerializeField] private List<GameObject> defBlockers;
        [SerializeField] private bool settingsCheck = true;
        [SerializeField] private bool newShotGroupPageCheck = true;
        [SerializeField] private bool playerConfigureCheck = true;
        [SerializeField] private bool averageParameterPageCheck = true;
        [SerializeField] private bool dataTilesOptionsPageCheck = true;
        [SerializeField] private bool sessionRecoveryPageCheck = true;
        [SerializeField] private bool searchPageCheck = true;
        [SerializeField] private bool loginCreatePlayer = true;
        [SerializeField] private bool createFSXPlayerPage = true;
        [SerializeField] private bool secondScreenSettingsPage = true;
        [SerializeField] private bool licensingPageCheck = true;
        [SerializeField] private bool _pfeLicenseCheck = true;
        [SerializeField] private bool exitCanvas = true;
        [SerializeField] private bool sessionBrowserCheck = true;
        [SerializeField] private bool endSessionDialogue = true;
        [SerializeField] private bool isNumpadOn = true;

        /// <summary>
        /// Protected so a subclass can query open pages from its own CheckBlock.
        /// </summary>
        protected IUiManager _uiManager;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Update()
        {
            if (gameObject.activeInHierarchy == false) return;

            // GetKeyDown is true only in the frame the key goes down, so holding the key fires the
            // event once.
            if (!Input.GetKeyDown(keyCode))
                return;

            if (settingsCheck && _uiManager.CheckActive<MainSettingsPage>())
                return;
            if (isNumpadOn && NumPadPageComponent.IsPanelOn)
                return;
            if (newShotGroupPageCheck && _uiManager.CheckActive<NewShotGroupPage>())
                return;
            if (loginCreatePlayer && _uiManager.CheckActive<LoginCreatePlayerPage>())
                return;
            if (secondScreenSettingsPage && _uiManager.CheckActive<SecondScreenOptionsPage>())
                return;
            if (createFSXPlayerPage && _uiManager.CheckActive<CreateFsxLivePlayerPage>())
                return;
            if (exitCanvas && _uiManager.CheckActive<ExitApplicationPage>())
                return;
            if (sessionRecoveryPageCheck && _uiManager.CheckActive<SessionRecoveryPage>())
                return;
            // With playerConfigureCheck on, the key is also blocked while the login/create player
            // pages are active, even if loginCreatePlayer or createFSXPlayerPage are off.
            if (playerConfigureCheck &&
                (PlayerConfigurationComponent.IsCreating || _uiManager.CheckActive<LoginCreatePlayerPage>() ||
                 _uiManager.CheckActive<CreateFsxLivePlayerPage>()))
                return;
            if (searchPageCheck && _uiManager.CheckActive<SearchDialogPage>())
                return;
            if (dataTilesOptionsPageCheck && _uiManager.CheckActive<DataTileOptionsPage>())
                return;
            if (endSessionDialogue && _uiManager.CheckActive<SendSessionToFSXLive>())
                return;
            if (averageParameterPageCheck && _uiManager.CheckActive<AvgParameterSelectionPage>())
                return;
            // PlayerButtonComponent sets IsEditing when its edit button opens the configuration
            // page.
            if (playerConfigureCheck && PlayerConfigurationComponent.IsEditing)
                return;
            if (licensingPageCheck && _uiManager.CheckActive<LicensingPage>())
                return;
            if (_pfeLicenseCheck && _uiManager.CheckActive<PFELicensePopup>())
                return;
            if (sessionBrowserCheck && _uiManager.CheckActive<SessionBrowserPage>())
                return;
            // Every listed object is checked; the first active one ends the frame without firing.
            foreach (GameObject blocker in defBlockers)
            {
                if (blocker.activeInHierarchy)
                    return;
            }
            if (CheckBlock())
                return;

            // The button is optional; when set, its onClick listeners run before keyEvent's.
            button?.onClick.Invoke();
            keyEvent.Invoke();
        }

        /// <summary>
        /// Checked last, after every built-in guard; returning true swallows the key. The base
        /// version never blocks.
        /// </summary>
        public virtual bool CheckBlock()
        {
            return false;
        }

        public void AddEvent(UnityAction action) => keyEvent.AddListener(action);

        public void RemoveEvent(UnityAction action) => keyEvent.RemoveListener(action);
    }
}
