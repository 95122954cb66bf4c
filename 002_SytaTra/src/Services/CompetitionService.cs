/*
 * Wraps the competition and competition-session endpoints of a remote API behind async methods
 * that all send through the one ClassicApiClient taken from the injected SelmeDex. Before sending,
 * every method rebuilds the client's request headers and adds the caller's authorization token
 * from its params object; the leaderboard call is the one exception. GET calls build a query
 * string on a UriBuilder rooted at the client's BaseAddress, while POST calls serialize the whole
 * params object to JSON with Newtonsoft. Each response goes through ValidateServerResponseAsync
 * before any header or body is read, and typed results come from DeserializeData; both are
 * inherited from BaseService.
 */
using SytaTra.Clients;
using SytaTra.Helpers;
using SytaTra.Models.Competition;
using SytaTra.Models.Competition.Leaderboard;
using SytaTra.Models.Competition.Public;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;

namespace SytaTra.Services
{
    public class CompetitionService : BaseService, ICompetitionService
    {
        /// <summary>
        /// Only source of the HTTP client. The client's header state is changed by every method
        /// here, so all of them share that state through this field.
        /// </summary>
        private readonly SelmeDex _selmeDex;

        /// <summary>
        /// Routes are relative paths. Most POST methods pass them straight to PostAsync, while the
        /// GET methods and DeleteCompetition join them to the BaseAddress text by hand so that a
        /// query can be attached.
        /// </summary>
        private const string _startCompeteSessionRoute = "/api/session/compete/start";
        private const string _sessionEndRoute = "/api/session/end";
        private const string _enrollRoute = "/api/competition/enroll";
        private const string _completeRoute = "/api/competition/complete";
        private const string _getCompetitionRoute = "/api/competition";
        private const string _competitionPublicRoute = "/api/competition/public";
        private const string _competitionPrivateRoute = "/api/competition/private";
        private const string _competitionLeaderboardRoute = "/api/competition/leaderboard";

        /// <summary>
        /// Create and update routes come in matching pairs for each competition kind. Both routes
        /// in a pair take the same params type, so the route alone decides whether the server
        /// creates or updates.
        /// </summary>
        private const string _tournamentCreateRoute = "/api/competition/tournament/create";
        private const string _skillsChallengeCreateRoute = "/api/competition/skillschallenge/create";
        private const string _closestToThePinCreateRoute = "/api/competition/closesttothepin/create";
        private const string _longestDriveCreateRoute = "/api/competition/longestdrive/create";

        private const string _tournamentUpdateRoute = "/api/competition/tournament/update";
        private const string _skillsChallengeUpdateRoute = "/api/competition/skillschallenge/update";
        private const string _closestToThePinUpdateRoute = "/api/competition/closesttothepin/update";
        private const string _longestDriveUpdateRoute = "/api/competition/longestdrive/update";

        /// <summary>
        /// Delete is sent as a POST: the guid goes in the query and the whole params object goes in
        /// the body.
        /// </summary>
        private const string _competitionDeleteRoute = "/api/competition/delete";

