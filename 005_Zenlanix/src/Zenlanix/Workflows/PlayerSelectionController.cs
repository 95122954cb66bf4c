/*
 * Moves the app from the main menu into the driving range and an active session.
 * HandlePlayeManagement loads the driving range scene and sets the active-session workflow state.
 * When the saved settings enable player management, it then shows the player selection page;
 * otherwise it looks for the player matching the account names in PlayerPrefs and opens a new
 * session with a default driver shot group. The player lookup subscribes to active-player changes
 * and sets _isLoading, and OnActiveArgsChanged or CancelLoading ends that wait.
 */
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using System.Threading.Tasks;
using Zenlanix.Workflow;
using Zenlanix.Saving;
using Zenlanix.Global;
using Zenlanix.Tools;
using Debug = UnityEngine.Debug;
using Zenject;
using Zenlanix.UiManagment;
using DataSystem;
using SelmeDex;
using Zenlanix.DataStructures.Club;
using Zenlanix.Tags;
using System.Collections.Generic;
using Zenlanix.EventSystem;
using UnityEngine.SceneManagement;
using System;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionController : MonoBehaviour
    {
        private SettingsDataModel _settingsDataModel;
        /// <summary>
        /// The scene loaded by LoadDrivingRangeScene; it is not reassigned here.
        /// </summary>
        private string _sceneId = SceneId.ADDITIVEDRIVINGRANGE_SCENE;
        /// <summary>
        /// Filled from PlayerPrefs by the teacher lookup and used as its match keys.
        /// </summary>
        private string _ownerName = null;
        private string _ownerUsername = null;

        /// <summary>
        /// True while a player change started by the teacher lookup is waiting for its change
        /// event.
        /// </summary>
        private bool _isLoading;

        private ISceneActionHandler _sceneHandler;
        private IUiManager _uiManager;
        private DataSystemFacade _dataSystemFacade;
        private EventManager _eventManager;
        const string FalseValue = "False";
        const string LastQuitKey = "LastQuit";
        const string Driver = "Dr";
        const int BaseShotGroupType = 2;

        [Inject]
        private void Inject(ISceneActionHandler sceneHandler, InjectionCoordinator injectionCoordinator, DataSystemFacade dataSystemFacade)
        {
            _sceneHandler = sceneHandler;
            _dataSystemFacade = dataSystemFacade;
            // The UI manager arrives through the coordinator's callback, so _uiManager stays null
            // until Constructor runs.
            injectionCoordinator.Inject<IUiManager>(Constructor);
        }

        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            InitDataModels();
            _eventManager = EventManager.Instance;
        }

        private void Start()
        {
            // Subscribed in Start because _eventManager is assigned in Awake.
            _eventManager.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent += CancelLoading;
        }

        private void OnDestroy()
        {
            _eventManager.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent -= CancelLoading;
        }

        public void FittingPlayerLoadedAction()
        {
                // Loads the driving range, opens the analysis canvas, hides the main menu and
                // selects the workflow identified by SystemGuids.WorkflowGuid.
                LoadDrivingRangeScene();
                _eventManager.Invoke<OnOpenAnalysisCanvasEvent>();

                _eventManager.Invoke<OnHideMainMenuEvent>();
                _eventManager.InvokeString<OnSelectWorkflowEvent>(SystemGuids.WorkflowGuid);
        }

        public void InitDataModels()
        {
            try
            {
                // A model of another type yields null from the as-cast, and a thrown exception is
                // logged; both leave _settingsDataModel null.
                SaveDataModel settingsSaveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);

                // and then (if needed) cast the save model that is returned into
                // the correct type of model
                _settingsDataModel = settingsSaveDataModel as SettingsDataModel;
            }
            catch (System.Exception e)
            {
                Zenlanix.Tools.Logger.LogError(e);
            }
        }

        public void HandlePlayeManagement()
        {
            // IsFromActiveSession is set before the scene load and again after the state change.
            ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = true;
            //And Move the user to the driving range
            LoadDrivingRangeScene();

            _eventManager.Invoke<OnHideMainMenuEvent>();

            var workflowManager = ServiceLocator.Instance.AppWorkflowManager;
            workflowManager.SetState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.ActiveSessionState>();
            workflowManager.IsFromActiveSession = true;

            // Reads the model loaded in Awake.
            if (_settingsDataModel.enablePlayerManagement)
            {
                // An existing page is reused; it is activated with BoolStateUiData set to true.
                var playerSelectionPage = _uiManager.GetElement<PlayerSelectionPage>();
                if (playerSelectionPage == null)
                    playerSelectionPage = _uiManager.CreatePage<PlayerSelectionPage>();

                playerSelectionPage.SetActive(true, new BoolStateUiData { Data = true });
            }
            else
            {
                //If player management is not active, we need to select teh Teacher user, if it exists, and continue with
                //ball metrics etc

                SetSelectedPlayerAsTheTeacherUserAsync();
                // Both async calls start without being awaited, so the session is created while
                // the player lookup may still be running.
                CreateNewSessionAsync();
            }
        }

        private async void CreateNewSessionAsync()
        {
            var tempSession = _dataSystemFacade.GetTempSession();

            bool isNewSession = true;

            try
            {
                // A failed save is logged, and the queued steps still run with the same temporary
                // session.
                await _dataSystemFacade.AddSessionToDbAndCloud(tempSession, isNewSession);
            }
            catch (System.Exception ex)
            {
                Zenlanix.Tools.Logger.LogError(ex.Message);
            }

            // One queued step makes the session active; the next updates it, adds the driver shot
            // group and refreshes the UI, in that order.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                _dataSystemFacade.SetActiveSession(tempSession);
            });

            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {
                await _dataSystemFacade.UpdateSessionAsync(tempSession);
                await CreateShotGroupAsync();

                _eventManager.GetEvent<OnCloseDropDownMenu>().Invoke();
                ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = true;
               
                _eventManager.Invoke<OnNewSessionCloseEvent>();
                _eventManager.Invoke<OnOpenAnalysisCanvasEvent>();
                _eventManager.Invoke<OnOpenSecondScreenAdditionalInformation>();
                _uiManager.HidePopup<NewShotGroupPage>();

                //record lastQuitTimestamp
                PlayerPrefs.SetString(LastQuitKey, FalseValue);

                _uiManager.GetElement<DefaultLayoutPage>().UpdateDefaultViewPanels();
            });
        }

        private async Task CreateShotGroupAsync()
        {
            // Uses the session made active by the first queued step. It builds the same default
            // driver group as the selection component: ball settings from the session's default
            // configuration, and a club fixed to Driver with club type BaseShotGroupType.
            var currentSession = _dataSystemFacade.GetActiveSession();
            var shotGroupSetupPage = ShotGroupConfiguration.GenerateDefault(currentSession);
            var newShotGroup = new ShotGroup()
            {
                Name = Driver,
                ClubName = Driver,
                Tags = new List<Tag>(),
                BallType = shotGroupSetupPage.BallType,
                Club = new Club()
                {
                    ClubType = BaseShotGroupType,
                    ClubName = Driver
                },
                Ball = new DataStructures.Ball.Ball()
                {
                    BallName = shotGroupSetupPage.BallName,
                    BallType = (DataStructures.Ball.Ball.BallTypes)shotGroupSetupPage.BallType
                },
                Color = shotGroupSetupPage.Color
            };

            await _dataSystemFacade.AddShotGroupToSession(newShotGroup, currentSession);
        }

        #region Callbacks
        public void CancelLoading()
        {
            // Only unsubscribes while a change started by the teacher lookup is pending.
            if (_isLoading)
            {
                _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveArgsChanged);
                _isLoading = false;
            }
        }
        #endregion

        private void LoadDrivingRangeScene()
        {
            _sceneHandler.LoadScene(new SceneLoadModel()
            {
                SceneId = _sceneId,
                SetActive = true
            });
        }

        private void OnActiveArgsChanged(PerformanceAppActiveArgs args)
        {
            // Only player-triggered changes end the wait. _isLoading is cleared before the cancel
            // event is raised, so this controller's own CancelLoading handler finds nothing to
            // undo.
            if (args.TriggeredBy == typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>))
            {
                _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveArgsChanged);
                _isLoading = false;

                _eventManager.Invoke<OnCancelLoadingCanvasEvent>();

                _eventManager.Invoke<OnNewSessionOpenEvent>();
                _eventManager.Invoke<OnHideMainMenuEvent>();
            }
        }

        private async void SetSelectedPlayerAsTheTeacherUserAsync()
        {
            _ownerName = PlayerPrefs.GetString(PlayerPrefsKeys.FullNameKey);
            _ownerUsername = PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey);

            List<FsxLivePlayer<PerformanceSession, PerformanceShot>> allExistingDbPlayers = await _dataSystemFacade.FetchFSXLivePlayersWithoutSessions();
            // Find returns the first player whose username or email equals the stored username,
            // ignoring case; if nothing matches, the stored full name is tried against playerName.
            FsxLivePlayer<PerformanceSession, PerformanceShot> player = allExistingDbPlayers.Find(x => String.Equals(x.FSXLiveUsername, _ownerUsername, StringComparison.OrdinalIgnoreCase) || String.Equals(x.Info?.Email, _ownerUsername, StringComparison.OrdinalIgnoreCase));

            //If we fail to find the user by their username, check their Title also (we almost always use the OS username first.. so there will be entries in our DB that use title)
            if (player == null)
            {
                // The full name is matched against the player name, ignoring case.
                player = allExistingDbPlayers.Find(x => String.Equals(x.playerName, _ownerName, StringComparison.OrdinalIgnoreCase));
            }

            //If account selection is defaulting to the OS account name, searching here
            if (player != null)
            {
                var activePlayer = _dataSystemFacade.GetActivePlayer();
                // With no match nothing happens; a matched player who is already active needs no
                // change, so the subscription and _isLoading are set only for a real switch.
                if (activePlayer == null || activePlayer.ID != player.ID)
                {
                    _dataSystemFacade.SubscribeToActiveChanges(OnActiveArgsChanged);
                    _dataSystemFacade.SetActivePlayer(player);
                    _isLoading = true;
                }
            }
        }

    }
}
