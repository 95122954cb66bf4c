/*
 * Runs the exit-application confirmation dialog. Cancel destroys the ExitApplicationPage. Confirm
 * reads and resets that page's IsClosedFromGame flag. An active online-account player in a
 * loading-type workflow state gets the send-session page instead of quitting. Every other case
 * goes through AppQuit, which logs and raises OnQuitGameEvent.
 */
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using SelmeDex;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ExitDialogPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _canelButton;
        [SerializeField] private Button _confirmButton;

        private IUiManager _uiManager;

        private DataSystemFacade _dataSystemFacade;

        [Inject]
        private void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_canelButton, _confirmButton);

            _canelButton.onClick.AddListener(OnCancelButtonHandler);
            _confirmButton.onClick.AddListener(OnQuitGameButtonHandler);
        }

        private void OnDestroy()
        {
            // RemoveAllListeners drops every runtime listener on both buttons, not only the two
            // added in Awake.
            _canelButton.onClick.RemoveAllListeners();
            _confirmButton.onClick.RemoveAllListeners();
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void OnQuitGameButtonHandler()
        {
            QuitGame();
        }

        private void OnCancelButtonHandler()
        {
            ClearState();
        }
        
        private void ClearState()
        {
            _uiManager.DestroyPage<ExitApplicationPage>();
        }

        private void QuitGame()
        {
            // The flag is read from the live ExitApplicationPage and reset before branching. A
            // later confirm therefore quits directly unless something sets the flag again.
            if (_uiManager.GetElement<ExitApplicationPage>().IsClosedFromGame)
            {
                // With no active player the flag still gets reset and the app quits.
                var player = _dataSystemFacade.GetActivePlayer();
                _uiManager.GetElement<ExitApplicationPage>().IsClosedFromGame = false;

                if (player != null)
                {
                    var isLoadingType = ServiceLocator.Instance.AppWorkflowManager.
                    CheckStateLoadingType();

                    if (player.IsOnlineAccount && isLoadingType)
                    {
                        // Passes BoolStateUiData with Data = true, whereas the end-session dialog
                        // activates the same page with no data. The exit page is then destroyed
                        // and AppQuit is skipped.
                        _uiManager.CreatePage<SendSessionToFSXLive>().SetActive(true, new BoolStateUiData { Data = true});
                        _uiManager.DestroyPage<ExitApplicationPage>();
                        return;
                    }

                    AppQuit();
                }
                else 
                {
                    AppQuit();
                }
            }
            else
            {
                AppQuit();
            }
        }

        private void AppQuit()
        {
            ClearState();

            // Time.realtimeSinceStartup gives unscaled seconds since startup, so the log shows how
            // long the app ran.
            Zenlanix.Tools.Logger.Log("APPLICATION IS QUITTING @" + Time.realtimeSinceStartup + " (run time)");
            // This class does not end the process itself; that is left to listeners of
            // OnQuitGameEvent.
            EventManager.Instance.Invoke<OnQuitGameEvent>();

            _uiManager.DestroyPage<ExitApplicationPage>();
        }
    }
}