        /// <summary>
        /// Stores only the SelmeDex. No other state is kept, so anything that lasts from one
        /// request to the next lives in the client's headers.
        /// </summary>
        public CompetitionService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        public async Task<StartSessionCompeteResult> StartCompeteSessionAsync(StartCompeteSessionParams startCompeteSessionParams)
        {
            // Headers are reset and rebuilt so that nothing left on the shared client by an
            // earlier call, such as another user's token, is sent with this request.
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(startCompeteSessionParams.AuthorizationToken);

            // The whole params object is serialized, so every public property it has goes into the
            // body, the token included unless its type says otherwise.
            var json = JsonConvert.SerializeObject(startCompeteSessionParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_startCompeteSessionRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            // The new session's id comes back in the FS-SessionID response header, not in the
            // body. GetValues throws if that header is absent, and Guid.Parse throws if its first
            // value is not a guid, so a missing or malformed id surfaces as an exception rather
            // than as a default guid.
            return new StartSessionCompeteResult
            {
                SessionGuid = Guid.Parse(response.Headers.GetValues("FS-SessionID").FirstOrDefault())
            };
        }

        public async Task EndSessionAsync(EndCompeteSessionParams endSessionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(endSessionParams.AuthorizationToken);

            // The query is set on the builder rather than written into this string, because
            // UriBuilder adds the leading question mark itself.
            var builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_sessionEndRoute}");
            builder.Query = $"SessionID={endSessionParams.SessionID.ToString()}";

            // A session is ended with a GET that carries the id in the query, not with a POST
            // body. The id uses Guid's default hyphenated form.
            using var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        public async Task Enroll(EnrollParams enrollParams)
        {
            // Enroll and the create, update and delete calls use ClearRequest instead of
            // ResetRequestHeaders plus AddJsonRequestHeader. The JSON content type still reaches
            // the server through the header that StringContent sets on its own content.
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(enrollParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(enrollParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_enrollRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Same flow as Enroll, with only the route and params type changed. Nothing is read from
        /// the response body.
        /// </summary>
        public async Task Complete(CompleteParams completeParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(completeParams.AuthorizationToken);
            var json = JsonConvert.SerializeObject(completeParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_completeRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        public async Task<PublicCompetitionResult> GetCompetition(CompetitionParams competitionParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(competitionParams.AuthorizationToken);

            var builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_getCompetitionRoute}");

            // The first pair has no leading ampersand and every later pair starts with one, so
            // reordering these lines means moving that ampersand too. Booleans format as True or
            // False: with LoadCompetitionImage true and UseCachedLeaderboard false, the query is
            // competitionGuid=<guid>&loadCompetitionImage=True&useCachedLeaderboard=False.
            string competitionQuery = "";
            competitionQuery += $"competitionGuid={competitionParams.CompetitionGuid.ToString()}";
            competitionQuery += $"&loadCompetitionImage={competitionParams.LoadCompetitionImage.ToString()}";
            competitionQuery += $"&useCachedLeaderboard={competitionParams.UseCachedLeaderboard.ToString()}";
            builder.Query = competitionQuery;

            using var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
            
            // The body is read only after validation, and from the same response that is disposed
            // when the method returns, so it has to be deserialized here and not later.
            return await DeserializeData<PublicCompetitionResult>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the whole list in one request with no paging. The query carries seven parameters
        /// in a fixed order.
        /// </summary>
        public async Task<List<PublicCompetitionResult>> GetPublicCompetitions(PublicCompetitionParams publicCompetitionsParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(publicCompetitionsParams.AuthorizationToken);

            var builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_competitionPublicRoute}");

            string publicCompetitionsQuery = "";
            // GameType, ApplicationType and ApplicationCode are put into the query in their
            // default string form, exactly as the caller set them.
            publicCompetitionsQuery += $"gameType={publicCompetitionsParams.GameType}";
            publicCompetitionsQuery += $"&applicationType={publicCompetitionsParams.ApplicationType}";
            publicCompetitionsQuery += $"&applicationCode={publicCompetitionsParams.ApplicationCode}";
            publicCompetitionsQuery += $"&getExpiredCompetitions={publicCompetitionsParams.GetExpiredCompetitions.ToString()}";
            publicCompetitionsQuery += $"&loadCompetitionImages={publicCompetitionsParams.LoadCompetitionImages.ToString()}";
            // The date is sent as month/day/year with no time part, e.g. 2024-03-07 becomes
            // "03/07/2024". The invariant culture is used, so the separator is always a slash
            // whatever the current culture.
            publicCompetitionsQuery += $"&beginDate={publicCompetitionsParams.BeginDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture)}";
            // The query key is useCachedLeaderboard while the property is spelled
            // UseCachedLeaderBoard. The server sees the key, not the property name.
            publicCompetitionsQuery += $"&useCachedLeaderboard={publicCompetitionsParams.UseCachedLeaderBoard.ToString()}";
            builder.Query = publicCompetitionsQuery;

            using var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            // The body is read as a JSON list of the same result type that GetCompetition returns
            // for a single competition.
            return await DeserializeData<List<PublicCompetitionResult>>(response).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Looks up one competition by its code instead of its guid. It returns the same result
        /// type as GetCompetition, so callers can handle both results the same way.
        /// </summary>
        public async Task<PublicCompetitionResult> GetPrivateCompetition(PrivateCompetitionParams privateCompetitionsParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(privateCompetitionsParams.AuthorizationToken);

            var builder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_competitionPrivateRoute}");

            string privateCompetitionQuery = "";
            // The competition code is written into the query as given, with no change by this
            // method.
            privateCompetitionQuery += $"competitionCode={privateCompetitionsParams.CompetitionCode}";
            privateCompetitionQuery += $"&loadCompetitionImage={privateCompetitionsParams.LoadCompetitionImage.ToString()}";
            privateCompetitionQuery += $"&useCachedLeaderboard={privateCompetitionsParams.UseCachedLeaderboard.ToString()}";

            builder.Query = privateCompetitionQuery;

            using var response = await _selmeDex.ClassicApiClient.GetAsync(builder.Uri).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<PublicCompetitionResult>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The only method here that sends no authorization header. The user is named through the
        /// userID query value instead.
        /// </summary>
        public async Task<CompetitionLeaderboardResults> GetCompetitionLeaderboard(CompetitionLeaderboardParams leaderboardParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();

            var uriBuilder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_competitionLeaderboardRoute}");

            string leaderBoardQuery = "";
            leaderBoardQuery += $"userID={leaderboardParams.UserID.ToString()}";
            leaderBoardQuery += $"&competitionGuid={leaderboardParams.CompetitionGuid.ToString()}";
            // Each value goes in through its default string form, and resultType is interpolated
            // directly, just as gameType is in GetPublicCompetitions.
            leaderBoardQuery += $"&resultSize={leaderboardParams.ResultSize.ToString()}";
            leaderBoardQuery += $"&resultType={leaderboardParams.ResultType}";
            leaderBoardQuery += $"&userAvatars={leaderboardParams.UserAvatars.ToString()}";
            uriBuilder.Query = leaderBoardQuery;

            using var response = await _selmeDex.ClassicApiClient.GetAsync(uriBuilder.Uri).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<CompetitionLeaderboardResults>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the new competition's guid. It is read from the response body, not from a header
        /// as StartCompeteSessionAsync does.
        /// </summary>
        public async Task<Guid> CreateCompetitionTournament(CompetitionTournamentParams tournamentParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(tournamentParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(tournamentParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_tournamentCreateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<Guid>(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Same flow as CreateCompetitionTournament. The four create methods differ only in route
        /// and params type.
        /// </summary>
        public async Task<Guid> CreateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(skillsChallengeParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_skillsChallengeCreateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<Guid>(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Posts the closest-to-the-pin params to their own create route and reads the new guid
        /// from the body.
        /// </summary>
        public async Task<Guid> CreateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(closestToThePinParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_closestToThePinCreateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<Guid>(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Posts the longest-drive params to their own create route and reads the new guid from the
        /// body.
        /// </summary>
        public async Task<Guid> CreateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(longestDriveParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_longestDriveCreateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<Guid>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Reuses the create params type but posts to the update route. No body is read, so the
        /// caller learns the outcome only through ValidateServerResponseAsync.
        /// </summary>
        public async Task UpdateCompetitionTournament(CompetitionTournamentParams tournamentParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(tournamentParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(tournamentParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_tournamentUpdateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Same as UpdateCompetitionTournament but with the skills-challenge route and params type.
        /// </summary>
        public async Task UpdateCompetitionSkillsChallenge(CompetitionSkillsChallengeParams skillsChallengeParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(skillsChallengeParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_skillsChallengeUpdateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Same update flow with the closest-to-the-pin route and params type.
        /// </summary>
        public async Task UpdateCompetitionClosestToThePin(CompetitionClosestToThePinParams closestToThePinParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(closestToThePinParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_closestToThePinUpdateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }
        /// <summary>
        /// Same update flow with the longest-drive route and params type.
        /// </summary>
        public async Task UpdateCompetitionLongestDrive(CompetitionLongestDriveParams longestDriveParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

            var json = JsonConvert.SerializeObject(longestDriveParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_longestDriveUpdateRoute, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The competition guid is sent twice: once in the CompetitionGuid query parameter built by
        /// QueryParamBuilder, and once inside the serialized params body.
        /// </summary>
        public async Task DeleteCompetition(CompetitionDeleteParams deleteCompetitionParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(deleteCompetitionParams.AuthorizationToken);

            var uriBuilder = new UriBuilder($"{_selmeDex.ClassicApiClient.BaseAddress?.ToString()}{_competitionDeleteRoute}");
            QueryParamBuilder queryBuilder = QueryParamBuilder.Create();
            queryBuilder.Add("CompetitionGuid", deleteCompetitionParams.CompetitionGuid.ToString());

            // The query comes from QueryParamBuilder here, not from hand-joined strings as in the
            // GET methods, but it is set on the UriBuilder the same way.
            uriBuilder.Query = queryBuilder.Build();

            var json = JsonConvert.SerializeObject(deleteCompetitionParams);
            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            // PostAsync gets the full Uri here, not a relative route, because the query has to
            // travel with the request.
            using var response = await _selmeDex.ClassicApiClient.PostAsync(uriBuilder.Uri, content).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
        }
    }
}
