/*
 * Sends one skills-challenge shot to a REST endpoint and returns the server's reply as a string.
 * SendShotAsync first rejects null inputs. It then flattens the shot's ball data, its optional
 * putt data and its skills-challenge fields into one SkillsChallengeShotRequest. It posts that
 * request as JSON with an authorization header and removes double quotes from a successful
 * response body. The RestClient given to the constructor supplies the base address, and this class
 * adds only the relative resource path.
 */
using RestSharp;
using System.Threading.Tasks;
using SelmeDex.Models;
using System.Threading;
using System;

namespace SelmeDex.Apis.SkillsChallenge
{
    public class SkillsChallengeApi<TSessionModel, TShotModel> : ISkillsChallengeApi<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel, TShotModel>, new() where TShotModel : Shot<TSessionModel, TShotModel>, new()
	{
		/// <summary>
		/// Shared by every call. It is set once in the constructor and never replaced.
		/// </summary>
		RestClient client;
		public SkillsChallengeApi(RestClient client)
		{
			this.client = client;
		}

		/// <summary>
		/// Returns the response body with its quotes removed. A failed response, or a null argument
		/// or club type, throws a plain Exception.
		/// </summary>
		public async Task<string> SendShotAsync(TShotModel shot, string sessionGuid, string authToken, string callerApplication, CancellationToken token)
		{
			// The checks run in this order, so the first null found decides the message. The club
			// type check comes before the argument checks.
			if (shot.ClubTypeID == null)
			{
				throw new Exception("club type id cannot be null, should at least be '1'");
			}

			if (sessionGuid == null)
			{
				throw new Exception("session guid cannot be null");
			}

			if (authToken == null)
			{
				throw new Exception("auth token cannot be null");
			}

			if (callerApplication == null)
			{
				throw new Exception("CallerApplication token cannot be null");
			}

			var request = new RestRequest("api/shot/fpc/skillchallenge", Method.POST);
			request.JsonSerializer = NewtonsoftJsonSerializer.Default;
			request.AddHeader("Content-Type", "application/json");
			// The token goes after a custom scheme word rather than the Bearer scheme.
			request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
			BallData ball = shot.BallData;
            // ApplicationCode and ApplicationType are sent as empty strings, which replaces their
            // null defaults. Fields set nowhere here, such as DeviceName and TotalSpin_RPM, keep
            // their class defaults.
            SkillsChallengeShotRequest ballData = new SkillsChallengeShotRequest(sessionGuid, callerApplication)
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
                CallerApplication = callerApplication,
                ClubTypeID = shot.ClubTypeID ?? "1",
                ClubName = shot.ClubName,
                FlightDescentAngle_DEG = ball.FlightDescentAngle_DEG,
                FlightOfflineDistance_M = ball.FlightOfflineDistance_M,
                FlightMaxHeight_M = ball.FlightMaxHeight_M,
                FlightCarryDistance_M = ball.FlightCarryDistance_M,
                FlightTotalDistance_M = ball.FlightTotalDistance_M,
                SideSpin_RPM = ball.SideSpin_RPM,
                ShotType = shot.ShotType
            };

            // The putt fields stay null unless the shot carries putt data. AzimuthDeflection_DEG
            // takes the ball's Azimuth_DEG, not a value from the putt data.
            if (shot.PuttBallData != null) {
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


            // SkillsChallengeData is read without a null check, so every shot sent here must carry
            // it.
            ballData.StationID = shot.SkillsChallengeData.StationID;
            ballData.SessionTotalShots = shot.SkillsChallengeData.SessionTotalShots;
            ballData.ShotScore = shot.SkillsChallengeData.ShotScore;
            ballData.ShotNumber = shot.SkillsChallengeData.ShotNumber;

            request.AddJsonBody(ballData);

            // The cancellation token is passed to RestSharp, so cancelling stops the request in
            // flight.
            var response = await client.ExecuteTaskAsync<string>(request, token);
			if (response.IsSuccessful())
			{
				// A JSON string reply such as "abc-123" in quotes comes back as abc-123. Every
				// double quote is removed, not only the outer pair.
				return response.Content.Replace("\"", "");
			}
			else
			{

				// The exception has no message, and the response status and body are discarded.
				throw new Exception();
			}
		}
	}
}
