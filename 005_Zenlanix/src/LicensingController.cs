using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix.Data.Encryption;
using Zenlanix.EventSystem;
using Zenlanix.FSXProLicensing;
using Zenlanix.Networking;
using Zenlanix.Tools;
using Zenlanix.Workflows;
using SelmeDex;
using SegmentAnalytics;
using Zenject;

using UnityEngine;
using SytaTra.Exceptions;
using SytaTra.Models.Account;
using SytaTra.Models.Licensing;
using Logger = Zenlanix.Tools.Logger;

public class LicensingController {
    public enum ActivateLicenseSoftwareType {
        FSXPro,
        SignatureFit,
    }
    
    
    public bool CurrentlyValidating {
        get => _currentlyValidating;
        set => _currentlyValidating = value;
    }
    
    private AnalyticsCoordinator _analyticsCoordinator;

    private ClientLicense _clientLicense = new ClientLicense();
    private DeactivateLicenseRequest _deactivateLicenseRequest = new DeactivateLicenseRequest();
    private Guid _authToken;
    private EncryptionController _encryptionController = new EncryptionController();
    private LicensingFacade _licensingFacade = new LicensingFacade(Routing.GetEnvironment());
    private bool _currentlyValidating;
    private const bool _debugIsSignatureFit = true;
    private const int DaysOfflineAllowed = 45;
    private string _machineInfo;
    
    private const string FSXProSoftwareType = "FSX Pro";
    private const string PerformanceFittingEnterpriseSoftwareType = "Performance Fitting Enterprise";
    private const string SignatureFitSoftwareType = "Signature Fit";
    private const string PlayerPrefsIsLoggedInWithDeviceKey = "isloggedinwithdevice";
    private const string LeftHandednessKey = "left";
    private const string RightHandednessKey = "right";
    private const string ReponseRightHandedness = "R";
    private const string UnauthorizedTokenMessage = "Unauthorized";

    public List<UserLicensesResponse> ActivatedLicensesList = new List<UserLicensesResponse>();
    public List<UserLicensesResponse> AvailableLicensesList = new List<UserLicensesResponse>();
    public List<UserLicensesResponse> ActivatedPFELicensesList = new List<UserLicensesResponse>();
    public const string StatusAvailable = "Available";
    public const string StatusActivated = "Activated";

    private DataSystemFacade _dataSystemFacade;

    public LicensingController(DataSystemFacade dataSystemFacade) {
        
        _machineInfo = _licensingFacade.GetMachineInfoXML();
        _clientLicense.SoftwareType = FSXProSoftwareType;
        _clientLicense.MachineInfo = _machineInfo;
        _clientLicense.SoftwareVersion = Application.version;
        _dataSystemFacade = dataSystemFacade;
    }

    [Inject]
    private void Inject(AnalyticsCoordinator analyticsCoordinator) {
        _analyticsCoordinator = analyticsCoordinator;
    }

    #region License methods
    
