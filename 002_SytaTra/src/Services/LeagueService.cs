/*
 * Calls the league endpoints of a web API through the shared ClassicApiClient held by SelmeDex.
 * Each method first awaits a static semaphore, resets the client's request headers, and adds an
 * authorization header where the endpoint takes one. It then sends either a JSON POST body or a
 * GET with a query string. Responses go to ValidateServerResponseAsync from BaseService before any
 * deserialization, and the lock is held until the method returns, so one league call cannot
 * replace another's headers mid-request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using SytaTra.Clients;
using SytaTra.Helpers;
using SytaTra.Models.League;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    /// <summary>
    /// Thin wrapper over the league web API; every call resets the shared client's headers first,
    /// and league calls are serialized so they do not interfere with each other's headers.
    /// </summary>
    public class LeagueService : BaseService, ILeagueService
    {
        /// <summary>
        /// Static with a count of 1, so only one league call across all LeagueService instances
        /// holds the client's headers at a time; the lock is private, so it orders only calls made
        /// by this class.
        /// </summary>
        private static readonly SemaphoreSlim _headerLock = new SemaphoreSlim(1, 1);

        private readonly SelmeDex _selmeDex;

        /// <summary>
        /// GET routes are appended to the client's BaseAddress by string concatenation, while the
        /// POST calls pass them as relative paths.
        /// </summary>
        private const string _leagueGetRoute = "/api/league";
        private const string _leagueJoinRoute = "/api/league/join";
        private const string _leagueUserRoute = "/api/league/user";
        private const string _leagueLeaveRoute = "/api/league/leave";
        private const string _leagueSeasonRoute = "/api/league/season";
        private const string _leagueLeaderboardRoute = "/api/league/leaderboard";

        public LeagueService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        /// <summary>
        /// Holds the shared client's headers for one league call until the returned lock is disposed.
        /// </summary>
        private static async Task<IDisposable> LockHeadersAsync()
        {
            // Waits asynchronously, so a queued call does not block a thread; the returned
            // HeaderLock must be disposed exactly once to let the next call in.
            await _headerLock.WaitAsync().ConfigureAwait(false);
            return new HeaderLock();
        }

        private sealed class HeaderLock : IDisposable
        {
            /// <summary>
            /// Releasing here ends the hold; each method acquires it with using var, so the release
            /// happens when that method finishes, including when it throws.
            /// </summary>
            public void Dispose() => _headerLock.Release();
        }

        /// <summary>
        /// Joins a League via its join code
        /// </summary>
        /// <param name="joinParams">League join parameters</param>
        public async Task JoinLeagueAsync(LeagueJoinParams joinParams)
        {
            // using var keeps the lock until the method returns, covering both the header setup
            // and the request itself.
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            // Headers are reset before each call so that only the ones added next apply to this
            // request.
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(joinParams.AuthorizationToken);

            // The whole parameter object is serialized with Newtonsoft.Json as the UTF-8 JSON
            // body.
            using (var content = new StringContent(JsonConvert.SerializeObject(joinParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_leagueJoinRoute, content).ConfigureAwait(false))
            {
                // Join returns nothing, so validation is the only handling of the response before
                // it is disposed.
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Leaves a League using the League Leave Parameters
        /// </summary>
        /// <param name="leaveParams">League leave parameters</param>
        public async Task LeaveLeagueAsync(LeagueLeaveParams leaveParams)
        {
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(leaveParams.AuthorizationToken);

            using (var content = new StringContent(JsonConvert.SerializeObject(leaveParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_leagueLeaveRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Retrieve Leagues based on League Parameters
        /// </summary>
        public async Task<List<League>> GetLeaguesAsync(LeagueParams leagueParams)
        {
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            // No authorization header is added, so this lookup is sent without one.
            _selmeDex.ClassicApiClient.ResetRequestHeaders();

            UriBuilder builder = new UriBuilder(_selmeDex.ClassicApiClient.BaseAddress + _leagueGetRoute);

            // The five fields below are passed to the builder on every call, ResultSize only when
            // positive and LeagueGuid only when set, so a ResultSize of 0 sends no ResultSize at
            // all.
            var queryBuilder = QueryParamBuilder.Create();
            queryBuilder.Add("Type", leagueParams.Type);
            queryBuilder.Add("Title", leagueParams.Title);
            queryBuilder.Add("JoinCode", leagueParams.JoinCode);
            queryBuilder.Add("ApplicationCode", leagueParams.ApplicationCode);
            queryBuilder.Add("LoadLeagueImages", leagueParams.LoadLeagueImages);

            if (leagueParams.ResultSize > 0)
            {
                queryBuilder.Add("ResultSize", leagueParams.ResultSize);
            }
            if (leagueParams.LeagueGuid != null)
            {
                queryBuilder.Add("LeagueGuid", leagueParams.LeagueGuid);
            }

            // Assigning Query replaces any query on the URI built from BaseAddress and the route.
            builder.Query = queryBuilder.Build();

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                // Validation runs first, so the body is only deserialized after
                // ValidateServerResponseAsync returns.
                return await DeserializeData<List<League>>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gets the Leagues of a user
        /// </summary>
        public async Task<List<League>> GetUserLeaguesAsync(int userId, Guid authToken)
        {
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authToken);

            UriBuilder builder = new UriBuilder(_selmeDex.ClassicApiClient.BaseAddress + _leagueUserRoute);
            // The query is written by hand; for userId 42 the request ends with ?UserId=42.
            builder.Query = "UserId=" + userId;

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<List<League>>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Retrieve a full season via its SeasonGuid
        /// </summary>
        public async Task<FullSeason> GetFullSeasonAsync(Guid seasonGuid)
        {
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            _selmeDex.ClassicApiClient.ResetRequestHeaders();

            UriBuilder builder = new UriBuilder(_selmeDex.ClassicApiClient.BaseAddress + _leagueSeasonRoute);
            // A Guid concatenated into a string uses its default hyphenated 36-character form.
            builder.Query = "SeasonGuid=" + seasonGuid;

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<FullSeason>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Gets the leaderboard results based on the leaderboard parameters passed in
        /// </summary>
        public async Task<LeagueLeaderboard> GetLeaderboardAsync(LeagueLeaderboardParams leaderboardParams)
        {
            using var headerLock = await LockHeadersAsync().ConfigureAwait(false);
            _selmeDex.ClassicApiClient.ResetRequestHeaders();

            UriBuilder builder = new UriBuilder(_selmeDex.ClassicApiClient.BaseAddress + _leagueLeaderboardRoute);

            var queryBuilder = QueryParamBuilder.Create();
            queryBuilder.Add("SeasonGuid", leaderboardParams.SeasonGuid);
            queryBuilder.Add("ResultType", leaderboardParams.ResultType);
            // The query name is UserAvatars while the value comes from UserAvatar.
            queryBuilder.Add("UserAvatars", leaderboardParams.UserAvatar);

            // UserId and ResultSize are sent only when above 0, so 0 or a negative value leaves
            // them out of the query.
            if (leaderboardParams.UserId > 0)
            {
                queryBuilder.Add("UserId", leaderboardParams.UserId);
            }

            if (leaderboardParams.ResultSize > 0)
            {
                queryBuilder.Add("ResultSize", leaderboardParams.ResultSize);
            }

            builder.Query = queryBuilder.Build();

            using (var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<LeagueLeaderboard>(response).ConfigureAwait(false);
            }
        }
    }
}
