/*
 * Runs the confirmation dialog for ending the active session. Awake wires both buttons and tells
 * the UI manager that the dialog view is shown, and OnDestroy undoes both. On confirm it clears
 * empty sessions and selections and stops target mode, then either opens the send-session page or
 * calls EndSession directly. EndSession saves the layout, closes the dialog, reports and side
 * canvases, clears the active session, returns the workflow to the menu state, unloads the driving
 * range scene and shows the main menu. The main menu controller arrives through a coordinator
 * callback rather than the injected constructor, so EndSession depends on that callback having
 * run.
 */
using DataSystem;
using Zenlanix;
using Zenlanix.Extensions;
using Zenlanix.Saving.Components;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.EventSystem;
using Zenlanix.Components.Popups;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class EndSessionDialogPageComponent : MonoBehaviour, IPageComponent
    {
        /// <summary>
        /// Can be left unassigned in the inspector; EndSession then fetches it from the
        /// DefaultLayoutPage page object and keeps it for later calls.
        /// </summary>
        public LayoutDataModelComponent layoutContainerComponent;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _canelButton;

        /// <summary>
        /// PlayerPrefs key written with LastQuitValue as a string (not an int) at the end of
        /// EndSession.
        /// </summary>
        private const string LastQuitKey = @"LastQuit";

        private const string LastQuitValue = @"true";
        
        private IUiManager _uiManager;
        private ISceneActionHandler _sceneHandler;
        private IMainMenuController _controller;

        /// <summary>
        /// The additive driving range scene that UnloadDrivingRange unloads; nothing in this class
        /// changes it.
        /// </summary>
        private string _sceneId = SceneId.ADDITIVEDRIVINGRANGE_SCENE;

        private DataSystemFacade _dataSystemFacade;

        [Inject]
        private void Constructor(IUiManager uiManager, ISceneActionHandler sceneHandler, InjectionCoordinator injectionCoordinator, DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _sceneHandler = sceneHandler;

            _dataSystemFacade = dataSystemFacade;

            // The controller is not a constructor parameter; the coordinator hands it to
            // Injection, and only then is _controller set for EndSession's ShowMainMenu call.
            injectionCoordinator.Inject<IMainMenuController>(Injection);
        }

        private void Injection(IMainMenuController controller)
        {
            _controller = controller;
        }
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_confirmButton, _canelButton);
            _confirmButton.onClick.AddListener(HandleConfirmClick);
            _canelButton.onClick.AddListener(HandleCancelClick);

            // nameof yields the string "ConfirmEndSessionDialog", the same name OnDestroy passes
            // to the matching hide call.
            _uiManager.OnShowComponentView(nameof(Global.PrefabConstants.ConfirmEndSessionDialog));
        }

        private void OnDestroy()
        {
            _confirmButton.onClick.RemoveListener(HandleConfirmClick);
            _canelButton.onClick.RemoveListener(HandleCancelClick);

            _uiManager.OnHideComponentView(nameof(Global.PrefabConstants.ConfirmEndSessionDialog));
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void HandleCancelClick()
        {
            _uiManager.DestroyPage<EndSessionDialog>();
        }

        private void HandleConfirmClick()
        {
            // Runs while the session is still active, because EndSession later sets the active
            // session to null.
            _dataSystemFacade.RemoveEmptySessions(_dataSystemFacade.GetActiveSession());

            ServiceLocator.Instance.SessionCoordinatorLoadingController.ResetSessionSelections();

            var currentGroup = _dataSystemFacade.GetActiveShotGroup(); 
            // Because && binds tighter than ||, the stop event fires when the active group is in
            // target mode, or whenever a TargetModeManager exists, whatever the group is.
            if(currentGroup != null && currentGroup.IsTargetMode || 
                ServiceLocator.Instance.TargetModeManager != null) 
                EventManager.Instance.InvokeBool<OnTargetModeStop>(true);

            // A live account in a loading-type workflow state goes to the send-session page,
            // except in SignatureFitState, which ends at once. All other cases end directly.
            if (_dataSystemFacade.IsActivePlayerALiveAccount() && ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType())
            {
                if (ServiceLocator.Instance.AppWorkflowManager.
                    CheckState<SignatureFitState>())
                {
                    EndSession();
                    return;
                }

                // On this path the dialog stays open and EndSession is not called here.
                _uiManager.CreatePage<SendSessionToFSXLive>().SetActive(true);
            }
            else
            {
                EndSession();
            }
        }

        
        private void EndSession()
        {
            EventManager.Instance.Invoke<OnSessionEndedEvent>();

            // Save tile & viewport combination before exit
            if (layoutContainerComponent == null){
                layoutContainerComponent = _uiManager.GetElement<DefaultLayoutPage>().GetPageObject().GetComponent<LayoutDataModelComponent>();
            }
            
            layoutContainerComponent.SaveToDataModel();

            _uiManager.DestroyPage<EndSessionDialog>();
            EventManager.Instance.Invoke<OnCloseReportsEvent>();

            _uiManager.GetElement<ReportsPage>().Hide();

            EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
            EventManager.Instance.Invoke<OnCloseSecondScreenAdditionalInformation>();
            EventManager.Instance.Invoke<OnShowMainMenuEvent>();

            // Cleared only after the layout is saved and the reports are closed, and before the
            // workflow switches to AppMenuState.
            _dataSystemFacade.SetActiveSession(null, false);
            ServiceLocator.Instance.AppWorkflowManager.SetState<AppMenuState>();

            UnloadDrivingRange();

            PlayerPrefs.SetString(LastQuitKey, LastQuitValue);

            _controller.ShowMainMenu();
            _uiManager.OnHideComponentView(nameof(ReportsPage));
        }

        private void UnloadDrivingRange()
        {
            EventManager.Instance.Invoke<OnDrivingRangeUnloadedEvent>();

            _sceneHandler.UnloadScene(_sceneId);
        }
    }
}
