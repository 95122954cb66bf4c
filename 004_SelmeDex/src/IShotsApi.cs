using SelmeDex.Models;
using RestSharp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SelmeDex
{
    /// <summary>
    /// ClubSync treats SendClubData's result as the club guid and passes it to observers. Before
    /// calling, ClubSync requires the shot to already have a ShotGuid. onError receives the raw
    /// RestSharp response. SendBallData also takes the caller application, which SendClubData does
    /// not.
    /// </summary>
    public interface IShotsApi<TSessionModel,TShotModel>
        where  TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : SelmeDex.Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Sends a single ball after hit by player
        /// </summary>
        /// <param name="SendBall"></param>
        /// <param name="api_key"></param>
        /// <returns></returns>
        Task<string> SendBallData(TShotModel shot, string sessionGuid, string authToken, string CallerApplication, CancellationToken token,
            System.Action<IRestResponse> onError = null);

        /// <summary>
        /// Sends a single club data after hit by player
        /// </summary>
        /// <param name="SendClub"></param>
        /// <param name="Unused"></param>
        /// <returns></returns>
        Task<string> SendClubData(TShotModel shot, string sessionGuid, string authToken, CancellationToken token, System.Action<IRestResponse> onError = null);

        /// <summary>
        /// Deletes a shot by ShotId
        /// </summary>
        /// <param name="DeleteShot"></param>
        /// <param name="api_key"></param>
        /// <returns></returns>
        Task<string> DeleteShot(string shotGuid, string auth, CancellationToken token, System.Action<IRestResponse> onError = null);
    }
}
