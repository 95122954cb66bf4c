namespace SytaTra.Services
{
    using SytaTra.Clients;
    using SytaTra.Extensions;
    using SytaTra.Services.Interfaces;
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using SytaTra.Models;
    using SytaTra.Models.Sessions;
    using HttpClientLibrary.Extensions;

    /// <summary>
    /// This service handles all calls to the classic endpoints under the Sessions controller on the server.
    /// </summary>
    public class SessionService : BaseService, ISessionService
    {
        private readonly SelmeDex _selmeDex;

        private const string _sessionStartRoute = "/api/session/start";
        private const string _sessionEndRoute = "/api/session/end";
        private const string _sessionDeleteRoute = "/api/session";
        private const string _getUsersSessionRoute = "/api/session/user";
        private const string _getSessionCountRoute = "/api/session/count";
        private const string _getSessionStartPlayRoute = "/api/session/play/start";
        private const string _getSessionEndPlayeRoute = "/api/session/play/end";
        

        /// <summary>
        /// Constructor for the SessionService class.
        /// </summary>
        /// <param name="selmeDex">The SelmeDex instance that called this constructor.</param>
        public SessionService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        /// <summary>
        /// Initiate a play only session.
        /// </summary>
        /// <param name="startPlaySessionParams">Parameter object containing a user authorization token.</param>
        /// <returns>A StartPlaySessionResult instance on success.</returns>
        public async Task<StartPlaySessionResult> StartPlaySessionAsync(StartPlaySessionParams startPlaySessionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            // Order matters: ResetRequestHeaders clears the shared client's headers, so
            // authorization and tracking headers must be added after it.
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(startPlaySessionParams.AuthorizationToken);
            // Only starting a play session sends the tracking header; the other session calls
            // never add it.
            _selmeDex.ClassicApiClient.AddFsTrackingRequestHeader(startPlaySessionParams.TrackingID);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(startPlaySessionParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_getSessionStartPlayRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                // The session id comes back in the FS-SessionID response header, not the body. If
                // the header is absent, GetValues throws; if its value is not a GUID, Guid.Parse
                // throws.
                return new StartPlaySessionResult { SessionGuid = Guid.Parse(response.Headers.GetValues("FS-SessionID").FirstOrDefault()) };
            }
        }

        /// <summary>
        /// End a play only session.
        /// </summary>
        /// <param name="endPlaySessionParams">Parameter object containing an authorization token and a play session guid.</param>
        /// <returns>An empty task object.</returns>
        public async Task EndPlaySessionAsync(EndPlaySessionParams endPlaySessionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(endPlaySessionParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(endPlaySessionParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_getSessionEndPlayeRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Initiate a session service.
        /// </summary>
        /// <param name="startSessionParams">Parameter object containing an authorization token and a program type.</param>
        /// <returns>A StartSessionResult instance on success.</returns>
        public async Task<StartSessionResult> StartSessionAsync(StartSessionParams startSessionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(startSessionParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(startSessionParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_sessionStartRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                // As with play sessions, the new session id is read from the FS-SessionID header,
                // and a missing or malformed header throws.
                return new StartSessionResult { SessionGuid = Guid.Parse(response.Headers.GetValues("FS-SessionID").FirstOrDefault()) };
            }
        }

        /// <summary>
        /// End a session.
        /// </summary>
        /// <param name="endSessionParams">Parameter object containing an authorization token and a session id.</param>
        /// <returns>The server's response string on success.</returns>
        public async Task<string> EndSessionAsync(EndSessionParams endSessionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(endSessionParams.AuthorizationToken);

            // BaseAddress is joined to a route that begins with "/", so a base address ending in
            // "/" gives a double slash in the path.
            UriBuilder builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress}{_sessionEndRoute}");
            // The session id goes in the query string because this end call is a GET with no body.
            builder.Query = $"SessionID={endSessionParams.SessionID}";

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<string>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Delete a session.
        /// </summary>
        /// <param name="sessionDeleteModel">Model containing information for deleting a session.</param>
        public async Task DeleteSessionAsync(DeleteSessionParams sessionDeleteModel)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(sessionDeleteModel.AuthorizationToken);

            // A DELETE with a body can't be made with the shared client's helper methods, so the
            // request message is built by hand. It is not disposed here, so its content lives
            // until it is collected.
            var request = new HttpRequestMessage()
            {
                Method     = HttpMethod.Delete,
                RequestUri = new Uri($"{_selmeDex.ClassicApiClient.BaseAddress}{_sessionDeleteRoute}"),
                Content    = new StringContent(JsonConvert.SerializeObject(sessionDeleteModel), Encoding.UTF8, "application/json")
            };

            using (var response = await _selmeDex.ClassicApiClient.SendAsync(request).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Get a users session for all software.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <returns>A GetUserSessionsResult instance on success.</returns>
        public async Task<GetUserSessionsResult> GetUserSessionsAsync(Guid authorizationToken)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

            // No query is set, so the user is identified only by the authorization header.
            UriBuilder builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress}{_getUsersSessionRoute}");

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<GetUserSessionsResult>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Get a number of sessions from a DateTime.
        /// </summary>
        /// <param name="getSessionCountParams">Parameter object containing an authorization token and a start count date.</param>
        /// <returns>A GetSessionCountResult instance on success.</returns>
        public async Task<GetSessionCountResult> GetSessionCountAsync(GetSessionCountParams getSessionCountParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(getSessionCountParams.AuthorizationToken);

            // The count is fetched with a POST so the start date can travel in the JSON body.
            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(getSessionCountParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_getSessionCountRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                return await DeserializeData<GetSessionCountResult>(response).ConfigureAwait(false);
            }
        }

        #region Pro Session API

        /// <summary>
        /// Pro routes are relative and resolve against the core client's base address, unlike the
        /// classic calls above.
        /// </summary>
        private static readonly string ProSessionRoute = "/api/session/pro";
        private static readonly string ProShotRoute = "/api/session/pro/shot";

        /// <summary>
        /// Creates a new pro session.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <param name="request">The session request data.</param>
        /// <param name="cancellationToken">Cancellation token for the request.</param>
        /// <returns>The newly created session's GUID.</returns>
        public async Task<Guid> CreateProSessionAsync(Guid authorizationToken, Models.Sessions.Pro.CreateSessionRequest request, System.Threading.CancellationToken cancellationToken = default)
        {
            // Pro calls put headers on each request message instead of the shared client, so they
            // need no header reset and cannot leak headers into one another.
            using var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using var requestMessage = new HttpRequestMessage
            {
                Content = content,
                Method = HttpMethod.Post,
                RequestUri = new Uri(ProSessionRoute, UriKind.Relative)
            };
            requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

            using var response = await _selmeDex.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            // Unlike the classic calls, a failed status here throws HttpRequestException instead
            // of going through ValidateServerResponseAsync.
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The body is a GUID wrapped in JSON quotes. For example "\"3f2a...\"" is trimmed to
            // 3f2a... before parsing, and any other form throws FormatException.
            return Guid.Parse(responseString.Trim('"'));
        }

        /// <summary>
        /// Creates a new pro shot.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <param name="request">The shot request data.</param>
        /// <param name="cancellationToken">Cancellation token for the request.</param>
        /// <returns>The newly created shot's GUID.</returns>
        public async Task<Guid> CreateProShotAsync(Guid authorizationToken, Models.Sessions.Pro.CreateShotRequest request, System.Threading.CancellationToken cancellationToken = default)
        {
            using var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using var requestMessage = new HttpRequestMessage
            {
                Content = content,
                Method = HttpMethod.Post,
                RequestUri = new Uri(ProShotRoute, UriKind.Relative)
            };
            requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

            using var response = await _selmeDex.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Same trimming as for sessions: the quoted GUID body is unwrapped before Guid.Parse,
            // which throws on anything else.
            return Guid.Parse(responseString.Trim('"'));
        }

        /// <summary>
        /// Gets a pro session by GUID.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <param name="sessionGuid">The session GUID.</param>
        /// <param name="cancellationToken">Cancellation token for the request.</param>
        /// <returns>The session data.</returns>
        public async Task<Models.Sessions.Pro.PerformanceSessionModel> GetProSessionAsync(Guid authorizationToken, Guid sessionGuid, System.Threading.CancellationToken cancellationToken = default)
        {
            using var requestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{ProSessionRoute}/{sessionGuid}", UriKind.Relative)
            };
            requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

            using var response = await _selmeDex.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Returns null if the body is the JSON literal null.
            return JsonConvert.DeserializeObject<Models.Sessions.Pro.PerformanceSessionModel>(responseString);
        }

        /// <summary>
        /// Gets a pro shot by GUID.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <param name="shotGuid">The shot GUID.</param>
        /// <param name="cancellationToken">Cancellation token for the request.</param>
        /// <returns>The shot data.</returns>
        public async Task<Models.Sessions.Pro.PerformanceShotModel> GetProShotAsync(Guid authorizationToken, Guid shotGuid, System.Threading.CancellationToken cancellationToken = default)
        {
            using var requestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri($"{ProShotRoute}/{shotGuid}", UriKind.Relative)
            };
            requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

            using var response = await _selmeDex.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Returns null if the body is the JSON literal null.
            return JsonConvert.DeserializeObject<Models.Sessions.Pro.PerformanceShotModel>(responseString);
        }

        /// <summary>
        /// Lists pro sessions with pagination.
        /// </summary>
        /// <param name="authorizationToken">The user's authorization token.</param>
        /// <param name="pageIndex">The page index (0-based).</param>
        /// <param name="pageSize">The number of items per page.</param>
        /// <param name="appGuid">Optional app GUID filter.</param>
        /// <param name="cancellationToken">Cancellation token for the request.</param>
        /// <returns>Paged list of sessions and total count.</returns>
        public async Task<Models.Sessions.Pro.ListSessionsResponse> ListProSessionsAsync(Guid authorizationToken, int pageIndex = 0, int pageSize = 25, Guid? appGuid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The appGuid filter is added only when a value is given. With the defaults the query
            // is "?pageIndex=0&pageSize=25", and the values are not range checked here.
            var query = appGuid.HasValue
                ? $"?pageIndex={pageIndex}&pageSize={pageSize}&appGuid={appGuid.Value}"
                : $"?pageIndex={pageIndex}&pageSize={pageSize}";

            using var requestMessage = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(ProSessionRoute + query, UriKind.Relative)
            };
            requestMessage.AddCoreAuthorizationRequestHeader(authorizationToken);

            using var response = await _selmeDex.CoreApiClient.SendAsync(requestMessage, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();

            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<Models.Sessions.Pro.ListSessionsResponse>(responseString);
        }

        #endregion
    }
}
