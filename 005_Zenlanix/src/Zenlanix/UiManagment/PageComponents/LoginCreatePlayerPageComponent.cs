/*
 * Drives the login page that links an online account to a player record, along with its buttons
 * for signup, local player creation, password reset and leaving. A login click checks the two
 * fields, calls the network login, then fetches the account profile. GetPlayerInfo decides whether
 * to create a new local record or edit an existing one, and CreateOrEditPlayerAsync copies the
 * profile onto it, saves it, selects it, closes the page and runs the callback given to SetPlayer.
 * Network callbacks are queued back onto the main thread through UnityMainThreadDispatcher before
 * they touch UI or data. The _currentlyCreatingPlayer flag blocks repeat login clicks from the
 * first click until a failure path or the end of the save clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.UiManagment.Pages;
using DataSystem;
using Zenlanix.Components.UI;
using Zenlanix.Coordinators;
using Zenlanix.Data;
using Zenlanix.Data.Encryption;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Pooling;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflows;
using SelmeDex;
using SytaTra.Models.Account;
using SegmentAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.UiManagment.PageComponents
{
    public class LoginCreatePlayerPageComponent : MonoBehaviour, IPageComponent
    {
        /// <summary>
        /// Callback passed to SetPlayer; it runs once a login has created or edited a player and
        /// this page has been destroyed.
        /// </summary>
        private Action _actionCache;
        [SerializeField] private Button _showPasswordButton;
        [SerializeField] private Button _createLocalUserButton;
        [SerializeField] private Button _loginButton;
        [SerializeField] private Button _forgotPasswordButton;
        [SerializeField] private Button _signupButton;
        [SerializeField] private Button _backButton;

        private DataSystemFacade _dataSystemFacade;
        private EncryptionController _encryptionController;

        /// <summary>
        /// Player being edited, or null when the page is used to add a new player; a successful
        /// login may replace it with the local record that already holds the same username.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> _player;
        /// <summary>
        /// Fields visited in list order by TabToggleInputFields, wrapping back to the first entry
        /// after the last.
        /// </summary>
        [SerializeField] private List<TMP_InputField> _inputs = new List<TMP_InputField>();

        [SerializeField] private GameObject _loadingObject;
        [SerializeField] private GameObject _mainPanel;
        private InputFieldWithStates _loginInputState;
        private InputFieldWithStates _passwordInputState;
        [SerializeField] private ObjectPoolingController _playerPoolingController;
        [SerializeField] private Sprite[] _showPasswordButtonSprites;
        [SerializeField] private TMP_InputField _loginInput;
        [SerializeField] private TMP_InputField _passwordInput;
        [SerializeField] private TMP_Text _errorMessageText;

        private IUiManager _uiManager;
        private bool _showingPassword;
        /// <summary>
        /// Set when a login starts and cleared on every failure path or after the player is saved,
        /// so repeated clicks cannot start logins in parallel.
        /// </summary>
        private bool _currentlyCreatingPlayer;

        /// <summary>
        /// Pool items currently taken from _playerPoolingController; PopulatePool grows or shrinks
        /// this list to match the number of online players.
        /// </summary>
        private List<IPoolable> _poolables = new List<IPoolable>();
        /// <summary>
        /// Index into _inputs of the field that tab navigation last focused.
        /// </summary>
        private int _activeIndex;
        private AnalyticsCoordinator _analyticsCoordinator;
        /// <summary>
        /// Handedness is stored under these keys, while the server reports "R" for right handed; a
        /// null handedness from the server also counts as right handed.
        /// </summary>
        private const string LeftHandednessKey = "left";
        private const string RightHandednessKey = "right";
        private const string ReponseRightHandedness = "R";
        /// <summary>
        /// Sent as player_type in the analytics event for an added player.
        /// </summary>
        private const string PlayerType = "FSX Live Player";

        [Inject]
        void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade, AnalyticsCoordinator analyticsCoordinator)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        /// <summary>
        /// Handlers are registered once here and all removed together in OnDestroy.
        /// </summary>
        private void Awake()
        {
            _encryptionController = new EncryptionController();
            _loginInputState = _loginInput.GetComponent<InputFieldWithStates>();
            _passwordInputState = _passwordInput.GetComponent<InputFieldWithStates>();

            _loginButton.onClick.AddListener(OnClickLogin);
            _showPasswordButton.onClick.AddListener(ShowHidePassword);
            _forgotPasswordButton.onClick.AddListener(OnClickForgotPassword);
            _createLocalUserButton.onClick.AddListener(OnClickCreateLocalPlayerButtonHandler);
            _signupButton.onClick.AddListener(OnClickCreateFSXLivePlayerButtonHandler);
            _backButton.onClick.AddListener(OnClickExitButtonHandler);
        }

        private void OnDestroy()
        {
            _loginButton.onClick.RemoveAllListeners();
            _showPasswordButton.onClick.RemoveAllListeners();
            _forgotPasswordButton.onClick.RemoveAllListeners();
            _createLocalUserButton.onClick.RemoveAllListeners();
            _signupButton.onClick.RemoveAllListeners();
            _backButton.onClick.RemoveAllListeners();
        }

        private void OnEnable()
        {
            // Resets the tab position so the next Tab press moves to index 1 in _inputs.
            _activeIndex = 0;
            // The login field gets focus each time the page is shown.
            StartCoroutine(ToggleInputFields(_loginInput));

            _loadingObject.SetActive(false);
        }

        /// <summary>
        /// The local player button appears only when no player is passed, that is, when a new
        /// player is being added rather than an existing one logged in.
        /// </summary>
        public void SetPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player, Action action)
        {
            this._player = player;
            _actionCache = action;
            _createLocalUserButton.gameObject.SetActive(player == null);

            ClearOrSetData();
        }

        /// <summary>
        /// Fills the username from the player being edited when it has a name and blanks it
        /// otherwise; the password field is cleared in every case.
        /// </summary>
        public void ClearOrSetData()
        {
            if (_player != null)
            {
                if (string.IsNullOrEmpty(_player.playerName))
                {
                    _loginInput.text = "";
                }
                else
                {
                    _loginInput.text = _player.playerName;
                }
            }
            else
            {
                _loginInput.text = "";
            }

            _passwordInput.text = "";
        }

         /// <summary>
         /// Moves focus to the next entry in _inputs. Stepping past the end makes the list indexer
         /// throw, and the catch restarts at index 0. With two inputs and _activeIndex 1, the
         /// increment gives 2, the lookup throws and focus returns to _inputs[0].
         /// </summary>
         public void TabToggleInputFields()
        {        
            _activeIndex++;
            try
            {
                StartCoroutine(ToggleInputFields(_inputs[_activeIndex]));

            }
            catch
            {
                _activeIndex = 0;
                StartCoroutine(ToggleInputFields(_inputs[0]));
            }
        }

        public GameObject GetPage()
        {
            return this.gameObject;
        }

        /// <summary>
        /// Fetches the account profile after a successful login. Both outcomes are queued onto the
        /// main thread. Success hands off to CreateOrEditPlayerAsync; failure marks both fields as
        /// errors and clears the busy state, but does not show the error message text.
        /// </summary>
        private void GetPlayerInfo(string userName, string authToken, Action success = null, Action error = null)
        {
            ServiceLocator.Instance.NetworkManager.GetPlayerInfo(userName, authToken,

                //SUCCESS -- get user info
                (playerInfoResult, token) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                    {
                        //edit
                        if (_player != null)
                        {
                            FsxLivePlayer<PerformanceSession, PerformanceShot> player = await _dataSystemFacade.FetchPlayerByUsernameAsync(playerInfoResult.Username);
                            if (player != null && _player != player)
                            {
                                _player = player;
                                _uiManager.CreatePage<InformationPopup>().SetMessageData("Login", "FSX Live player is already in list.");
                            }

                            Logger.LogError("Player is null in LoginCreatePlayerPageComponent.cs");
                            CreateOrEditPlayerAsync(playerInfoResult, token, false, _player);
                        }
                        else //new PLAYER    
                        {
                            FsxLivePlayer<PerformanceSession, PerformanceShot> foundPlayer = await _dataSystemFacade.FetchPlayerByUsernameAsync(playerInfoResult.Username);
                            CreateOrEditPlayerAsync(playerInfoResult, token, foundPlayer == null);
                        }

                        // Sent right after CreateOrEditPlayerAsync is started; that method is not
                        // awaited, so the event goes out before the save has finished.
                        _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Player Added - Pro",
                        new AnalyticsTrackPlayerAddedData()
                        {
                            player_type = PlayerType,
                            fsx_live_user_id = playerInfoResult.UserGuid
                        });
                    });


                },
            //ERROR -- reset login page
            () =>
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    _loginInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                    _passwordInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                    _loadingObject.SetActive(false);
                    _currentlyCreatingPlayer = false;
                }); 
            });
        }

        /// <summary>
        /// Queues the work onto the main thread. It creates the record if asked, picks the record
        /// to edit, overwrites it from the profile and saves it. The given player is used when
        /// present; otherwise the record is looked up by username, which is how a record created a
        /// moment earlier is found.
        /// </summary>
        private async void CreateOrEditPlayerAsync(GetUserInfoResult response, string authToken, bool isNew, FsxLivePlayer<PerformanceSession, PerformanceShot> player = null)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {

            if (isNew)//new login json has username
            {
                await _dataSystemFacade.CreatePlayer(response.Username, false, false);
            }

            FsxLivePlayer<PerformanceSession, PerformanceShot> playerToEdit = null;

            if(player != null)
            {
                playerToEdit = player;
            }
            else //new player or not editing a current fsxlive player
            {
                playerToEdit = await _dataSystemFacade.FetchPlayerByUsernameAsync(response.Username);
            }

            // Records without profile info get an empty one, so the field assignments below do not
            // hit a null.
            if (playerToEdit.Info == null)
            {
                playerToEdit.Info = new GetInfoResponse();
            }

            playerToEdit.IsOnlineAccount = true; //login json does not have IsOnlineAccount
            playerToEdit.FSXLiveUsername = response.Username; //login json does not have FSXLiveUsername
            playerToEdit.playerName = response.Username; //login json does not have PlayerName
            playerToEdit.Info.FirstName = response.FirstName;
            playerToEdit.Info.LastName = response.LastName;
            playerToEdit.Info.Email = response.Email;
            playerToEdit.Info.PhoneNumber = "";
            playerToEdit.authToken = authToken; //login json does not have AuthToken
            // A handedness of "R" or null gives "right" and RightHanded true; any other value, for
            // example "L", gives "left" and RightHanded false.
            playerToEdit.Info.Handedness = response.Handedness == ReponseRightHandedness || response.Handedness == null ? RightHandednessKey : LeftHandednessKey;
            playerToEdit.RightHanded = response.Handedness == ReponseRightHandedness || response.Handedness == null;
            playerToEdit.RememberMe = true;

            if (playerToEdit.RememberMe)//FSX LIVE REMEMBER ME IS ALWAYS TRUE NEW WAY
            {
                // The password is read from the input field at this moment, so the field must
                // still hold what was typed at login. It is stored encrypted with the key from
                // GetKey(false).
                playerToEdit.Password = _encryptionController.EncryptBytes(System.Text.Encoding.ASCII.GetBytes(_passwordInput.text), System.Text.Encoding.ASCII.GetBytes(_encryptionController.GetKey(false)));
            }

            // The player is selected before the update event fires, so listeners of
            // OnUpdatePlayerSelectionData see this player.
            PlayerSelectionComponent.SelectedPlayer = playerToEdit;
            
                try
                {
                    // A failed save is only logged; selection, events, page close and the callback
                    // still run.
                    _dataSystemFacade.UpdatePlayer(playerToEdit);
                }
                catch (Exception e)
                {
                    Logger.LogWarning($"Exception on update player e {e}");
                }

                EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
                EventManager.Instance.InvokeString<OnUpdateNetworkPlayer>(playerToEdit.FSXLiveUsername);
            // The page is destroyed before the SetPlayer callback runs, and the busy flag is
            // cleared last.
            _uiManager.DestroyPage<LoginCreatePlayerPage>();
            _actionCache?.Invoke();

                _loadingObject?.SetActive(false);
            _currentlyCreatingPlayer = false;
        });
        }

        private void OnClickLogin()
        {
            if (!_currentlyCreatingPlayer)
            {
                _currentlyCreatingPlayer = true;
                // Any error message from an earlier attempt is hidden at the start of each new
                // attempt.
                _errorMessageText.gameObject.SetActive(false);
                _loadingObject.SetActive(true);

                // The flag is cleared on this early return, so the button works again once the
                // fields are filled in.
                if (!CheckLoginData())
                {
                    _loadingObject.SetActive(false);
                    _currentlyCreatingPlayer = false;
                    return;
                }

                // Both callbacks are queued to the main thread. Success passes the login name and
                // token on to GetPlayerInfo; failure logs the message and shows the error state.
                ServiceLocator.Instance.NetworkManager.Login(_loginInput.text, _passwordInput.text,
                //SUCCESS
                (login, authToken) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        GetPlayerInfo(login, authToken);
                    });
                },
                //ERROR
                (errMessage) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        Logger.LogError("Login Attempt failed with message: " + errMessage);
                        ProcessFailedLoginAttempt();
                    });
                });
            }
        }

        private void OnClickForgotPassword()
        {
            ResetPasswordPage page = _uiManager.CreatePage<ResetPasswordPage>();
            page.SetActive(true);
        }

        /// <summary>
        /// Opens the player setup page in create mode and gives it a close callback that refreshes
        /// the player pool and destroys that page, then closes this login page.
        /// </summary>
        private void OnClickCreateLocalPlayerButtonHandler()
        {
            _uiManager.CreatePage<PlayerConfigurationPage>();
            PlayerConfigurationComponent.IsEditing = false;
            PlayerConfigurationComponent.OnClose = () =>
            {
                OnCloses();
                _uiManager.DestroyPage<PlayerConfigurationPage>();
            };
            OnClickExitButtonHandler();
        }

        private void OnClickCreateFSXLivePlayerButtonHandler()
        {
            // This page is closed first; the signup page receives the current player, which is
            // null when a new player is being added.
            OnClickExitButtonHandler();
            CreateFsxLivePlayerPage page = _uiManager.CreatePage<CreateFsxLivePlayerPage>();
            page.SetActive(true, new PlayerUiData
            {
                player = _player
            });
        }

        private void OnClickExitButtonHandler()
        {
            _uiManager.DestroyPage<LoginCreatePlayerPage>();
        }

        /// <summary>
        /// Reinitialises the pool, then resizes the list of taken items to the number of online
        /// players once the fetch completes.
        /// </summary>
        private void OnCloses()
        {
            _playerPoolingController.InitializePool();
            FetchFSXLivePlayersAsync();
        }

        /// <summary>
        /// Because this is async void, the pool is resized whenever the fetch returns, and callers
        /// have nothing to await. The amount is online players minus items held; for example, 7
        /// players and 4 items asks for 3 more.
        /// </summary>
        private async void FetchFSXLivePlayersAsync()
        {
            List<FsxLivePlayer<PerformanceSession, PerformanceShot>> fsxLivePlayers = await _dataSystemFacade.FetchFSXLivePlayersWithoutSessions();
            PopulatePool(fsxLivePlayers.Count - _poolables.Count);
        }

        /// <summary>
        /// A positive amount takes that many items from the pool and keeps each one returned. A
        /// negative amount hands items back starting from the end of the list: with five items and
        /// -2, the loop returns items 4 and 3 and stops when index reaches -2, leaving three. Zero
        /// does nothing.
        /// </summary>
        private void PopulatePool(int amountNeeded)
        {
            if (amountNeeded > 0)
            {
                var poolables = _playerPoolingController.GetPoolables(amountNeeded);
                
                for (int i = 0; i < poolables.Count; ++i)
                {
                    _poolables.Add(poolables[i]);
                }
            }
            else if (amountNeeded < 0)
            {
                int index = 0;
                int at = _poolables.Count-1;
                
                while(index > amountNeeded)
                {
                    _playerPoolingController.AddPoolable(_poolables[at]);
                    _poolables.RemoveAt(at);
                    at--;
                    index--;
                }
            }
        }

        /// <summary>
        /// Both fields are checked and given an Error or Normal state on every call, so each shows
        /// its own status even when the other is empty; the result is true only when neither is
        /// empty.
        /// </summary>
        private bool CheckLoginData()
        {
            bool usernameIsEmpty = string.IsNullOrEmpty(_loginInput.text);
            bool passwordIsEmpty = string.IsNullOrEmpty(_passwordInput.text);

            if (usernameIsEmpty)
            {
                _loginInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Error);
                Logger.LogWarning("Input text for username is empty on login screen");
            }
            else
            {
                _loginInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Normal);
            }

            if (passwordIsEmpty)
            {
                _passwordInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Error);
                Logger.LogWarning("Input text for password is empty on login screen");
            }
            else
            {
                _passwordInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Normal);
            }

            if (passwordIsEmpty || usernameIsEmpty)
            {
                return false;
            }

            return true;
        }

        private void ShowHidePassword()
        {

            _showingPassword = !_showingPassword;
            _passwordInput.contentType = _showingPassword ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
            // Sprite 0 is shown while the password is visible and sprite 1 while it is hidden, so
            // the array needs at least two entries.
            _showPasswordButton.GetComponent<Image>().sprite = _showingPassword ? _showPasswordButtonSprites[0] : _showPasswordButtonSprites[1];

            _passwordInput.ForceLabelUpdate();//THIS FIXES FORCED * UPDATE    


        }

        /// <summary>
        /// Prefers the player chosen in PlayerSelectionComponent and falls back to the data
        /// system's active player.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> GetPlayerFromSelection()
        {
            if (PlayerSelectionComponent.SelectedPlayer != null)
            {
                return PlayerSelectionComponent.SelectedPlayer;
            }

            // defualt behavior 
            return _dataSystemFacade.GetActivePlayer();
        }

        private IEnumerator ToggleInputFields(TMP_InputField input)
        {
            // Waits until the end of the frame, so the field is activated only after the rest of
            // this frame's updates.
            yield return new WaitForEndOfFrame();
            input.ActivateInputField();
            input.Select();
        }

        /// <summary>
        /// Unlike the GetPlayerInfo error path, this also shows the error message text.
        /// </summary>
        private void ProcessFailedLoginAttempt()
        {
            _loginInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Error);
            _passwordInput.GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Error);
            _errorMessageText.gameObject.SetActive(true);

            _loadingObject.SetActive(false);
            _currentlyCreatingPlayer = false;
        }
    }
}
