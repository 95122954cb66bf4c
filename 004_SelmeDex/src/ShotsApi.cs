/*
 * Sends three POST calls to the shot service over a caller-supplied RestClient: delete a shot,
 * upload a shot's ball data, and upload its club data. Each method checks required arguments,
 * builds a JSON body serialized with Newtonsoft and an 'FS-Authorization-Token' header, then
 * awaits the call with the given cancellation token. On success it returns the response body with
 * every double quote removed. On failure it hands the raw response to onError before throwing,
 * except that DeleteShot returns the body for a 400 status. The class keeps no state beyond the
 * client, though club data needs the shot's guid to be set already.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SelmeDex;
using SelmeDex.Models;

namespace SelmeDex
{
    /// <summary>
    /// The constraints tie the session and shot models to each other and require parameterless
    /// constructors, so a session type and shot type must be used as a matching pair.
    /// </summary>
    public class ShotsApi<TSessionModel, TShotModel> : IShotsApi<TSessionModel, TShotModel>
    where TSessionModel : Session<TSessionModel, TShotModel>, new()
    where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Shared by every call; requests use relative paths such as "api/shot/delete", so the
        /// client's base address decides which server is reached.
        /// </summary>
        RestClient client;

        public ShotsApi(RestClient client)
        {
            // Stored without a check; a null client only fails at the first request, with a
            // NullReferenceException.
            this.client = client;
        }

        /// <summary>
        /// Delete a shot from the service
        /// </summary>
        /// <param name="shotGuid"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <param name="onError"></param>
        /// <returns></returns>
        public async Task<string> DeleteShot(string shotGuid, string authToken, CancellationToken token, Action<IRestResponse> onError)
        {
            // Argument checks throw a plain Exception before any request is built, so nothing
            // reaches the network for null inputs.
            if (shotGuid == null)
                throw new Exception("shot guid cannot be null");

            if (authToken == null)
                throw new Exception("auth token cannot be null");

            var request = new RestRequest("api/shot/delete", Method.POST);

            request.JsonSerializer = NewtonsoftJsonSerializer.Default;
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);

            // The guid is wrapped in a body object and serialized as JSON through the Newtonsoft
            // serializer set above.
            var delete = new DeleteBallRequest(shotGuid);
            request.AddJsonBody(delete);

            var response = await client.ExecuteTaskAsync<string>(request, token);

            // Writes the raw body to the console on every call, successful or not.
            System.Console.WriteLine(">>>>Delete Shot " + response.Content + "<<");
            if (response.IsSuccessful())
            {
                // Replace strips all double quotes, not only the outer pair: a body of "\"abc\""
                // becomes abc.
                return response.Content.Replace("\"", "");
            }
            else
            {
                // onError runs before the status is examined, so it also sees 400 responses that
                // are then returned as normal results; a null onError would throw here instead.
                onError(response);

                // For 400 the stripped body is returned like a success, so the caller cannot tell
                // the two apart from the return value alone.
                if(response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    return response.Content.Replace("\"", "");
                }

                // Thrown with no message; the response details reach the caller only through
                // onError.
                throw new Exception();
            }
        }

        /// <summary>
        /// Send ball data for a shot
        /// </summary>
        /// <param name="shot"></param>
        /// <param name="sessionGuid"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <param name="onError"></param>
        /// <returns></returns>
        public async Task<string> SendBallData(TShotModel shot, string sessionGuid, string authToken, string CallerApplication, CancellationToken token, Action<IRestResponse> onError)
        {
            // Only ClubTypeID is checked on the shot; a null shot or null BallData fails later
            // with a NullReferenceException.
            if (shot.ClubTypeID == null)
                throw new Exception("club type id cannot be null, should at least be '1'");

            if (sessionGuid == null)
                throw new Exception("session guid cannot be null");

            if (authToken == null)
                throw new Exception("auth token cannot be null");

            if (CallerApplication == null)
                throw new Exception("CallerApplication token cannot be null");

            var request = new RestRequest("api/shot/balldata", Method.POST);

            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);

            var ball = shot.BallData;

            // The constructor sets SessionID and CallerApplication. Properties not assigned here
            // keep their defaults: floats such as TotalSpin_RPM stay 0, ApplicationID stays 0, and
            // the putt fields stay null unless the block below fills them.
            var ballData = new ShotBallRequest(sessionGuid, CallerApplication)
            {
                ApplicationCode = "",
                ApplicationType = "",
                Azimuth_DEG = ball.Azimuth_DEG,
                BackSpin_RPM = ball.BackSpin_RPM,
                BallName = shot.BallName,
                BallSpeed_MS = ball.BallSpeed_MS,
                BallTypeID = shot.BallTypeID,
                BayId = shot.BayId,
                Elevation_DEG = ball.Elevation_DEG,
                CallerApplication = CallerApplication,
                ClubTypeID = shot.ClubTypeID ?? "1",
                ClubName = shot.ClubName,
                FlightDescentAngle_DEG = ball.FlightDescentAngle_DEG,
                FlightOfflineDistance_M = ball.FlightOfflineDistance_M,
                FlightMaxHeight_M = ball.FlightMaxHeight_M,
                FlightCarryDistance_M = ball.FlightCarryDistance_M,
                FlightTotalDistance_M = ball.FlightTotalDistance_M,
                SideSpin_RPM = ball.SideSpin_RPM,
                ShotType = shot.ShotType,
            };

            // Putt and chip fields are copied only when PuttBallData exists; otherwise they go out
            // as null in the JSON.
            if (shot.PuttBallData != null)
            {
                // The deflection takes the same value as Azimuth_DEG from the ball data.
                ballData.AzimuthDeflection_DEG = ball.Azimuth_DEG;
                ballData.LaunchSpinAxis_DEG = shot.PuttBallData.LaunchSpinAxis_DEG;
                ballData.LaunchSpinTotal_RPM = shot.PuttBallData.LaunchSpinTotal_RPM;
                ballData.IdealBallSpeed_RPM = shot.PuttBallData.IdealBallSpeed_RPM;
                ballData.SkidDistance_MM = shot.PuttBallData.SkidDistance_MM;
                ballData.FullRoll_RPM = shot.PuttBallData.FullRoll_RPM;
                ballData.Stimp_M = shot.PuttBallData.Stimp_M;
                ballData.DecelerationAfterRoll_MS2 = shot.PuttBallData.DecelerationAfterRoll_MS2;
                ballData.TimeToFullRoll_S = shot.PuttBallData.TimeToFullRoll_S;
            }


            request.AddJsonBody(ballData);

            var response = await client.ExecuteTaskAsync<string>(request, token);

            if (response.IsSuccessful())
            {
                // Same quote stripping as DeleteShot, so a quoted id string comes back bare.
                return response.Content.Replace("\"", "");
            }
            else
            {
                onError(response);
                // Unlike DeleteShot, every non-success status throws, and the response body
                // becomes the exception message.
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// Send club data for a shot
        /// </summary>
        /// <param name="shot"></param>
        /// <param name="sessionGuid"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <param name="onError"></param>
        /// <returns></returns>
        public async Task<string> SendClubData(TShotModel shot, string sessionGuid, string authToken, CancellationToken token, Action<IRestResponse> onError)
        {
            // Club data is attached to an existing shot by its guid, so the guid must be set,
            // typically by an earlier SendBallData result, before this call.
            if (shot.ShotGuid == null)
                throw new Exception("shot guid cannot be null");

            if (sessionGuid == null)
                throw new Exception("session guid cannot be null");

            if (authToken == null)
                throw new Exception("auth token cannot be null");

            var request = new RestRequest("api/shot/clubdata", Method.POST);

            request.JsonSerializer = NewtonsoftJsonSerializer.Default;
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);

            // Every value is read from shot.ClubData; a null ClubData throws a
            // NullReferenceException here, after the request has already been built.
            var body = new SendClubRequest(sessionGuid, shot.ShotGuid)
            {
                AngleOfAttack_DEG = shot.ClubData.AngleOfAttack_DEG,
                ClubSpeed_MS = shot.ClubData.ClubSpeed_MS,
                ClubSpeedAtImpact_MS = shot.ClubData.ClubSpeedAtImpact_MS,
                Efficiency = shot.ClubData.Efficiency,
                ClubPath_DEG = shot.ClubData.ClubPath_DEG,
                FaceToTarget_DEG = shot.ClubData.FaceToTarget_DEG,
                Lie_DEG = shot.ClubData.Lie_DEG,
                Loft_DEG = shot.ClubData.Loft_DEG,
                FAxis_DEG = shot.ClubData.FAxis_DEG,
                FaceImpactHorizontal_MM = shot.ClubData.FaceImpactHorizontal_MM,
                FaceImpactVertical_MM = shot.ClubData.FaceImpactVertical_MM,
                ClosureRate_DEGS = shot.ClubData.ClosureRate_DEGS,
                ShotDate = shot.ClubData.ShotDate,
            };

            request.AddJsonBody(body);

            var response = await client.ExecuteTaskAsync<string>(request, token);

            if (response.IsSuccessful())
            {
                // Returns the body with all double quotes removed, as in the other two calls.
                return response.Content.Replace("\"", "");
            }
            else
            {
                onError(response);
                // Any non-success status, including 400, throws with the response body as the
                // message after onError has run.
                throw new Exception(response.Content);
            }
        }
    }
}
