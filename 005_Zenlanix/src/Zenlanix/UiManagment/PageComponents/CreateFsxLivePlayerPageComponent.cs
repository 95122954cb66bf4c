/*
 * Registers a new online account from sign-up fields, or fills those fields from an existing
 * player, then writes the account onto a local player record and logs it in. Create: password
 * match check, Register, then CreateNewFSXLivePlayer, LoginCreatedPlayer, GetPlayerInfo and
 * CreateOrEditPlayer, which overwrites the record with the server's data. Each network callback
 * re-enters the main thread through UnityMainThreadDispatcher before touching Unity objects or the
 * data facade. The _isCreating flag, set by SetPlayer, is shared by every step: it decides whether
 * a local player is created first and which player GetPlayerFromSelection returns.
 */
using System;
using System.Collections;
using System.Text;
using SelmeDex;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using Assets.Scripts.Analytics.Segment;
using Zenlanix.Data.Encryption;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.Workflows;
using SegmentAnalytics;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.UiManagment.PageComponents
{
    public class CreateFsxLivePlayerPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _createButton;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _closeButton;

        /// <summary>
        /// Player passed to SetPlayer; it is only read by ClearOrSetData to prefill the fields.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> _player;
        /// <summary>
        /// Built when the create button is clicked and captured by the Register success callback.
        /// </summary>
        private SytaTra.Models.Account.RegisterParams _registerParams;

        [SerializeField] private TMP_InputField _firstNameInput;
        [SerializeField] private TMP_InputField _secondNameInput;
        [SerializeField] private TMP_InputField _userNameInput;
        [SerializeField] private TMP_InputField _passwordInput;
        [SerializeField] private TMP_InputField _confirmPasswordInput;
        [SerializeField] private TMP_InputField _emailInput;
        [SerializeField] private Toggle _handednessRightToggle;

        private EncryptionController _encryptionController = new EncryptionController();

        /// <summary>
        /// Starts true, so the page is in create mode until SetPlayer is called with a non-null
        /// player.
        /// </summary>
        private bool _isCreating = true;
        /// <summary>
        /// Index of the focused field for Tab cycling, kept within 0 to 5; 0 matches the first-name
        /// field focused in Awake.
        /// </summary>
        private int _inputIndex = 0;

        /// <summary>
        /// Local handedness values stored in player.Info.Handedness; the registration request uses
        /// "R" and "L" instead.
        /// </summary>
        private const string LeftText = "left";
        private const string RightText = "right";
        private const string ApplicationName = "FSX Pro";
        /// <summary>
        /// Both texts are keys looked up through LanguageProcessor.GetString.
        /// </summary>
        private const string ErrorTitle = "PasswordError";
        private const string ErrorMessage = "Password didn't match";
        private const string PlayerType = "FSX Live Player";

        private IUiManager _uiManager;

        /// <summary>
        /// Invoked with the email and password field texts once the local record is updated, before
        /// the login started just above it has answered.
        /// </summary>
        public Action<string, string> OnUserCreatedAndLogin;

        private DataSystem.DataSystemFacade _dataSystemFacade;
        private IAnalyticsTracking _analyticsCoordinator;

        [Inject]
        private void Constructor(IUiManager uiManager, DataSystem.DataSystemFacade dataSystemFacade, IAnalyticsTracking analyticsCoordinator)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_createButton, _backButton, _closeButton, _firstNameInput, _secondNameInput,
                _userNameInput, _passwordInput, _confirmPasswordInput, _emailInput, _handednessRightToggle);

            _createButton.onClick.AddListener(OnClickCreateFSXPlayerButtonHandler);
            _backButton.onClick.AddListener(OnClickBackButtonHandler);
            _closeButton.onClick.AddListener(OnClickCloseButtonHandler);

            // The back button is shown by default; HideBackButton is the only code here that hides
            // it.
            _backButton.gameObject.SetActive(true);

            // Focuses the first-name field once the first frame has ended.
            StartCoroutine(ToggleInputFields(_firstNameInput));
        }

        private void OnDestroy()
        {
            _createButton.onClick.RemoveAllListeners();
            _backButton.onClick.RemoveAllListeners();
            _closeButton.onClick.RemoveAllListeners();
        }

        private void OnClickCreateFSXPlayerButtonHandler()
        {
            // A password mismatch shows a localized popup and stops the flow before any network
            // call.
            if (_passwordInput.text != _confirmPasswordInput.text)
            {
                _uiManager.CreatePage<InformationPopup>().SetMessageData(LanguageProcessor.GetString(ErrorTitle), LanguageProcessor.GetString(ErrorMessage));
                return;
            }

            _registerParams = new SytaTra.Models.Account.RegisterParams()
            {
                Username = _userNameInput.text,
                FirstName = _firstNameInput.text,
                LastName = _secondNameInput.text,
                Email = _emailInput.text,
                Password = _passwordInput.text,
                Handedness = _handednessRightToggle.isOn ? "R" : "L",
                CallerApplication = ApplicationName
            };

            // The success callback re-queues onto the main thread before CreateNewFSXLivePlayer
            // reads fields and player data.
            ServiceLocator.Instance.NetworkManager.Register(_registerParams,
                () =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // The password passed on is the field text when the callback runs.
                        CreateNewFSXLivePlayer(_registerParams, _passwordInput.text);
                    });
                },
                () =>
                {
                });
        }

        private void OnClickBackButtonHandler()
        {
            // Back shows the login/create page first, then destroys this page.
            _uiManager.CreatePage<LoginCreatePlayerPage>().Show();
            _uiManager.DestroyPage<CreateFsxLivePlayerPage>();
        }

        private void OnClickCloseButtonHandler()
        {
            _uiManager.DestroyPage<CreateFsxLivePlayerPage>();
        }

        /// <summary>
        /// In edit mode the names, email, handedness and username come from the player, and the
        /// password fields keep their text; with no Info only the name and email fields are
        /// blanked. Example: Info.Handedness "right" turns the toggle on, and any other value turns
        /// it off. With no player every field is cleared.
        /// </summary>
        private void ClearOrSetData()
        {
            if (_player != null)
            {
                if (_player.Info != null)
                {
                    _firstNameInput.text = _player.Info.FirstName;
                    _secondNameInput.text = _player.Info.LastName;
                    _emailInput.text = _player.Info.Email;
                    _handednessRightToggle.isOn = _player.Info.Handedness == RightText;
                }
                else
                {
                    _firstNameInput.text = "";
                    _secondNameInput.text = "";
                    _emailInput.text = "";
                }

                _userNameInput.text = _player.playerName;
            }
            else
            {
                _firstNameInput.text = "";
                _secondNameInput.text = "";
                _userNameInput.text = "";
                _passwordInput.text = "";
                _confirmPasswordInput.text = "";
                _emailInput.text = "";
                _passwordInput.text = "";
            }
        }

        private void CreateNewFSXLivePlayer(SytaTra.Models.Account.RegisterParams registrationRequest, string password)
        {
            // The async lambda awaits CreatePlayer in create mode, so GetPlayerFromSelection runs
            // only after the new local player exists.
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {
                //Begin: Updates are done here because we need the updates right away as the rest of the work needs to reference the updated data
                if (_isCreating)
                {
                    await _dataSystemFacade.CreatePlayer(_userNameInput.text, false, false);
                }
                FsxLivePlayer<PerformanceSession, PerformanceShot> player = GetPlayerFromSelection();
                if (player.Info == null)
                {
                    player.Info = new GetInfoResponse();
                }

                player.IsOnlineAccount = true;
                player.FSXLiveUsername = _userNameInput.text;
                player.Info.FirstName = _firstNameInput.text;
                player.Info.LastName = _secondNameInput.text;
                player.Info.Email = _emailInput.text;

                player.Info.PhoneNumber = "";

                player.RememberMe = true;

                // The password is ASCII-encoded, where any non-ASCII character becomes '?', then
                // encrypted with the ASCII bytes of GetKey(false); only the encrypted bytes are
                // stored.
                byte[] passwordBytes = _encryptionController.EncryptBytes(Encoding.ASCII.GetBytes(password), Encoding.ASCII.GetBytes(_encryptionController.GetKey(false)));
                player.Password = passwordBytes;

                player.Info.Handedness = _handednessRightToggle.isOn ? RightText : LeftText;
                player.RightHanded = _handednessRightToggle.isOn;

                // A failing UpdatePlayer is logged as a warning and the flow still notifies
                // listeners and logs in.
                try
                {
                    _dataSystemFacade.UpdatePlayer(player);
                }
                catch (Exception e)
                {
                    Logger.LogWarning($"Exteption on update player e {e}");
                }

                _dataSystemFacade.CallActiveArgs();
                EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
                //End: Updates are done here because we need the updates right away as the rest of the work needs to reference the updated data

                LoginCreatedPlayer(registrationRequest);
                // Login runs on its own callbacks, so this fires and the page is destroyed without
                // waiting for it.
                OnUserCreatedAndLogin?.Invoke(_emailInput.text, _passwordInput.text);

                _uiManager.DestroyPage<CreateFsxLivePlayerPage>();
            });
        }

        /// <summary>
        /// Only edit mode with a selected player uses the selection. Example: with _isCreating true
        /// the active player is returned even if a player is selected.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> GetPlayerFromSelection()
        {
            if (PlayerSelectionComponent.SelectedPlayer != null && !_isCreating)
            {
                return PlayerSelectionComponent.SelectedPlayer;
            }
            return _dataSystemFacade.GetActivePlayer();
        }

        private void LoginCreatedPlayer(SytaTra.Models.Account.RegisterParams registrationRequest)
        {
            // Logs in with the username and password from the registration request; no failure
            // callback is given.
            ServiceLocator.Instance.NetworkManager.Login(registrationRequest.Username, registrationRequest.Password,
                (login, authToken) =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ServiceLocator.Instance.NetworkManager.AddUserAsLoggedIn(registrationRequest.Username, authToken);
                        // The login value returned by the server is passed on as the user name for
                        // the info request.
                        GetPlayerInfo(login, authToken);
                    });
                },
                null);
        }

        private void GetPlayerInfo(string userName, string authToken)
        {
            // After CreateOrEditPlayer is queued, a "Player Added - Pro" track event is sent with
            // the server's user guid.
            ServiceLocator.Instance.NetworkManager.GetPlayerInfo(userName, authToken,
                (playerInfoResult, token) =>
                {
                    //We don't need to wait until it gets processed because we don't need reference anything from the result of this.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        CreateOrEditPlayer(playerInfoResult, token, _isCreating);

                        _analyticsCoordinator.TrackAnalytics(SegmentAnalytics.AnalyticsCoordinator.TrackingMethod.Track,
                            "Player Added - Pro", new AnalyticsTrackPlayerAddedData()
                            {
                                player_type = PlayerType,
                                fsx_live_user_id = playerInfoResult.UserGuid
                            });
                    });
                },
                null);
        }

        private void CreateOrEditPlayer(SytaTra.Models.Account.GetUserInfoResult response, string authToken, bool isNew)
        {
            //We don't need to wait until it gets processed because we don't need reference anything from the result of this.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                // Applies the server's account data to the same player chosen by
                // GetPlayerFromSelection, also setting playerName and the auth token.
                FsxLivePlayer<PerformanceSession, PerformanceShot> player = GetPlayerFromSelection();
                if (player.Info == null)
                {
                    player.Info = new GetInfoResponse();
                }

                player.IsOnlineAccount = true;
                player.FSXLiveUsername = response.Username;
                player.playerName = response.Username;
                player.Info.FirstName = response.FirstName;
                player.Info.LastName = response.LastName;
                player.Info.Email = response.Email;
                player.Info.PhoneNumber = "";

                player.authToken = authToken;

                player.RememberMe = true;

                // Again encrypts the password field text, not a value from the server response.
                byte[] passwordBytes = _encryptionController.EncryptBytes(Encoding.ASCII.GetBytes(_passwordInput.text), Encoding.ASCII.GetBytes(_encryptionController.GetKey(false)));
                player.Password = passwordBytes;

                // "R" or a missing value gives right-handed; any other value, such as "L" or "",
                // gives left-handed.
                player.Info.Handedness = response.Handedness == "R" || response.Handedness == null ? RightText : LeftText;
                player.RightHanded = response.Handedness == "R" || response.Handedness == null;

                try
                {
                    _dataSystemFacade.UpdatePlayer(player);
                }
                catch (Exception e)
                {
                    Logger.LogWarning($"Exteption on update player e {e}");
                }

                _dataSystemFacade.CallActiveArgs();
                EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
                // Sends the online username to listeners of OnUpdateNetworkPlayer.
                EventManager.Instance.InvokeString<OnUpdateNetworkPlayer>(player.FSXLiveUsername);
            });
        }

        private IEnumerator ToggleInputFields(TMP_InputField input)
        {
            // Waiting for the end of the frame lets the field be activated and selected after the
            // current frame's UI work.
            yield return new WaitForEndOfFrame();
            input.ActivateInputField();
            input.Select();
        }

        public void HideBackButton()
        {
            _backButton.gameObject.SetActive(false);
        }

        public void SetPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            _player = player;
            // A null player switches to create mode and clears the fields; a non-null one switches
            // to edit mode and prefills them.
            _isCreating = player == null;
            ClearOrSetData();
        }

        /// <summary>
        /// Holding left Shift moves backward, otherwise forward, wrapping within 0 to 5 in the
        /// order first name, last name, username, email, password, confirm password. Example: 5
        /// forward gives 6, wrapped to 0, the first name; 0 backward gives -1, wrapped to 5, the
        /// confirm field.
        /// </summary>
        public void TabToggleInputFields()
        {
            if (Input.GetKey(KeyCode.LeftShift))
                _inputIndex--;
            else _inputIndex++;

            if (_inputIndex < 0) _inputIndex = 5;
            if (_inputIndex > 5) _inputIndex = 0;

            switch (_inputIndex)
            {
                case 0:
                    StartCoroutine(ToggleInputFields(_firstNameInput));
                    break;

                case 1:
                    StartCoroutine(ToggleInputFields(_secondNameInput));
                    break;

                case 2:
                    StartCoroutine(ToggleInputFields(_userNameInput));
                    break;

                case 3:
                    StartCoroutine(ToggleInputFields(_emailInput));
                    break;

                case 4:
                    StartCoroutine(ToggleInputFields(_passwordInput));
                    break;

                case 5:
                    StartCoroutine(ToggleInputFields(_confirmPasswordInput));
                    break;
            }
        }

        public GameObject GetPage()
        {
            return base.gameObject;
        }
    }
}
