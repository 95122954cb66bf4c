/*
 * Drives the player-selection page from picking a player to starting a session. Selecting a player
 * stores it in the static SelectedPlayer and enables Next. Next saves the player's last-active
 * time, then logs an online account in, either automatically with the stored password or through
 * the login page, and runs StartFlowAction. In analysis mode that sets the player active and,
 * behind the new-club-selection flag, creates a session with a default driver shot group;
 * otherwise it shows the fitting information page, which starts the questionnaire. _isLoading
 * marks a pending active-player change so a cancelled loading canvas can drop the change
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DTT.UI.OSA;
using Zenlanix.DataStructures;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Paroxe.PdfRenderer.Internal.DataContract;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DataSystem;
using Zenlanix.Saving;
using Segment.Analytics;
using UnityEngine.Events;
using Logger = Zenlanix.Tools.Logger;
using Zenlanix.Global;
using SelmeDex;
using Zenlanix.EnvironmentControl;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionComponent : MonoBehaviour, IMirroring
    {
        #region Serializable fields
        [SerializeField]
        private Button _addPlayer;
        [SerializeField]
        private Button _nextButton;
        [SerializeField]
        private Button _backButton;
        /// <summary>
        /// Looked up in Awake rather than serialized; the button may not carry one, which
        /// SetNextButtons allows for.
        /// </summary>
        private GradientColorBlockComponent _nextButtonGradient;
        [SerializeField]
        private GameObject _loadingBall;
        [SerializeField]
        private PlayerSelectionPageComponent _playerSelectionPageComponent;
        #endregion

        /// <summary>
        /// True only while an active-player change started by MoveToPerformanceConfigurationPanel
        /// is waiting for its change event; cleared by that event's handler or by a cancelled
        /// loading canvas.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Set by SetFlowMode; StartFlowAction reads it to choose between the analysis path and the
        /// fitting questionnaire path.
        /// </summary>
        private bool _isPerformanceAnalysisMode;
        private const int BaseShotGroupType = 2;

        /// <summary>
        /// When true, SetSelectedPlayer ignores every call, so a mirrored copy never overwrites the
        /// shared selection.
        /// </summary>
        public bool IsMirror { get; set; } = false;
        /// <summary>
        /// Static, so every instance and every queued callback read the same selected player;
        /// nothing here clears it when the component is destroyed.
        /// </summary>
        public static FsxLivePlayer<PerformanceSession, PerformanceShot> SelectedPlayer = null;

        const string PerformanceFittingDescription = "please complete the following questionnaire\nto begin your fitting";
        const string FalseValue = "False";
        const string LastQuitKey = "LastQuit";
        const string Driver = "Dr";

        private IUiManager _uiManager;
        private EventManager _eventManager;
        private IGenericSessionDataSource _sessionDataSource;
        private DataSystemFacade _dataSystemFacade;
        private EnvironmentController _environmentController;

        const int BasePoolSize = 3;

        #region Zenject methods
        /// <summary>
        /// Zenject calls this to hand in the services; the event manager is not among them and is
        /// assigned in Init instead.
        /// </summary>
        [Zenject.Inject]
        private void Constructor(Zenlanix.UiManagment.IUiManager uiManager,
            IGenericSessionDataSource sessionDataSource,
            DataSystem.DataSystemFacade dataSystemFacade,
            EnvironmentController environmentController)
        {
            _uiManager = uiManager;
            _sessionDataSource = sessionDataSource;
            _dataSystemFacade = dataSystemFacade;
            _environmentController = environmentController;
        }
        #endregion

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }
        private void Awake()
        {
            // Next is the only entry to the start-session flow, and Start keeps it disabled until
            // SetSelectedPlayer receives a non-null player.
            _nextButton.OnClickAsObservable().Subscribe(async _ => await BeginStartSessionFlowAsync()).AddTo(this);
            _nextButtonGradient = _nextButton.GetComponent<GradientColorBlockComponent>();
            
            _backButton.OnClickAsObservable().Subscribe(_ =>
            {
                _playerSelectionPageComponent.OnBackToMainMenuButtonHandler();
            }).AddTo(this);

            _addPlayer.OnClickAsObservable().Subscribe(_ =>
            {
                // Opens the login/create page with no player data, for adding a new player.
                _uiManager.CreatePage<LoginCreatePlayerPage>(null).SetActive(true);
            }).AddTo(this);
        }

        private void Start()
        {
            // Can't interact until a Player has been selected
            SetNextButtons(false);
        }

        private void OnDestroy()
        {
            // Pairs with the subscription in Init and uses _eventManager, so Init must have run
            // before this component is destroyed.
            _eventManager.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent -= OnCancelLoadingCanvasEvent;
        }

        private async Task BeginStartSessionFlowAsync()
        {
            // The timestamp is persisted before any login attempt, so it is stored whichever login
            // path follows.
            if (SelectedPlayer != null && SelectedPlayer.Info != null)
            {
                SelectedPlayer.Info.LastActiveOn = DateTime.Now;
                await _dataSystemFacade.UpdatePlayer(SelectedPlayer);
            }

            AttemptOnlinePlayerLogin();
        }

        private void AttemptOnlinePlayerLogin()
        {
            // Local players skip login. Online players who are already logged in go straight on;
            // otherwise a remembered player is logged in automatically and any other player gets
            // the login page.
            if (SelectedPlayer.IsOnlineAccount)
            {
                if (!ServiceLocator.Instance.NetworkManager.CheckIsLoggedIn(SelectedPlayer.playerName))
                {
                    if (SelectedPlayer.RememberMe)
                    {
                        // Only exceptions thrown while AutoLogin itself runs, such as during
                        // password decryption, land here; the loading pages are then cleared and
                        // the login page opens instead.
                        try
                        {
                            AutoLogin();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError($"AUTOLOGIN FAIL <<{ex.GetType()}>>: {ex.Message}");
                            _uiManager.DestroyPage<CanvasLoadingPage>();
                            _uiManager.DestroyPage<LoadingPage>();
                            ManualLogin();
                        }
                    }
                    else
                    {
                        ManualLogin();
                    }
                }
                else
                {
                    StartFlowAction();
                }
            }
            else
            {
                StartFlowAction();
            }
        }

        private async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerByIdAsync(int playerId)
        {
            return await _dataSystemFacade.FetchPlayerByIdAsync(playerId);
        }

        private void StartFlowAction()
        {
            
            // Analysis mode sets the player active and opens a session at once; the fitting path
            // shows the information page first, and the questionnaire starts only from its
            // callback.
            if (_isPerformanceAnalysisMode)
            {
                MoveToPerformanceConfigurationPanel();
            }
            else
            {
                var performanceFittingInformationPage = _uiManager.CreatePage<PerformanceFittingInformationPage>(null);
                _uiManager.DestroyPage<PlayerSelectionPage>();
                performanceFittingInformationPage.SetActive(true,
                    //Callback is used to trigger the Questioning phase after it is done showing the long press information
                    new InformationPanelUiData()
                    {
                        BackgroundType = InformationPanelUiData.BGType.Waves,
                        Description = LanguageProcessor.GetString(PerformanceFittingDescription),
                        Callback = () =>
                        {
                            // Runs when the information page is done: shows the driving range on
                            // the second display, starts the questionnaire for the selected
                            // player, closes the analysis canvas and removes the selection page.
                            _environmentController.ShowHideForSecondDisplayDrivingRange(true);
                            _eventManager.InvokeObject<OnActivateQuestionnaireWorkflowEvent>(SelectedPlayer);
                            _eventManager.Invoke<OnCloseAnalysisCanvasEvent>();
                            _uiManager.DestroyPage<PlayerSelectionPage>();
                        }
                    }
                    );
                
            }
            // Ball launching is enabled on both paths, before the active-player change is
            // requested.
            _eventManager.GetEvent<OnEnableBallLaunch>().InvokeBool(true);
            // In analysis mode MoveToPerformanceConfigurationPanel subscribes itself, and no change
            // arrives when the selected player is already active.
            if (!_isPerformanceAnalysisMode && SelectedPlayer != null && _dataSystemFacade.GetActivePlayer()?.ID != SelectedPlayer.ID)
                _dataSystemFacade.SubscribeToActiveChanges(OnActiveChangedArgs);
            // Requests the active-player change that the subscription above waits for; a null
            // selection only hides the loading canvas.
            SetActivePlayer();
        }

        private void OnActiveChangedArgs(PerformanceAppActiveArgs args)
        {
            // Only a change triggered by the player type ends the wait; any other active change
            // leaves the subscription in place.
            if (args.TriggeredBy == typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>))
            {
                _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveChangedArgs);
                _isLoading = false;

                _eventManager.Invoke<OnHideLoadingCanvasEvent>();     
                _uiManager.DestroyPage<PlayerSelectionPage>();

                // With the new club selection flag on, CreateNewSessionAsync opens the session
                // instead, so the new-session event is raised only when the flag is off.
                if (_isPerformanceAnalysisMode && !FeatureFlagController.UseNewClubSelection)
                {
                    _eventManager.Invoke<OnNewSessionOpenEvent>();
                }
            }
        }

        private void OnCancelLoadingCanvasEvent()
        {
            // Only unsubscribes while _isLoading marks a pending change started by
            // MoveToPerformanceConfigurationPanel.
            if (_isLoading)
            {
                _dataSystemFacade.UnsubscribeToActiveChanges(OnActiveChangedArgs);
                _isLoading = false;
            }
        }

        private void MoveToPerformanceConfigurationPanel()
        {
            //Ensure that the loading screen is on
            _eventManager.Invoke<OnShowLoadingCanvasEvent>();

            _isLoading = true;

            // With no active player the null-conditional yields null, which differs from any ID,
            // so the player is set. The subscription is added before SetActivePlayer so that a
            // change raised during that call is also received.
            if (_dataSystemFacade.GetActivePlayer()?.ID != SelectedPlayer.ID)
            {
                _dataSystemFacade.SubscribeToActiveChanges(OnActiveChangedArgs);
                Logger.Log("SetActivePlayer in player selection component");
                _dataSystemFacade.SetActivePlayer(SelectedPlayer);
            }
            else
            {
                // The player is already active and no change event will arrive, so the loading
                // state is finished here by hand, matching what OnActiveChangedArgs does.
                Logger.Log("Selected player " + SelectedPlayer.playerName + " is already the active player!");
                _isLoading = false;

                _eventManager.Invoke<OnHideLoadingCanvasEvent>();
                _uiManager.DestroyPage<PlayerSelectionPage>();

                if (!FeatureFlagController.UseNewClubSelection)
                {
                    _eventManager.Invoke<OnNewSessionOpenEvent>();
                }
            }

            // Runs on both branches without being awaited, so the session is created alongside any
            // pending player change.
            if (FeatureFlagController.UseNewClubSelection)
            {
                CreateNewSessionAsync();
            }
        }

        private async void CreateNewSessionAsync()
        {
            // The temporary session held by the data facade becomes the new session; isNewSession
            // marks it as new when it is saved.
            var tempSession = _dataSystemFacade.GetTempSession();
            
            bool isNewSession = true;

            // A failed save is only logged; the same temporary session is still made active and
            // gets its shot group below.
            try
            {
                await _dataSystemFacade.AddSessionToDbAndCloud(tempSession, isNewSession);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(ex.Message);
            }

            // The steps are queued in order on the main thread. The UI refresh runs only after the
            // session update and the shot group have completed.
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
                _uiManager.DestroyPage<PlayerSelectionPage>();
            });
        }

        private async Task CreateShotGroupAsync()
        {
            // Reads the session made active by the first queued step in CreateNewSessionAsync; if
            // there is none, an error is logged and no shot group is added.
            var currentSession = _sessionDataSource.GetActiveSession();

            if (currentSession == null)
            {
                this.Log("Current session is not set when called from CreateShotGroupAsync.".AsError());
                return;
            }
            // Ball type, ball name and colour come from the session's default configuration, while
            // name, club name and club are fixed to the Driver constant with club type
            // BaseShotGroupType. The integer ball type is cast to the Ball enum, so both BallType
            // fields hold the same value.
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
                Ball = new Zenlanix.DataStructures.Ball.Ball()
                {
                    BallName = shotGroupSetupPage.BallName,
                    BallType = (Zenlanix.DataStructures.Ball.Ball.BallTypes)shotGroupSetupPage.BallType
                },
                Color = shotGroupSetupPage.Color
            };
            await _dataSystemFacade.AddShotGroupToSession(newShotGroup, currentSession);
        }

        private void AutoLogin()
        {
            _loadingBall.SetActive(true);

            // The stored password is decrypted with the controller's key read as ASCII bytes; a
            // player with no stored password keeps an empty string, which sends the flow to manual
            // login below.
            var encry = new Zenlanix.Data.Encryption.EncryptionController();
            string password = string.Empty;
            if (SelectedPlayer.Password != null)
            {
                var key = System.Text.Encoding.ASCII.GetBytes(encry.GetKey(false));
                password = System.Text.Encoding.ASCII.GetString(encry.DecryptBytes(SelectedPlayer.Password, key));
            }
            else
                Logger.LogError($"The current player [{SelectedPlayer.FSXLiveUsername}] does not have a password stored to the database.");

            // If there is no password, the loading ball is hidden and the manual login page opens.
            if (!string.IsNullOrEmpty(password))
            {
                // On success the token is registered with the network manager and stored on the
                // player before the flow continues.
                ServiceLocator.Instance.NetworkManager.Login(SelectedPlayer.FSXLiveUsername, password, (string login, string authToken) => {
                    //To ensure that you do not try to set objects off when this is essentially a loading thread
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ServiceLocator.Instance.NetworkManager.AddUserAsLoggedIn(SelectedPlayer.FSXLiveUsername, authToken);
                        SelectedPlayer.authToken = authToken;

                        StartFlowAction();

                        // Unity reports a destroyed object as null, so this check covers the
                        // component going away before the queued step runs.
                        if (_loadingBall != null)
                            _loadingBall.SetActive(false);
                    });
                }, (string error) => {
                    // A failed login does not stop the flow: the loading visuals are hidden and
                    // the player continues into StartFlowAction without a token.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        if (_loadingBall != null)
                            _loadingBall.SetActive(false);

                        _eventManager.Invoke<OnHideLoadingCanvasEvent>();

                        StartFlowAction();
                    });
                });
            }
            else
            {
                Logger.LogError($"The current player [{SelectedPlayer.FSXLiveUsername}] has a password that is null or empty.");
                _loadingBall.SetActive(false);
                ManualLogin();
            }

        }

        private void ManualLogin()
        {
            // The login page receives the selected player and resumes the flow through
            // StartFlowAction once its login succeeds.
            _uiManager.CreatePage<LoginCreatePlayerPage>(null).SetActive(true,
                new PlayerUiData()
                {
                    player = SelectedPlayer,
                    successAction = () => StartFlowAction()
                });
        }

        private void SetActivePlayer()
        {
            // A null selection cannot be made active, so the loading canvas is hidden instead.
            if (SelectedPlayer == null)
            {
                _eventManager.Invoke<OnHideLoadingCanvasEvent>();
                return;
            }

            // Setting only when the IDs differ avoids a redundant change for a player who is
            // already active.
            if (_dataSystemFacade.GetActivePlayer()?.ID != SelectedPlayer.ID)
            {
                _dataSystemFacade.SetActivePlayer(SelectedPlayer);
            }
        }

        #region Public functions
        /// <summary>
        /// Assigns _eventManager, which StartFlowAction, the login callbacks and OnDestroy all use,
        /// so it must run before Next is clicked.
        /// </summary>
        public void Init()
        {
            _eventManager = EventManager.Instance;

            _eventManager.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent += OnCancelLoadingCanvasEvent;
        }

        public void SetNextButtons(bool interactable)
        {
            _nextButton.interactable = interactable;
            // The gradient may be absent, hence the null-conditional.
            _nextButtonGradient?.SetInteractable(interactable);
        }

        public void SetFlowMode(bool isPerformanceAnalysis)
        {
            // Call this before Next is clicked, because StartFlowAction reads the flag; the
            // fitting path also shows the driving range on the second display right away.
            _isPerformanceAnalysisMode = isPerformanceAnalysis;

            if (!isPerformanceAnalysis)
            {
                _environmentController.ShowHideForSecondDisplayDrivingRange(true);
            }
        }

        public void SetSelectedPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            // A mirror leaves the shared static selection untouched.
            if (IsMirror) return;

            SelectedPlayer = player;

            // Clearing the selection disables Next and hides the loading canvas; any non-null
            // player enables Next.
            if (SelectedPlayer == null)
            {
                SetNextButtons(false);
                _eventManager.Invoke<OnHideLoadingCanvasEvent>();
                return;
            }

            SetNextButtons(true);
            Logger.Log("SetSelectedPlayer " + SelectedPlayer?.playerName);
        }
        #endregion
    }
}