    public async Task<bool> ValidateLicenseAsync(ActivateLicenseSoftwareType softwareType, string optionalKey = "") {
        CurrentlyValidating = true;

        var clientLicense = new ClientLicense();
        clientLicense.SoftwareType = (softwareType == ActivateLicenseSoftwareType.FSXPro ? FSXProSoftwareType : SignatureFitSoftwareType);
        clientLicense.MachineInfo = _licensingFacade.GetMachineInfoXML();
        clientLicense.SoftwareVersion = Application.version;

        if ((softwareType == ActivateLicenseSoftwareType.FSXPro && string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey))) || 
            (softwareType == ActivateLicenseSoftwareType.SignatureFit && string.IsNullOrEmpty(optionalKey))) {
            CurrentlyValidating = false; 
            return false;
        }

        var isOnline = true;
        try {
            await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
        }
        catch {
            isOnline = false;
        }

        if (!string.IsNullOrEmpty(optionalKey)) {
            clientLicense.LicenseKey = optionalKey;
            _clientLicense.LicenseKey = optionalKey;
        }
        else if (softwareType == ActivateLicenseSoftwareType.FSXPro) {
            clientLicense.LicenseKey = PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey);
            _clientLicense.LicenseKey = clientLicense.LicenseKey;
        }
        else if (softwareType == ActivateLicenseSoftwareType.SignatureFit) {
            clientLicense.LicenseKey = PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey);
            _clientLicense.LicenseKey = clientLicense.LicenseKey;
        }

        DateTime? expiration = null;
        DateTime? lastOnline = null;
        
        if (softwareType == ActivateLicenseSoftwareType.FSXPro) {
            // FSXPro function
            var expirationTicks = PlayerPrefs.GetString(PlayerPrefsKeys.ExpirationKey);
            var lastOnlineTicks = PlayerPrefs.GetString(PlayerPrefsKeys.LastOnlineKey);
            
            SetDatesToCheck(expirationTicks, lastOnlineTicks, out expiration, out lastOnline);
        }
        else if (softwareType == ActivateLicenseSoftwareType.SignatureFit) {
            // Signature Fit function
            clientLicense.SoftwareType = SignatureFitSoftwareType;
            
            var expirationTicks = PlayerPrefs.GetString(PlayerPrefsKeys.PFEExpirationKey);
            var lastOnlineTicks = PlayerPrefs.GetString(PlayerPrefsKeys.PFELastOnlineKey);
            
            SetDatesToCheck(expirationTicks, lastOnlineTicks, out expiration, out lastOnline);
        }
        
        var authToken = isOnline ? await GetAuthTokenAsync() : Guid.Empty;
        bool isLicenseValid;
        
        try {
            var result = await TryValidateLicenseAsync(authToken, clientLicense, isOnline, expiration, lastOnline, DaysOfflineAllowed);
            isLicenseValid = result.Item1;

            if (isLicenseValid && softwareType == ActivateLicenseSoftwareType.FSXPro) {
                if (isOnline) {
                    PlayerPrefs.SetString(PlayerPrefsKeys.LastOnlineKey, result.Item2.ServerUTC.Ticks.ToString());
                }

                if (result.Item2.Expiration == null) {
                    PlayerPrefs.SetString(PlayerPrefsKeys.ExpirationKey, result.Item2.Expiration.ToString());
                }
                else {
                    PlayerPrefs.SetString(PlayerPrefsKeys.ExpirationKey, result.Item2.Expiration.Value.Ticks.ToString());
                }

                PlayerPrefs.SetString(PlayerPrefsKeys.TrackingIDKey, result.Item2.TrackingID);
            }

            if (isLicenseValid && softwareType == ActivateLicenseSoftwareType.SignatureFit) {
                if (result.Item2.LicenseKey != null) {
                    if (isOnline) {
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFELastOnlineKey, result.Item2.ServerUTC.Ticks.ToString());
                    }

                    if (result.Item2.Expiration == null) {
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, result.Item2.Expiration.ToString());
                    }
                    else {
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, result.Item2.Expiration.Value.Ticks.ToString());
                    }

                    PlayerPrefs.SetString(PlayerPrefsKeys.PFETrackingIDKey, result.Item2.TrackingID);
                    PlayerPrefs.SetString(PlayerPrefsKeys.PFELicenseKeyKey, result.Item2.LicenseKey);
                }
            }
        }
        catch (Exception e) {
#if UNITY_EDITOR && DEVELOPMENT_BUILD
            Logger.Log("[License] It was not possible to verify the license: " + e.Message, Logger.LogPrefixEnum.License);
#endif
            CurrentlyValidating = false;
            return false;
        }

        CurrentlyValidating = false;
        return isLicenseValid;
    }
    
    

    public async Task<bool> DeactivateLicenseAsync(string licenseKey) {
        _deactivateLicenseRequest.LicenseKey = licenseKey;
        DeactivateLicenseResponse result;

        var authToken = await GetAuthTokenAsync();
        try {
            result = await TryDeactivateLicenseAsync(authToken, _deactivateLicenseRequest);
            if (result != null) {
                return result.Success;
            }
        }
        catch (Exception e) {
#if UNITY_EDITOR && DEVELOPMENT_BUILD
            Logger.LogError("[License] It was not possible to deactivate the license: " + e.Message, Logger.LogPrefixEnum.License);
#endif
            Logger.LogError(e);
        }

        return false;
    }

    public async Task<bool> ActivateLicenseAsync(ActivateLicenseSoftwareType softwareType, string licenseKey) {
        switch (softwareType) {
            case ActivateLicenseSoftwareType.FSXPro:
                _clientLicense.SoftwareType = FSXProSoftwareType;
                break;
            case ActivateLicenseSoftwareType.SignatureFit:
                _clientLicense.SoftwareType = SignatureFitSoftwareType;
                break;
            default:
                Logger.LogError($"Unsupported license activation type: {softwareType}");
                return false;
        }
        _clientLicense.LicenseKey = licenseKey;
        
        var authToken = await GetAuthTokenAsync();
        try {
            LicenseResult result = await TryActivateLicenseAsync(authToken, _clientLicense);
            if (result != null) {
                switch (softwareType) {
                    case ActivateLicenseSoftwareType.FSXPro:
                        PlayerPrefs.SetString(PlayerPrefsKeys.LastOnlineKey, result.ServerUTC.ToString());
                        PlayerPrefs.SetString(PlayerPrefsKeys.LicenseKeyKey, result.LicenseKey);
                        PlayerPrefs.SetString(PlayerPrefsKeys.TrackingIDKey, result.TrackingID);
                        PlayerPrefs.SetString(PlayerPrefsKeys.ExpirationKey, result.Expiration.ToString());
                        return true;
                    case ActivateLicenseSoftwareType.SignatureFit:
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFELastOnlineKey, result.ServerUTC.ToString());
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFELicenseKeyKey, result.LicenseKey);
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFETrackingIDKey, result.TrackingID);
                        PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, result.Expiration.ToString());
                        EventManager.Instance.Invoke<OnUpdateLicenseForPFE>();
                        return true;
                }
                
            }
        }
        catch (Exception e) {
#if UNITY_EDITOR && DEVELOPMENT_BUILD
            Logger.LogError("[License] It was not possible to activate the license: " + e.Message, Logger.LogPrefixEnum.License);
#endif
            Logger.LogError(e);
        }

        return false;
    }

    public async Task<List<UserLicensesResponse>> GetUserLicensesAsync(bool isRegularLicense = true) {
        var authToken = await GetAuthTokenAsync();

        try {
            var result = await TryGetUserLicensesAsync(authToken, status: null, softwareType: isRegularLicense ? FSXProSoftwareType : SignatureFitSoftwareType);
            return result;
        }
        catch (Exception e) {
#if UNITY_EDITOR && DEVELOPMENT_BUILD                                
            Logger.LogError("[License] It was not possible to load licenses: " + e.Message, Logger.LogPrefixEnum.License);
#endif  
            Logger.LogError(e);
        }
       
        return null;
    }
    
    public void ClearData() {
        PlayerPrefs.SetString(PlayerPrefsKeys.UsernameKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.PasswordKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.LicenseKeyKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.ExpirationKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.TrackingIDKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.PFELicenseKeyKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.PFETrackingIDKey, null);
        PlayerPrefs.SetString(PlayerPrefsKeys.PFELastOnlineKey, null);
        _authToken = new Guid();
    }

    /// <summary>
    /// This method is used to verify if a given license is expired or not
    /// </summary>
    /// <param name="expirationDate"></param>
    /// <returns>True if expired or false if not expired date or not expired</returns>
    public bool IsLicenseExpired(DateTime? expirationDate) {
        return expirationDate != null && expirationDate < DateTime.UtcNow;
    }
    #endregion
    #region Authorization

    /// <summary>
    /// Returns an existing auth token if available. Otherwise requests a new token.
    /// </summary>
    /// <returns></returns>
    public async Task<Guid> GetAuthTokenAsync(string username = "", string password = "") {
        if (_authToken != Guid.Empty) {
            return _authToken;
        }
        return await ResetAuthTokenAsync(username, password);
    }

    public void PlayerLicenseSetup(Guid token, string username, string password, bool isLoggedInWithDevice) {
        PlayerPrefs.SetString(PlayerPrefsKeys.UsernameKey, username);
        PlayerPrefs.SetString(PlayerPrefsKeys.PasswordKey, _encryptionController.EncryptString(password));
        
        GenerateStudentPlayer(username, password);

        if (isLoggedInWithDevice) {
            PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 0);
        }
        else {
            PlayerPrefs.SetInt(PlayerPrefsIsLoggedInWithDeviceKey, 0);
        }
        PlayerPrefs.SetInt(PlayerPrefUtils.Pref.LogOut.ToString(), 0);
    }

    private void GenerateStudentPlayer(string username, string password) {
        ServiceLocator.Instance.NetworkManager.Login(username, password, (login, authToken) => {
            UnityMainThreadDispatcher.Instance().Enqueue(() => GetPlayerInfo(login, password, authToken));
        }, error => {
            Logger.LogError($"Unable to login with the user [{username}] on this server environment: {Routing.GetEnvironment()}. The following error was generated: {error}");
        });
    }

    private void GetPlayerInfo(string username, string password, string authToken) {
        ServiceLocator.Instance.NetworkManager.GetPlayerInfo(username, authToken, (playerInfoResult, token) => {
            UnityMainThreadDispatcher.Instance().Enqueue(async () => {
                var loggedInPlayer = await _dataSystemFacade.FetchPlayerByUsernameAsync(playerInfoResult.Username);

                _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Identify, playerInfoResult.UserGuid.ToString(), new AnalyticsIdentifyLoginData() {
                    name = playerInfoResult.FullName,
                    first_name = playerInfoResult.FirstName,
                    last_name = playerInfoResult.LastName,
                    username = playerInfoResult.Username,
                    email = playerInfoResult.Email
                });

                CreateOrEditPlayer(playerInfoResult, password, token, loggedInPlayer);
            });
        }, null);
    }

    private void CreateOrEditPlayer(GetUserInfoResult response, string password, string authToken, FsxLivePlayer<PerformanceSession, PerformanceShot> targetPlayer) {
        UnityMainThreadDispatcher.Instance().Enqueue(async () => {
            string username = response.Username;

            if (targetPlayer == null) {
                await _dataSystemFacade.CreatePlayer(username);
                targetPlayer = _dataSystemFacade.GetActivePlayer();
            }

            if (targetPlayer.Info == null) {
                targetPlayer.Info = new GetInfoResponse();
            }
            targetPlayer.IsOnlineAccount = true;
            targetPlayer.FSXLiveUsername = username;
            targetPlayer.playerName = username;
            targetPlayer.Info.FirstName = response.FirstName;
            targetPlayer.Info.LastName = response.LastName;
            targetPlayer.Info.Email = response.Email;
            targetPlayer.Info.PhoneNumber = "";
            targetPlayer.authToken = authToken;
            targetPlayer.Info.Handedness = response.Handedness == ReponseRightHandedness || response.Handedness == null ? RightHandednessKey : LeftHandednessKey;
            targetPlayer.RightHanded = response.Handedness == ReponseRightHandedness || response.Handedness == null;
            targetPlayer.RememberMe = true;

            // rember me
            if (targetPlayer.RememberMe) {
                targetPlayer.Password = _encryptionController.EncryptBytes(System.Text.Encoding.ASCII.GetBytes(password), System.Text.Encoding.ASCII.GetBytes(_encryptionController.GetKey(false)));
            }

            PlayerSelectionComponent.SelectedPlayer = targetPlayer;
            
            try {
                _dataSystemFacade.UpdatePlayer(targetPlayer);
            }
            catch (Exception e) {
                Logger.LogWarning($"Exception on update player e {e}");
            }

            _dataSystemFacade.SetActivePlayer(targetPlayer, true);
        });
    }

    private async Task<Guid> ResetAuthTokenAsync(string username = "", string password = "") {

        string loginUsername, loginPassword;
        if (username == string.Empty && password == string.Empty) {
            loginUsername = PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey);
            loginPassword = _encryptionController.DecryptString(PlayerPrefs.GetString(PlayerPrefsKeys.PasswordKey));
        }
        else {
            loginUsername = username;
            loginPassword = password;
        }
        _authToken = await _licensingFacade.GetUserTokenAsync(loginUsername, loginPassword);
        return _authToken;
    }

    #endregion
    #region API Calls with retries

    private async Task<(bool, LicenseResult)>TryValidateLicenseAsync(Guid authToken, ClientLicense clientLicense, bool isOnline, DateTime? expiration, DateTime? lastOnline, int daysOfflineAllowed) {
        try {
            return await _licensingFacade.ValidateLicenseAsync(authToken, clientLicense, isOnline, expiration, lastOnline, daysOfflineAllowed);
        }
        catch (Exception e) {
            if (e is UnknownErrorException && e.ToString().Contains(UnauthorizedTokenMessage)) {
                var newAuthToken = await ResetAuthTokenAsync();
                return await _licensingFacade.ValidateLicenseAsync(newAuthToken, clientLicense, isOnline, expiration, lastOnline, daysOfflineAllowed);
            }

            throw;
        }
    }

    private async Task<DeactivateLicenseResponse> TryDeactivateLicenseAsync(Guid authToken, DeactivateLicenseRequest deactivateLicenseRequest) {
        try {
            return await _licensingFacade.DeactivateLicenseAsync(authToken, deactivateLicenseRequest);
        }
        catch (Exception e) {
            if (e is UnknownErrorException && e.ToString().Contains(UnauthorizedTokenMessage)) {
                var newAuthToken = await ResetAuthTokenAsync();
                return await _licensingFacade.DeactivateLicenseAsync(newAuthToken, deactivateLicenseRequest);
            }

            throw;
        }
    }

    private async Task<LicenseResult> TryActivateLicenseAsync(Guid authToken, ClientLicense clientLicense) {
        try {
            return await _licensingFacade.ActivateLicenseAsync(authToken, clientLicense);
        }
        catch (Exception e) {
            if (e is UnknownErrorException && e.ToString().Contains(UnauthorizedTokenMessage)) {
                var newAuthToken = await ResetAuthTokenAsync();
                return await _licensingFacade.ActivateLicenseAsync(newAuthToken, clientLicense);
            }

            throw;
        }
    }

    private async Task<List<UserLicensesResponse>> TryGetUserLicensesAsync(Guid authToken, string status = "", string softwareType = "") {
        try {
            return await _licensingFacade.GetUserLicensesAsync(authToken, status, softwareType);
        }
        catch (Exception e) {
            if (e is UnknownErrorException && e.ToString().Contains(UnauthorizedTokenMessage)) {
                var newAuthToken = await ResetAuthTokenAsync();
                return await _licensingFacade.GetUserLicensesAsync(newAuthToken, status, softwareType);
            }

            throw;
        }
    }

    private void SetDatesToCheck(string expirationTicks, string lastOnlineTicks, out DateTime? expiration, out DateTime? lastOnline) {
        expiration = null;
        lastOnline = null;
        
        if (DateTime.TryParse(expirationTicks, out var expirationDate)) {
            expirationTicks = expirationDate.Ticks.ToString();
        }

        if (DateTime.TryParse(lastOnlineTicks, out var lastOnlineDate)) {
            lastOnlineTicks = lastOnlineDate.Ticks.ToString();
        }

        if (!string.IsNullOrEmpty(expirationTicks)) {
            expiration = new DateTime(long.Parse(expirationTicks));
        }

        if (!string.IsNullOrEmpty(lastOnlineTicks)) {
            lastOnline = new DateTime(long.Parse(lastOnlineTicks));
        }
    }
    #endregion
}
