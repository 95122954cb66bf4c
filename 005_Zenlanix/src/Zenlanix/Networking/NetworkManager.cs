/*
 * Connects the client to its backend services. Most public calls start a background task that
 * builds a fresh service object, awaits one request and reports through optional success and error
 * callbacks. Two calls are instead Unity coroutines that download bytes with UnityWebRequest.
 * GetService creates a new client for the current routing environment on every call, so requests
 * share no connection state. Many subscription and recommendation calls first run
 * CheckInternetConnectionAsync, which throws when no probe address answers OK. The class also
 * keeps an in-memory username-to-token list and hands session uploads to a
 * NetworkSessionSendController it owns.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Assets.Scripts.Networking;
using Zenlanix;
using Zenlanix.Data;
using Zenlanix.Data.Encryption;
using Zenlanix.Networking;
using Zenlanix.Tools;
using SelmeDex;
using SytaTra.Clients;
using SytaTra.Exceptions;
using SytaTra.Models.Account;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Models.Secure;
using SytaTra.Models.Sessions;
using SytaTra.Models.Shots;
using SytaTra.Models.Subscription;
using SytaTra.Services;
using SytaTra.Services.Interfaces;
using Newtonsoft.Json;
using OfficeOpenXml;
using RestSharp.Extensions.MonoHttp;
using UnityEngine;
using UnityEngine.Networking;
using Logger = Zenlanix.Tools.Logger;

#endregion


namespace Zenlanix.Networking
{
    public class NetworkManager : INetworkManager
    {
        /// <summary>
        /// Chooses what GetService builds; each member has its own case there, and the generic
        /// argument must match the service created for it.
        /// </summary>
        public enum ServiceType
        {
            Account,
            Shot,
            Session,
            Security,
            Subscription,
            Licensing,
            Recommendation
        }
        
        #region Constant Strings
        // BACKEND_CLOUD_URL, when set, points the connection check, the log upload and the fitting base at that address instead.
        private static readonly string CloudUrl = Environment.GetEnvironmentVariable("BACKEND_CLOUD_URL")?.TrimEnd('/');
        /// <summary>
        /// Each address falls back to a fixed default when CloudUrl is null. With CloudUrl set,
        /// GoogleUrl and ZenlanixApiSecuredUrl are the same bare address, so the connection check
        /// probes that host twice.
        /// </summary>
        private static readonly string GoogleUrl = CloudUrl ?? "https://google.com";
        private static readonly string ZenlanixApiSecuredUrl = CloudUrl ?? "https://api2.service.example";
        /// <summary>
        /// Unlike the secured address, the ping address has the ping path appended in both
        /// branches.
        /// </summary>
        private static readonly string ZenlanixApiPingUrl = (CloudUrl ?? "https://api2.service.example") + "/api/ping";
        /// <summary>
        /// Sent as CallerApplication with every login request made by LoginAsync.
        /// </summary>
        private const string ApplicationCallerName = "FSX Pro";
        /// <summary>
        /// Short and long device names that HandleDeviceNameCorrections uses to rewrite a shot's
        /// device name before it is sent.
        /// </summary>
        private const string GCQNameShort = "GCQ";
        private const string GCQNameLong = "GC-Quad";
        private const string GCHNameShort = "GCH";
        private const string GCHNameLong = "GCHawk";
        private const string FalconName = "Falcon";
        #endregion

        /// <summary>
        /// Ends with a slash in both branches, because CloudUrl has its trailing slashes trimmed
        /// before one is added back.
        /// </summary>
        private static readonly string PerformanceFitBaseURL = CloudUrl == null ? "https://live-dev.service.example/" : CloudUrl + "/";
        private const string ClubRecommendationConst = "club-recommendation/";
        /// <summary>
        /// Starts with a slash and is appended to Application.persistentDataPath, which has no
        /// trailing slash, to form the saved workbook's full path.
        /// </summary>
        private const string PerformanceFittingDatabasePath = "/PerformanceFitting/PerformanceFittingDB.xlsx";
        private NetworkSessionSendController _networkSessionSendController;
        /// <summary>
        /// Kept only in memory and starts empty. AddUserAsLoggedIn keeps at most one entry per
        /// username.
        /// </summary>
        private List<LoggedInUsers> _loggedInUsers;
        private DataSystem.DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// The log upload target, which follows CloudUrl like the other addresses.
        /// </summary>
        private static readonly string UploadLogEndpoint = (CloudUrl ?? "https://api2.service.example") + "/api/diagnostic/sendlogfile";

#pragma warning disable CS8618
        /// <summary>
        /// The UI manager goes only to the session send controller. The data facade is kept here
        /// and also shared with that controller.
        /// </summary>
        public NetworkManager(Zenlanix.UiManagment.IUiManager uIManager, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            _loggedInUsers = new List<LoggedInUsers>();
            _networkSessionSendController = new NetworkSessionSendController(uIManager, _dataSystemFacade);
        }
#pragma warning restore CS8618

        /// <summary>
        /// Returns at once and hands no Task back to the caller. LoginAsync runs on a thread-pool
        /// task, so success and error are invoked on that task's thread rather than the caller's.
        /// The other callback wrappers below follow the same pattern.
        /// </summary>
        public void Login(string login, string password, Action<string, string>? success = null, Action<string>? error = null)
        {
            Task.Run(() => LoginAsync(login, password, success, error));
        }

        /// <summary>
        /// Success receives the user info together with the same token string passed in.
        /// </summary>
        public void GetPlayerInfo(string login, string authToken, Action<GetUserInfoResult, string>? success = null, Action? error = null)
        {
            Task.Run(() => GetPlayerInfoAsync(login, authToken, success, error));
        }

        public void Register(RegisterParams registerParams, Action? success = null, Action? error = null)
        {
            Task.Run(() => RegisterAsync(registerParams, success, error));
        }

        public void StartSession(StartSessionParams startSessionParams, Action<StartSessionResult>? success = null, Action? error = null)
        {
            Task.Run(() => StartSessionAsync(startSessionParams, success, error));
        }

        public void EndSession(EndSessionParams endSessionParams, Action? success = null, Action? error = null)
        {
            Task.Run(() => EndSessionAsync(endSessionParams, success, error));
        }

        public void UpdateUser(UpdateUserParams updateUserParams, Action? success = null, Action? error = null)
        {
            Task.Run(() => UpdateUserAsync(updateUserParams, success, error));
        }

        public void GetUserSessions(Guid authToken, Action<GetUserSessionsResult>? success = null, Action? error = null)
        {
            Task.Run(() => GetUserSessionsAsync(authToken, success, error));
        }

        public void ForgotPassword(ForgotPasswordParams forgotPasswordParams, Action<ForgotPasswordResult>? success = null, Action? error = null)
        {
            Task.Run(() => ForgotPasswordAsync(forgotPasswordParams, success, error));
        }

        public void DeleteSession(DeleteSessionParams deleteSessionParams, Action? success = null, Action? error = null)
        {
            Task.Run(() => DeleteSessionAsync(deleteSessionParams, success, error));
        }

        public void ShotPlay(ShotPlayParams shotPlayParams, Action<ShotPlayResult>? success = null, Action? error = null)
        {
            Task.Run(() => ShotPlayAsync(shotPlayParams, success, error));
        }

        public void ClubData(ClubDataParams clubDataParams, Action? success = null, Action? error = null)
        {
            Task.Run(() => ClubDataAsync(clubDataParams, success, error));
        }

        public void KeyExchange(KeyExchangeParams keyExchangeParams, Action<KeyExchangeResult>? success = null, Action? error = null)
        {
            Task.Run(() => KeyExchangeAsync(keyExchangeParams, success, error));
        }

        public void GetSubscriptionType(GetSubscriptionTypeParams getSubscriptionTypeParams, Action<GetSubscriptionTypeResult>? success = null, Action? error = null)
        {
            Task.Run(() => GetSubscriptionTypeAsync(getSubscriptionTypeParams, success, error));
        }

        public void GetSubscriptionData(GetSubscriptionDataParams getSubscriptionDataParams, Action<GetSubscriptionDataResult>? success = null, Action? error = null)
        {
            Task.Run(() => GetSubscriptionDataAsync(getSubscriptionDataParams, success, error));
        }

        /// <summary>
        /// Unlike the callback overload, this one lets exceptions reach the awaiting caller,
        /// including NoInternetConnectionException from the connection check.
        /// </summary>
        public async Task<GetSubscriptionDataResult> GetSubscriptionDataAsync(GetSubscriptionDataParams getSubscriptionDataParams)
        {
            await CheckInternetConnectionAsync();

            var service = GetService<SubscriptionService>(ServiceType.Subscription);
            return await service.GetSubscriptionDataSecure(getSubscriptionDataParams);
        }

        /// <summary>
        /// The head speed and angle of attack are passed unchanged to the recommendation service;
        /// the result list arrives through success.
        /// </summary>
        public void GetOptimals(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg, Action<List<OptimalModel>>? success = null, Action? error = null)
        {
            Task.Run(() => GetOptimalsAsync(authorizationToken, headSpeedMs, angleOfAttackDeg, success, error));
        }

        public void GetLatestPublication(Guid authorizationToken, Action<PublicationResponse>? success = null, Action? error = null)
        {
            Task.Run(() => GetLatestPublicationAsync(authorizationToken, success, error));
        }

        public void StartPreformanceFittingSession(Guid authorizationToken, Action<Guid>? success = null, Action? error = null)
        {
            Task.Run(() => StartPerformanceFittingSessionAsync(authorizationToken, success, error));
        }

        /// <summary>
        /// Builds a new SelmeDex client for Routing.GetEnvironment() on every call, so an
        /// environment change takes effect on the next request. T must be the exact type created
        /// for serviceType. The Account case uses a plain cast, the others Convert.ChangeType, and
        /// either throws an invalid cast on a mismatch. Licensing gets a CryptoService wrapping its
        /// own SecureService on the same client.
        /// </summary>
        public T GetService<T>(ServiceType serviceType)
        {
            var selmeDex = new SytaTra.Clients.SelmeDex(Routing.GetEnvironment());

            switch (serviceType)
            {
                case ServiceType.Account:
                    return (T) (object) new AccountService(selmeDex);
                case ServiceType.Shot:
                    return (T) Convert.ChangeType(new ShotService(selmeDex), typeof(T));
                case ServiceType.Session:
                    return (T) Convert.ChangeType(new SessionService(selmeDex), typeof(T));
                case ServiceType.Licensing:
                    return (T) Convert.ChangeType(new LicensingService(selmeDex, new CryptoService(new SecureService(selmeDex))), typeof(T));
                case ServiceType.Security:
                    return (T) Convert.ChangeType(new SecureService(selmeDex), typeof(T));
                case ServiceType.Subscription:
                    return (T) Convert.ChangeType(new SubscriptionService(selmeDex), typeof(T));
                case ServiceType.Recommendation:
                    return (T) Convert.ChangeType(new RecommendationService(selmeDex), typeof(T));
            }

            // Reached only for values outside the enum, such as a cast integer; for a service
            // class this returns null.
            return default;
        }

        /// <summary>
        /// Forwards to the controller without starting a task here, so any threading is up to the
        /// controller.
        /// </summary>
        public void SendSessionToServer(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session, bool isQuitAppAfterLoad = false, Action? callback = null)
        {
            _networkSessionSendController.SendSessionToServer(player, session, isQuitAppAfterLoad, callback);
        }

        /// <summary>
        /// Declared async void, so callers cannot await completion and receive no exception from
        /// the controller's send.
        /// </summary>
        public async void SendStoredSessionDataAsync()
        {
            await _networkSessionSendController.TryToSendSessionAsync();
        }

        /// <summary>
        /// Adds a new username or replaces the token of an existing one. For example, adding ("a",
        /// "t1") and then ("a", "t2") leaves one entry for "a" holding "t2".
        /// </summary>
        public void AddUserAsLoggedIn(string username, string authToken)
        {
            if (!CheckIsLoggedIn(username))
            {
                _loggedInUsers.Add(new LoggedInUsers {Username = username, Token = authToken});
            }
            else
            {
                // FirstOrDefault finds an entry here because CheckIsLoggedIn has just found the
                // same username in this list.
                _loggedInUsers.FirstOrDefault(x => x.Username == username).Token = authToken;
            }
        }

        /// <summary>
        /// Usernames are compared with string ==, which is ordinal and case-sensitive, so "Bob" and
        /// "bob" are separate users.
        /// </summary>
        public bool CheckIsLoggedIn(string username)
        {
            if (_loggedInUsers.FirstOrDefault(x => x.Username == username) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the first matching entry; an unknown name leaves the list unchanged.
        /// </summary>
        public void RemoveUserAsLoggedIn(string name)
        {
            var userToRemove = _loggedInUsers.FirstOrDefault(x => x.Username == name);
            if (userToRemove != null)
            {
                _loggedInUsers.Remove(userToRemove);
            }
        }

        /// <summary>
        /// Returns an empty string, not null, for an unknown name, so callers must test for empty
        /// rather than null.
        /// </summary>
        public string GetTokenOnLoggedInUser(string name)
        {
            var user = _loggedInUsers.FirstOrDefault(x => x.Username == name);
            if (user != null)
            {
                return user.Token;
            }

            return "";
        }

        /// <summary>
        /// The three club lookups below run the connection check first, then one recommendation
        /// service request each.
        /// </summary>
        public void SearchClub(Guid authorizationToken, SearchClubsRequest searchClubsRequest, Action<IEnumerable<ClubModel>>? success = null, Action? error = null)
        {
            Task.Run(() => SearchClubsAsync(authorizationToken, searchClubsRequest, success, error));
        }

        public void GetBrandLogoPath(Guid authorizationToken, Action<List<ClubBrandModel>>? success = null, Action? error = null)
        {
            Task.Run(() => GetBrandLogoAsync(authorizationToken, success, error));
        }

        public void GetClubImagePath(Guid authorizationToken, string clubReferenceId, Action<List<ClubImageModel>>? success = null, Action? error = null)
        {
            Task.Run(() => GetClubImageAsync(authorizationToken, clubReferenceId, success, error));
        }

        /// <summary>
        /// Unity coroutine: it must be run with StartCoroutine so the request can yield across
        /// frames. The download is parsed as an Excel package and saved again under
        /// persistentDataPath, encrypted with the key from EncryptionController. The callback gets
        /// the saved path, or null when the download fails.
        /// </summary>
        public IEnumerator GetPerformanceFittingDatabaseRequest(string uri, Action<string>? callback)
        {
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                // Yielding the send operation suspends the coroutine until the request finishes,
                // which can span several frames.
                yield return webRequest.SendWebRequest();

                // The request result is checked before the bytes are used, so the package is
                // only built from a successful download.
                if (webRequest.result != UnityWebRequest.Result.Success)
                {
                    Logger.LogError($"Performance fitting database download failed: {webRequest.error}");
                    callback?.Invoke(null!);
                    yield break;
                }

                // The downloaded bytes are loaded into an ExcelPackage rather than written out
                // raw, so the saved file is the workbook re-saved with the password from
                // GetKey(true).
                var responseBytes = webRequest.downloadHandler.data;
                var filepath = Application.persistentDataPath + PerformanceFittingDatabasePath;
                var encryptionController = new EncryptionController();
                using (MemoryStream stream = new MemoryStream(responseBytes))
                {
                    using (ExcelPackage package = new ExcelPackage(stream))
                    {
                        package.SaveAs(new FileInfo(filepath), encryptionController.GetKey(true));
                    }
                }

                // Invoked after the package and stream are disposed, so the file at filepath is
                // fully written by the time the callback runs.
                callback?.Invoke(filepath);
            }
        }

        /// <summary>
        /// Runs as a coroutine, like the database download, so it must be started with
        /// StartCoroutine. The path is URL-path-encoded first; for example, a space becomes %20, so
        /// "a b.png" is requested as "a%20b.png". Exactly one of callback or error is invoked per
        /// request.
        /// </summary>
        public IEnumerator GetImageFromUrl(string path, Action<byte[]>? callback, Action? error)
        {
            var uri = HttpUtility.UrlPathEncode(path);
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                yield return webRequest.SendWebRequest();

                if (webRequest.result == UnityWebRequest.Result.Success)
                {
                    callback?.Invoke(webRequest.downloadHandler.data);
                }
                else
                {
                    error?.Invoke();
                }
            }
        }

        /// <summary>
        /// Probes the three addresses in order and returns at the first that answers 200 OK. Any
        /// other status, or an exception, counts as a miss and moves on to the next address. Only
        /// when all three miss does it log a warning and throw NoInternetConnectionException. One
        /// HttpClient serves all three attempts.
        /// </summary>
        public async Task CheckInternetConnectionAsync()
        {
            var httpClient = new HttpClient();

            if (await PingEndPoint(httpClient, GoogleUrl))
            {
                return;
            }

            if (await PingEndPoint(httpClient, ZenlanixApiPingUrl))
            {
                return;
            }

            if (await PingEndPoint(httpClient, ZenlanixApiSecuredUrl))
            {
                return;
            }

            Logger.LogWarning("Unable to ping API services or no internet connection found.");
            throw new NoInternetConnectionException();
        }

        /// <summary>
        /// Returns after only logging when the device reports no reachability or the file is
        /// missing, so callers get no signal from those cases.
        /// </summary>
        public async Task SendLogFileAsync( string filePath, string deviceName, string deviceSerial)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogError("SendLogFileAsync: Cannot upload logs. Check your internet connection.");
                return;
            }

            if (!File.Exists(filePath))
            {
                Debug.LogError($"SendLogFileAsync: File or path does not exist ({filePath})");
                return;
            }

            var fileName = Path.GetFileName(filePath);
            // The whole file is read into memory and Base64-encoded, which grows it by a third; a
            // 3 MB log becomes about 4 MB of JSON text.
            var fileContent = Convert.ToBase64String(File.ReadAllBytes(filePath));

            using var httpClient = new HttpClient();
            // Json.NET writes the anonymous attachment object with Item1 to Item3 property names,
            // which is the same shape it gives a three-item tuple.
            var content = new StringContent(JsonConvert.SerializeObject(new
            {
                deviceName,
                deviceSerial,
                exceptionClientId = "00000000-0000-0000-0000-000000000000",
                protocolVersion = 1,
                attachment = new { Item1 = true, Item2 = fileName, Item3 = fileContent }
            }), Encoding.UTF8, "application/json");

            // A non-success status code is logged together with the response body, not thrown.
            // Exceptions from PostAsync itself propagate to the awaiting caller.
            var response = await httpClient.PostAsync(UploadLogEndpoint, content);
            if (response.IsSuccessStatusCode)
            {
                var responseString = await response.Content.ReadAsStringAsync();
                Debug.Log($"Uploading Log Files Successful! Response from server: {responseString}");
            }
            else
            {
                Debug.LogError($"Uploading Log Files Failed! Status code: {response.StatusCode}");
                var errorContent = await response.Content.ReadAsStringAsync();
                Debug.LogError($"Response from server: {errorContent}");
            }
        }

        /// <summary>
        /// On success the caller receives the login name and the token as a string, the form
        /// GetPlayerInfo later parses with new Guid. On failure, a given error callback receives
        /// only the exception message; without one, ErrorHandler handles the exception.
        /// </summary>
        private async Task LoginAsync(string login, string password, Action<string, string>? success = null, Action<string>? error = null)
        {
            try
            {
                var service = GetService<AccountService>(ServiceType.Account);
                var loginResult = await service.LoginAsync(new LoginParams
                {
                    Login = login,
                    Password = password,
                    CallerApplication = ApplicationCallerName
                });

                success?.Invoke(login, loginResult.AuthorizationToken.ToString());
            }
            catch (Exception e)
            {
                if (error == null)
                {
                    ErrorHandler.HandleException(e);
                }
                else
                {
                    error(e.Message);
                }
            }
        }

        /// <summary>
        /// authToken must be a Guid string; new Guid throws FormatException otherwise, and that
        /// exception goes to ErrorHandler along with error like any service failure.
        /// </summary>
        private async Task GetPlayerInfoAsync(string login, string authToken, Action<GetUserInfoResult, string>? success = null,
            Action? error = null)
        {
            try
            {
                var service = GetService<AccountService>(ServiceType.Account);
                var getUserInfoResult = await service.GetUserInfoAsync(new GetUserInfoParams {Username = login, AuthorizationToken = new Guid(authToken)});

                success?.Invoke(getUserInfoResult, authToken);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Being async void, it is run by Task.Run as a plain action, and the Task from Register
        /// completes at its first await. The try/catch is the only thing that reports failures,
        /// since nothing awaits the method.
        /// </summary>
        private async void RegisterAsync(RegisterParams registerParams, Action? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<AccountService>(ServiceType.Account);
                await service.RegisterAsync(registerParams);

                success?.Invoke();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Success is called only when the service returns without throwing. Every exception,
        /// including one from GetService, goes to ErrorHandler together with error.
        /// </summary>
        private async Task StartSessionAsync(StartSessionParams startSessionParams, Action<StartSessionResult>? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<SessionService>(ServiceType.Session);
                var startSessionResult = await service.StartSessionAsync(startSessionParams);

                success?.Invoke(startSessionResult);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Unlike StartSessionAsync, success carries no result; it only signals that the service
        /// call finished.
        /// </summary>
        private async Task EndSessionAsync(EndSessionParams endSessionParams, Action? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<SessionService>(ServiceType.Session);
                await service.EndSessionAsync(endSessionParams);

                success?.Invoke();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// No connection check is done here; failures are reported only through ErrorHandler.
        /// </summary>
        private async Task UpdateUserAsync(UpdateUserParams updateUserParams, Action? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<AccountService>(ServiceType.Account);
                await service.UpdateUserAsync(updateUserParams);

                success?.Invoke();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// The token is passed as a Guid, unlike GetPlayerInfo, which parses its string form.
        /// </summary>
        private async Task GetUserSessionsAsync(Guid authToken, Action<GetUserSessionsResult>? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<SessionService>(ServiceType.Session);
                var getUserSessionsResult = await service.GetUserSessionsAsync(authToken);

                success?.Invoke(getUserSessionsResult);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Unlike the other wrappers, failures skip ErrorHandler: the message is only logged, and
        /// error is invoked if given.
        /// </summary>
        private async Task ForgotPasswordAsync(ForgotPasswordParams forgotPasswordParams, Action<ForgotPasswordResult>? success = null,
            Action? error = null)
        {
            try
            {
                var service = GetService<AccountService>(ServiceType.Account);
                var forgotPasswordResult = await service.ForgotPasswordAsync(forgotPasswordParams);

                success?.Invoke(forgotPasswordResult);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                error?.Invoke();
            }
        }

        /// <summary>
        /// Same shape as EndSessionAsync: no result, no connection check, and failures routed to
        /// ErrorHandler.
        /// </summary>
        private async Task DeleteSessionAsync(DeleteSessionParams deleteSessionParams, Action? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<SessionService>(ServiceType.Session);
                await service.DeleteSessionAsync(deleteSessionParams);

                success?.Invoke();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Only status 200 counts as reachable. A malformed url throws in new Uri and is caught
        /// like a network failure, so it also returns false.
        /// </summary>
        private static async Task<bool> PingEndPoint(HttpClient httpClient, string url)
        {
            try
            {
                var uri = new Uri(url);
                var result = await httpClient.GetAsync(uri);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }

                Logger.LogWarning($"Response from {uri}: FAILED with the following status code: {result.StatusCode}");
            }
            catch (Exception)
            {
                Logger.LogWarning($"Attempt to connect failed.");
            }

            return false;
        }

        /// <summary>
        /// GCQ becomes GC-Quad, and both GCH and Falcon become GCHawk. Any other name, including
        /// null, matches no case and is returned unchanged.
        /// </summary>
        string HandleDeviceNameCorrections(string deviceName)
        {
            var name = deviceName;
            switch (deviceName)
            {
                case GCQNameShort:
                    name = GCQNameLong;
                    break;
                case GCHNameShort:
                case FalconName:
                    name = GCHNameLong;
                    break;
            }

            return name;
        }
        /// <summary>
        /// The device name is corrected in place on the caller's params object, so the caller sees
        /// the long name afterwards. A null params object skips the rewrite and is passed to the
        /// service unchanged.
        /// </summary>
        private async Task ShotPlayAsync(ShotPlayParams shotPlayParams, Action<ShotPlayResult>? success = null, Action? error = null)
        {
            try
            {
                if (shotPlayParams != null)
                {
                    shotPlayParams.DeviceName = HandleDeviceNameCorrections(shotPlayParams.DeviceName);
                }
                var service = GetService<ShotService>(ServiceType.Shot);
                var shotPlayResult = await service.ShotPlayAsync(shotPlayParams);

                success?.Invoke(shotPlayResult);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// No connection check is done before the shot service call, unlike the recommendation
        /// calls.
        /// </summary>
        private async Task ClubDataAsync(ClubDataParams clubDataParams, Action? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<ShotService>(ServiceType.Shot);
                await service.ClubDataAsync(clubDataParams);

                success?.Invoke();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// If an error callback is given, it is called directly and ErrorHandler is skipped. If
        /// none is given, ErrorHandler receives the exception.
        /// </summary>
        private async Task KeyExchangeAsync(KeyExchangeParams keyExchangeParams, Action<KeyExchangeResult>? success = null, Action? error = null)
        {
            try
            {
                var service = GetService<SecureService>(ServiceType.Security);
                var keyExchangeResult = await service.KeyExchange(keyExchangeParams);

                success?.Invoke(keyExchangeResult);
            }
            catch (Exception e)
            {
                if (error == null)
                {
                    ErrorHandler.HandleException(e, error);
                }
                else
                {
                    error?.Invoke();
                }
            }
        }

        /// <summary>
        /// The connection check sits inside the try, so NoInternetConnectionException reaches
        /// ErrorHandler with error like any service failure.
        /// </summary>
        private async Task GetSubscriptionTypeAsync(GetSubscriptionTypeParams getSubscriptionTypeParams,
            Action<GetSubscriptionTypeResult>? success = null, Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<SubscriptionService>(ServiceType.Subscription);
                GetSubscriptionTypeResult getSubscriptionTypeResult = await service.GetSubscriptionType(getSubscriptionTypeParams);

                success?.Invoke(getSubscriptionTypeResult);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// Callback counterpart of the public Task-returning GetSubscriptionDataAsync; the two
        /// overloads differ only in their callback parameters.
        /// </summary>
        private async Task GetSubscriptionDataAsync(GetSubscriptionDataParams getSubscriptionDataParams,
            Action<GetSubscriptionDataResult>? success = null, Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<SubscriptionService>(ServiceType.Subscription);
                var getSubscriptionDataResult = await service.GetSubscriptionDataSecure(getSubscriptionDataParams);

                success?.Invoke(getSubscriptionDataResult);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// The connection check must succeed before the recommendation service is built or called.
        /// </summary>
        private async Task GetLatestPublicationAsync(Guid authorizationToken, Action<PublicationResponse>? success = null,
            Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var publication = await service.GetLatestPublicationAsync(authorizationToken);
                success?.Invoke(publication);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// The request object is passed as given; the clubs sequence goes to success unchanged,
        /// without conversion to a list.
        /// </summary>
        private async Task SearchClubsAsync(Guid authorizationToken, SearchClubsRequest searchClubsRequest, Action<IEnumerable<ClubModel>>? success = null,
            Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();
                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var clubs = await service.SearchClubsAsync(authorizationToken, searchClubsRequest);
                success?.Invoke(clubs);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// ToList materializes the returned sequence so the callback receives a List, as its
        /// signature requires.
        /// </summary>
        private async Task GetOptimalsAsync(Guid authorizationToken, double headSpeedMs, double angleOfAttackDeg,
            Action<List<OptimalModel>>? success = null, Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var optimals = await service.GetOptimalsAsync(authorizationToken, headSpeedMs, angleOfAttackDeg);

                success?.Invoke(optimals.ToList());
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// The service returns the new fitting session's client id, which is handed straight to
        /// success.
        /// </summary>
        private async Task StartPerformanceFittingSessionAsync(Guid authorizationToken, Action<Guid>? success = null, Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var sessionClientId = await service.CreateSessionAsync(authorizationToken);

                success?.Invoke(sessionClientId);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// The brand sequence is materialized with ToList before success, the same way as the
        /// optimals.
        /// </summary>
        private async Task GetBrandLogoAsync(Guid authorizationToken, Action<List<ClubBrandModel>>? success = null, Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var clubBrands = await service.GetClubBrandsAsync(authorizationToken);
                success?.Invoke(clubBrands.ToList());
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }

        /// <summary>
        /// clubReferenceId is forwarded unchanged; the returned images are copied into a List
        /// before the callback.
        /// </summary>
        private async Task GetClubImageAsync(Guid authorizationToken, string clubReferenceId, Action<List<ClubImageModel>>? success = null,
            Action? error = null)
        {
            try
            {
                await CheckInternetConnectionAsync();

                var service = GetService<RecommendationService>(ServiceType.Recommendation);
                var clubImages = await service.GetClubImagesAsync(authorizationToken, clubReferenceId);
                success?.Invoke(clubImages.ToList());
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e, error);
            }
        }
    }
}
