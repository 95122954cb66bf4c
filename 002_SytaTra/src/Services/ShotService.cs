namespace SytaTra.Services
{
    using SytaTra.Clients;
    using SytaTra.Services.Interfaces;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using SytaTra.Models.Shots;
    using HttpClientLibrary.Extensions;
    using SytaTra.Models.Sessions;

    /// <summary>
    /// This service handles all calls to the classic endpoints under the Shots controller on the server.
    /// </summary>
    public class ShotService : BaseService, IShotService
    {
        /// <summary>
        /// Service for uploading shot data to the classic API. Every call clears the shared request
        /// state first, then adds the caller's token.
        /// </summary>
        private readonly SelmeDex _selmeDex;

        private const string _playShotRoute = "/api/shot/play";
        private const string _clubDataRoute = "/api/shot/clubdata";
        private const string _ballDataRoute = "/api/shot/balldata";
        private const string _holeScoreRoute = "/api/shot/play/scorehole";
        private const string _closestToThePinRoute = "/api/shot/fpc/closesttothepin";
        private const string _longestDriveRoute = "/api/shot/fpc/longestdrive";
        private const string _skillsChallengeRoute = "/api/shot/fpc/skillchallenge";

        /// <summary>
        /// Constructor for the ShotService class.
        /// </summary>
        /// <param name="selmeDex">The SelmeDex instance that called this constructor.</param>
        public ShotService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        /// <summary>
        /// Club data shot
        /// </summary>
        /// <param name="clubDataParams">Parameter object containing Club data type information</param>
        /// <returns>A task</returns>
        public async Task ClubDataAsync(ClubDataParams clubDataParams)
        {
            // ClearRequest is used instead of ResetRequestHeaders plus a JSON header; the body's
            // content type is set on the StringContent itself.
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(clubDataParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(clubDataParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_clubDataRoute, content).ConfigureAwait(false))
            {
                // The awaits from here on omit ConfigureAwait(false), so they resume on the
                // caller's synchronization context if one is present.
                await ValidateServerResponseAsync(response);
            }
        }

        /// <summary>
        /// Add a classic shot data entry to the server.
        /// </summary>
        /// <param name="shotPlayParams">Parameter object containing a user auth token, session Guid, shot stats, unity summary, and launch metrics.</param>
        /// <returns>A ShotPlayResult holding the shot id returned by the server.</returns>
        public async Task<ShotPlayResult> ShotPlayAsync(ShotPlayParams shotPlayParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(shotPlayParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(shotPlayParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_playShotRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The server answers with a JSON string literal holding the shot id, which is
                // deserialized to remove the quotes.
                return new ShotPlayResult { ShotId = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }

        /// <summary>
        /// Send range ball data for a shot.
        /// </summary>
        /// <param name="ballDataParams">Parameter object containing ball data information for a shot.</param>
        /// <returns>A ShotBallResult instance on success.</returns>
        public async Task<ShotBallResult> BallDataAsync(BallDataParams ballDataParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(ballDataParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(ballDataParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_ballDataRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // As with play shots, the returned shot id is a JSON string literal that is
                // unwrapped by deserializing.
                return new ShotBallResult { ShotId = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }

        /// <summary>
        /// Send a hole score entry
        /// </summary>
        /// <param name="holeScoreParams">Parameter object containing Hole score data information</param>
        /// <returns>The string returned by the server.</returns>
        public async Task<string> HoleScoreAsync(HoleScoreParams holeScoreParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(holeScoreParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(holeScoreParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_holeScoreRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The unwrapped JSON string from the server is returned as is, with no result
                // object around it.
                return JsonConvert.DeserializeObject<string>(jsonString);
            }
        }


        /// <summary>
        /// Add a closest to the pin entry to the server for FPC games.
        /// </summary>
        /// <param name="closestToThePinParams">Parameter object containing a user auth token, session Guid, shot stats, unity summary, and launch metrics.</param>
        /// <returns>A ClosestToThePinResult holding the shot id returned by the server.</returns>
        public async Task<ClosestToThePinResult> ClosestToThePin(ClosestToThePinParams closestToThePinParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(closestToThePinParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(closestToThePinParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_closestToThePinRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The shot id is unwrapped from a JSON string literal. This is the same response
                // handling as for longest drive and skills challenge.
                return new ClosestToThePinResult { ShotId = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }

        /// <summary>
        /// Add a longest drive entry to the server for FPC games.
        /// </summary>
        /// <param name="longestDriveParams">Parameter object containing a user auth token, session Guid, shot stats, unity summary, and launch metrics.</param>
        /// <returns>A LongestDriveResult holding the shot id returned by the server.</returns>
        public async Task<LongestDriveResult> LongestDriveShot(LongestDriveParams longestDriveParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(longestDriveParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(longestDriveParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_longestDriveRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The shot id is unwrapped from a JSON string literal.
                return new LongestDriveResult { ShotId = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }

        /// <summary>
        /// Add a skills challenge entry to the server for FPC games.
        /// </summary>
        /// <param name="skillsChallengeParams">Parameter object containing a user auth token, session Guid, shot stats, unity summary, and launch metrics.</param>
        /// <returns>A SkillsChallengeResult holding the shot id returned by the server.</returns>
        public async Task<SkillsChallengeResult> SkillsChallengeShot(SkillsChallengeParams skillsChallengeParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(skillsChallengeParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(skillsChallengeParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.ClassicApiClient.PostAsync(_skillsChallengeRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response);
                var jsonString = await response.Content.ReadAsStringAsync();
                // The shot id is unwrapped from a JSON string literal.
                return new SkillsChallengeResult { ShotId = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }
    }
}
