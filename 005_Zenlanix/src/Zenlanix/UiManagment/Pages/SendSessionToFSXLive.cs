/*
 * Asks whether to send the finished session online, then ends the session on either answer. On
 * Yes, online accounts send through the network manager with EndSession as the completion action,
 * and other players run it directly; No skips sending. isQuitAppState is set only by the data
 * overload of SetActive. It marks the quit path, where Yes passes no end action and No raises the
 * quit event before ending. Both answers store LastQuit in PlayerPrefs.
 */
using SelmeDex;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class SendSessionToFSXLive : BasePage
    {
        /// <summary>
        /// PlayerPrefs key; both answers set it to "true".
        /// </summary>
        private const string LastQuitKey = "LastQuit";
        private bool isQuitAppState;
        private string _sceneId = SceneId.ADDITIVEDRIVINGRANGE_SCENE;
        private PageComponents.SendSessionToFSXLivePageComponent _component;
        private ISceneActionHandler _sceneHandler;
        private IMainMenuController _controller;
        
        /// <summary>
        /// The main menu controller arrives through InjectionCoordinator instead of the
        /// constructor. _controller stays null until Injection runs, and EndSession depends on it.
        /// </summary>
        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<IMainMenuController>(Injection);
        }

        private void Injection(IMainMenuController controller)
        {
            _controller = controller;
        }

        public SendSessionToFSXLive(IUiManager uiManager, ISceneActionHandler sceneHandler, DataSystem.DataSystemFacade dataSystemFacade) : base(uiManager)
        {
            _sceneHandler = sceneHandler;
            _dataSystemFacade = dataSystemFacade;
        }

        public override void Initialize()
        {
            base.Initialize();
            page.TryGetComponent(out _component);
            // AddTo ties both subscriptions to the component's GameObject, so they end when it is
            // destroyed.
            _component.OnYesSelectedObservable.Subscribe(_ => OnClickYesHandler()).AddTo(_component);
            _component.OnNoSelectedObservable.Subscribe(_ => OnClickNoHandler()).AddTo(_component);
        }
        
        public override void Dispose()
        {
            base.Dispose();
        }
        
        private void OnClickYesHandler()
        {
            var activePlayer = _dataSystemFacade.GetActivePlayer();
            var session = _dataSystemFacade.GetActiveSession();

            // Stays null on the quit path, so nothing after the send tears down the session there.
            System.Action action = null;

            if (!isQuitAppState) 
                action = EndSession;

            // if NOT guest
            if (activePlayer.IsOnlineAccount)
            {
                // Online accounts hand EndSession to the send call as its action, so the session
                // ends through the send instead of here.
                var networkManager = ServiceLocator.Instance.NetworkManager;
                networkManager.SendSessionToServer(activePlayer, session, isQuitAppState, action);
            }
            else
            {
                // Other players end the session at once; on the quit path action is null and
                // nothing happens.
                action?.Invoke();
            }

            // Yes only hides the page, while No destroys it.
            Hide();
            PlayerPrefs.SetString(LastQuitKey, "true");
        }

        private void OnClickNoHandler()
        {
            // On the quit path No raises the quit event but still runs EndSession below.
            if (isQuitAppState)
            {
                EventManager.Instance.Invoke<OnQuitGameEvent>();
            }
            //Resetting this incase the user advanced beyond the warning.
            isQuitAppState = false;
            EndSession();
            PlayerPrefs.SetString(LastQuitKey, "true");
            _uiManager.DestroyPage<SendSessionToFSXLive>();
        }

        /// <summary>
        /// Tears the session down in a fixed order. It raises session end, saves the default
        /// layout, closes the end-session dialog, reports and second-screen panels, and returns to
        /// the main menu. Then it resets the active session, sets the workflow to AppMenuState,
        /// unloads the driving range scene and hides the right-hand menu.
        /// </summary>
        private void EndSession()
        {
            // End session
            EventManager.Instance.Invoke<OnSessionEndedEvent>();
            _uiManager.GetElement<DefaultLayoutPage>().GetPageObject()
                .GetComponent<Saving.Components.LayoutDataModelComponent>().SaveToDataModel();
            _uiManager.DestroyPage<EndSessionDialog>();
            EventManager.Instance.Invoke<OnCloseReportsEvent>();
            EventManager.Instance.Invoke<OnShowMainMenuEvent>();
            _controller.ShowMainMenu();
            EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
            EventManager.Instance.Invoke<OnCloseSecondScreenAdditionalInformation>();
            _uiManager.HidePopup<ReportsPage>();
            _dataSystemFacade.SetActiveSession();

            ServiceLocator.Instance.AppWorkflowManager.SetState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.AppMenuState>();

            EventManager.Instance.Invoke<OnDrivingRangeUnloadedEvent>();
            _sceneHandler.UnloadScene(_sceneId);
            _uiManager.OnHideComponentView("RightHandMenu");
        }

        public override void SetActive(bool state)
        {
            // The plain overload always clears the quit flag, so only the data overload can start
            // the quit path.
            isQuitAppState = false;

            if (!state)
                _uiManager.DestroyPage<EndSessionDialog>();

            page.SetActive(state);
        }

        public override void SetActive(bool state, UiData.IUiData data)
        {
            //Early on log out this will be set as true to ensure the user follows through with saving.
            if (state)
            {                
                // Only BoolStateUiData sets the flag. Other data, and hiding, leave isQuitAppState
                // as it was.
                if (data is UiData.BoolStateUiData boolState)
                    isQuitAppState = boolState.Data;
            }

            if (!state)
                _uiManager.DestroyPage<EndSessionDialog>();
            page.SetActive(state);
        }
    }
}
