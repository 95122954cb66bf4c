/*
 * Drives the licensing login form: the typed username and password are kept in fields that input
 * listeners update, and Next checks internet connectivity, requests an auth token and turns the
 * outcome into an error message or a license lookup. The license lookup sorts unexpired licenses
 * by status, stores the lists on the LicensingController, picks a scenario and switches the
 * LicensingPageComponent to the matching panel. When a license is available, it activates the
 * first one. Sign-up runs the same login path again with the new account's credentials. The error
 * text acts as a support link only after a failed connectivity check.
 */
using System;
using System.Threading.Tasks;
using SytaTra.Exceptions;
using SytaTra.Models.Licensing;
using Zenlanix.Components.Popups;
using Zenlanix.Components.UI;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class LicensingLoginPanel : MonoBehaviour
{
    [SerializeField]
    private Button _nextButton;

    [SerializeField]
    private Button _signUpButton;

    [SerializeField]
    private Button _showPasswordButton;

    [SerializeField]
    private Button _forgotPasswordButton;

    [SerializeField]
    private InputFieldWithStates _usernameInputState;

    [SerializeField]
    private InputFieldWithStates _passwordInputState;

    /// <summary>
    /// Set by Zenject in Constructor, not serialized; FindScenario also stores the computed license
    /// lists on it.
    /// </summary>
    private LicensingController _licensingController;

    [SerializeField]
    private LicensingPageComponent _licensingPageComponent;

    [SerializeField]
    private Sprite[] _showPasswordButtonSprites;

    [SerializeField]
    private TMP_InputField _usernameInput;

    [SerializeField]
    private TMP_InputField _passwordInput;

    [SerializeField]
    private TMP_Text _errorMessageText;

    /// <summary>
    /// Starts at UsernameInput, the enum default, so the first Tab press moves focus to the
    /// password field.
    /// </summary>
    private FocusedInput _focusedInput;

    private IUiManager _uiManager;

    private bool _isShowingPassword;

    /// <summary>
    /// _password and _username change only through the onValueChanged listeners added in Awake, so
    /// they hold whatever text the fields last reported.
    /// </summary>
    private string _password;

    private string _username;

    private EventTrigger.Entry downClick;

    /// <summary>
    /// True only after the last Next press failed its connectivity check; the same text element
    /// also shows credential and unknown errors, and the link must not open for those.
    /// </summary>
    private bool _isNoConnection;

    private const string SignUpUrl = "https://signup.example/?register=true";

    private const string SupportURL = "http://support.example/contact-support";

    private const string NoInternetErrorMessage = "Please connect to Wi-Fi or contact our <color=#3689BF>support team</color>";

    private const string InvalidCredentialsErrorMessage = "INCORRECT USERNAME/PASSWORD";

    private const string UnknownErrorMessage = "AN UNKNOWN ERROR HAS OCCURRED";

    private const string BadConnectionErrorMessage = "PLEASE CHECK YOUR INTERNET CONNECTION AND TRY AGAIN";

    private IMainMenuController _mainMenuController;

    private PlayerRepository _playerRepository;

    [Inject]
    private void Constructor(IUiManager uiManager, PlayerRepository playerRepository, LicensingController licensingController, InjectionCoordinator injectionCoordinator)
    {
        _playerRepository = playerRepository;
        _uiManager = uiManager;
        _licensingController = licensingController;
        // _mainMenuController is assigned only when the coordinator invokes Injection, not during
        // this call.
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }

    private void Injection(IMainMenuController controller)
    {
        _mainMenuController = controller;
    }

    private void OnValidate()
    {
        // Flags unassigned references in the editor; _licensingPageComponent is checked in Awake
        // instead.
        new UnityEngine.Object[]
        {
            _nextButton,
            _signUpButton,
            _showPasswordButton,
            _forgotPasswordButton,
            _usernameInputState,
            _passwordInputState,
            _usernameInput,
            _passwordInput,
            _errorMessageText
        }.HandleNullChecks();

        // ToggleShowPassword reads indexes 0 and 1, so this array needs at least two entries.
        _showPasswordButtonSprites.HandleNullChecks();
    }

    private void Awake()
    {
        new UnityEngine.Object[] { _licensingPageComponent }.HandleNullChecks();
        _usernameInput.onValueChanged.AddListener(value => OnUsernameInputUpdate(value));
        _passwordInput.onValueChanged.AddListener(value => OnPasswordInputUpdate(value));

        // The click handler awaits the whole login flow; AddTo ties each button subscription to
        // this component's lifetime.
        _nextButton.OnClickAsObservable().Subscribe(async () => await OnNextButtonClickAsync()).AddTo(this);
        _signUpButton.OnClickAsObservable().Subscribe(OpenSignup).AddTo(this);
        _showPasswordButton.OnClickAsObservable().Subscribe(ToggleShowPassword).AddTo(this);
        _forgotPasswordButton.OnClickAsObservable().Subscribe(HandleOnClickForgotPassword).AddTo(this);
        // The EventTrigger is added at runtime so a pointer press on the error text can act as the
        // support link; downClick is kept so OnDestroy can clear its listener.
        EventTrigger eventTrigger = _errorMessageText.gameObject.AddComponent<EventTrigger>();
        downClick = new EventTrigger.Entry();
        downClick.eventID = EventTriggerType.PointerDown;
        downClick.callback.AddListener(OnClickSupportLink);
        eventTrigger.triggers.Add(downClick);
        // Start with the error hidden and both fields in the Normal state.
        ResetErrorItems();
    }

    private void Update()
    {
        HandleInputFocusSwitching();
    }

    private void OnEnable()
    {
        _usernameInput.Select();
        _usernameInput.text = string.Empty;
        _passwordInput.text = string.Empty;
        // Switches the shared header to the default layout with a dropdown that has no sign-out
        // entry while this panel is visible.
        _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>()
            .UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.Default,
                DropDownPanel.DropdownType.DefaultNoSignOut);
    }

    private void OnDestroy()
    {
        _usernameInput.onValueChanged.RemoveAllListeners();
        _passwordInput.onValueChanged.RemoveAllListeners();
        downClick.callback.RemoveAllListeners();
    }

    private async Task OnNextButtonClickAsync()
    {
        // Each attempt starts by clearing the previous error and the no-connection flag.
        ResetErrorItems();
        _isNoConnection = false;
        _licensingPageComponent.LoadingObjectSetActive(true);

        try
        {
            // Any exception from the connectivity check counts as no connection: the no-internet
            // message is shown, the support link becomes active and the login request is skipped.
            await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
        }
        catch
        {
            _isNoConnection = true;
            ShowErrorMessage(NoInternetErrorMessage);
            _licensingPageComponent.LoadingObjectSetActive(false);
            return;
        }

        // Exceptions escaping the login flow, such as a failed license request or activation, are
        // only logged, so the loading indicator is still hidden below.
        try
        {
            await HandleLoginResponse();
        }
        catch (Exception exception)
        {
            Logger.LogError(exception);
        }

        _licensingPageComponent.LoadingObjectSetActive(false);
    }

    private void OnUsernameInputUpdate(string value)
    {
        _username = value;
    }

    private void OnPasswordInputUpdate(string value)
    {
        _password = value;
    }

    private void HandleInputFocusSwitching()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Tab alternates between the two fields: UsernameInput goes to PasswordInput and
            // PasswordInput goes back.
            _focusedInput = _focusedInput == FocusedInput.UsernameInput ? FocusedInput.PasswordInput : FocusedInput.UsernameInput;

            switch (_focusedInput)
            {
                case FocusedInput.UsernameInput:
                    _usernameInput.Select();
                    break;
                case FocusedInput.PasswordInput:
                    _passwordInput.Select();
                    break;
                default:
                    Logger.LogError($"Unhandled focused input: {_focusedInput}");
                    break;
            }
        }
    }

    private void ToggleShowPassword()
    {
        _isShowingPassword = !_isShowingPassword;
        // Standard shows plain text and Password masks it; ForceLabelUpdate redraws the text
        // already typed with the new content type.
        _passwordInput.contentType = _isShowingPassword ? TMP_InputField.ContentType.Standard : TMP_InputField.ContentType.Password;
        // Sprite 0 is shown while the password is visible, sprite 1 while it is masked.
        _showPasswordButton.GetComponent<Image>().sprite = _isShowingPassword ? _showPasswordButtonSprites[0] : _showPasswordButtonSprites[1];
        _passwordInput.ForceLabelUpdate();
    }

    private void OpenSignup()
    {
        CreateFsxLivePlayerPage signUpPage = _uiManager.CreatePage<CreateFsxLivePlayerPage>(null);
        signUpPage.SetActive(true, new PlayerUiData());
        // The handler fills both fields, which updates _username and _password through the
        // listeners, then runs the same login flow as the Next button.
        signUpPage.OnUserCreatedAndLogin += async (email, password) =>
        {
            _usernameInput.text = email;
            _passwordInput.text = password;
            await OnNextButtonClickAsync();
        };

        signUpPage.HideBackButton();
    }

    private void HandleOnClickForgotPassword()
    {
        _uiManager.CreatePage<ResetPasswordPage>(null).SetActive(true);
        // Hides this panel while the reset page is shown.
        gameObject.SetActive(false);
    }

    private void ShowErrorMessage(string message)
    {
        // The message is looked up through LanguageProcessor.GetString before display, then shown
        // in red.
        _errorMessageText.text = LanguageProcessor.GetString(message);
        _errorMessageText.color = Color.red;
        _errorMessageText.gameObject.SetActive(value: true);
    }

    private void ResetErrorItems()
    {
        _errorMessageText.gameObject.SetActive(value: false);
        _usernameInputState.SetState(InputFieldWithStates.InputFieldState.Normal);
        _passwordInputState.SetState(InputFieldWithStates.InputFieldState.Normal);
    }

    private async Task HandleLoginResponse()
    {
        // authToken stays default if the request throws; it is read only when the response is Ok.
        Guid authToken = default(Guid);
        AuthTokenResponse authTokenResponse;
        try
        {
            authToken = await _licensingController.GetAuthTokenAsync(_username, _password);
            authTokenResponse = AuthTokenResponse.Ok;
        }
        catch (Exception exception)
        {
            // Any failure clears the controller's data first; the exception type then selects the
            // response, with UnknownErrorException mapped to InvalidCredentials and unrecognised
            // types to Unknown.
            _licensingController.ClearData();
            if (exception is UnknownErrorException)
            {
                authTokenResponse = AuthTokenResponse.InvalidCredentials;
            }
            else if (exception is InvalidPasswordException)
            {
                authTokenResponse = AuthTokenResponse.InvalidPassword;
            }
            else
            {
                authTokenResponse = AuthTokenResponse.Unknown;
            }
        }
        // Errors from license setup or the player info request are logged but do not stop the
        // switch below, so the license lookup still runs after a token was received.
        try
        {
            if (authTokenResponse == AuthTokenResponse.Ok)
            {
                _licensingController.PlayerLicenseSetup(authToken, _username, _password, false);
                _playerRepository.GetPlayerInfo(_username, _password); 
            } 
        }
        catch (Exception e)
        {
            Logger.LogError(e);
        }
        switch (authTokenResponse)
        {
            case AuthTokenResponse.Ok:
                {
                    // The list fetched with true decides the scenario; the list fetched with false
                    // is only stored as ActivatedPFELicensesList.
                    System.Collections.Generic.List<UserLicensesResponse> response = await _licensingController.GetUserLicensesAsync(true);
                    System.Collections.Generic.List<UserLicensesResponse> userLicensesPFE = await _licensingController.GetUserLicensesAsync(false);
                    _licensingController.ActivatedPFELicensesList = userLicensesPFE;

                    // A null response leaves the current panel unchanged; the caller still hides
                    // the loading indicator.
                    if (response != null)
                    {
                        LicensingPageComponent.Scenario scenario = FindScenario(response);
                        switch (scenario)
                        {
                            case LicensingPageComponent.Scenario.NoLicenses:
                                NoLicenses();
                                break;
                            case LicensingPageComponent.Scenario.NoLicensesAvailable:
                                NoLicensesAvailable();
                                break;
                            case LicensingPageComponent.Scenario.AtLeastOneLicenseAvailable:
                                await AtLeastOneLicenseAvailableAsync();
                                break;
                            default:
                                Logger.LogError($"Unhandled scenario: {scenario}");
                                break;
                        }
                    }
                    break;
                }
            // InvalidPassword and InvalidCredentials get identical handling: one message and both
            // fields in the Error state.
            case AuthTokenResponse.InvalidPassword:
            case AuthTokenResponse.InvalidCredentials:
                ShowErrorMessage(InvalidCredentialsErrorMessage);
                _usernameInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                _passwordInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                break;
            case AuthTokenResponse.Unknown:
            default:
                ShowErrorMessage(UnknownErrorMessage);
                _usernameInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                _passwordInputState.SetState(InputFieldWithStates.InputFieldState.Error);
                break;
        }
    }

    /// <summary>
    /// Skips expired licenses, sorts the rest by status and picks a scenario where any available
    /// license outranks activated ones. Example: one expired Available, one Activated and one
    /// Available license give one entry in each list and AtLeastOneLicenseAvailable; the Activated
    /// one alone gives NoLicensesAvailable; an empty or fully expired list gives NoLicenses.
    /// Licenses with any other status are logged and counted in neither list.
    /// </summary>
    private LicensingPageComponent.Scenario FindScenario(System.Collections.Generic.List<UserLicensesResponse> response)
    {
        var activatedLicensesList = new System.Collections.Generic.List<UserLicensesResponse>();
        var availableLicensesList = new System.Collections.Generic.List<UserLicensesResponse>();
        for (int i = 0; i < response.Count; i++)
        {
            UserLicensesResponse license = response[i];
            if (_licensingController.IsLicenseExpired(license.Expiration))
            {
                continue;
            }

            switch (license.LicenseStatus)
            {
                case "Activated":
                    activatedLicensesList.Add(license);
                    break;
                case "Available":
                    availableLicensesList.Add(license);
                    break;
                default:
                    Logger.LogError("Unhandled license status: " + license.LicenseStatus);
                    break;
            }
        }

        // Stored before returning so AtLeastOneLicenseAvailableAsync can read
        // AvailableLicensesList.
        _licensingController.ActivatedLicensesList = activatedLicensesList;
        _licensingController.AvailableLicensesList = availableLicensesList;
        if (availableLicensesList.Count > 0)
        {
            return LicensingPageComponent.Scenario.AtLeastOneLicenseAvailable;
        }
        else if (activatedLicensesList.Count > 0)
        {
            return LicensingPageComponent.Scenario.NoLicensesAvailable;
        }
        else
        {
            return LicensingPageComponent.Scenario.NoLicenses;
        }
    }

    private void NoLicenses()
    {
        _licensingPageComponent.CurrentScenario = LicensingPageComponent.Scenario.NoLicenses;
        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.NoLicenses);
    }

    private void NoLicensesAvailable()
    {
        _licensingPageComponent.CurrentScenario = LicensingPageComponent.Scenario.NoLicensesAvailable;
        // In this scenario the user holds only activated licenses, so the ActivatedLicenses panel
        // is shown.
        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.ActivatedLicenses);
    }

    /// <summary>
    /// Activates AvailableLicensesList[0] as FSXPro, which relies on FindScenario having stored a
    /// non-empty available list. The Success panel appears only after activation completes; an
    /// exception skips it and propagates to OnNextButtonClickAsync, which logs it.
    /// </summary>
    private async Task AtLeastOneLicenseAvailableAsync()
    {
        _licensingPageComponent.CurrentScenario = LicensingPageComponent.Scenario.AtLeastOneLicenseAvailable;
        _licensingPageComponent.LoadingObjectSetActive(true);
        await _licensingController.ActivateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro, _licensingController.AvailableLicensesList[0].LicenseKey);
        _licensingPageComponent.LoadingObjectSetActive(false);
        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.Success);
    }

    private void OnClickSupportLink(BaseEventData baseEventData)
    {
        if (_isNoConnection)
        {
            Application.OpenURL(SupportURL);
        }
    }

    /// <summary>
    /// Outcome of the token request, derived in HandleLoginResponse from whether it threw and which
    /// exception type it threw.
    /// </summary>
    private enum AuthTokenResponse
    {
        Ok,
        InvalidPassword,
        InvalidCredentials,
        Unknown
    }

    private enum FocusedInput
    {
        UsernameInput,
        PasswordInput
    }
}
