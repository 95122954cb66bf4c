using System;
using System.Threading.Tasks;
using SytaTra.Models.Shots;
using SytaTra.Models.Sessions;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// ShotService's public surface.
    /// </summary>
    public interface IShotService
    {
        /// <summary>
        /// ClubDataAsync returns no result, unlike the ball-data and play calls.
        /// </summary>
        Task ClubDataAsync(ClubDataParams clubDataParams);

        Task<ShotPlayResult> ShotPlayAsync(ShotPlayParams shotPlayParams);

        Task<ShotBallResult> BallDataAsync(BallDataParams ballDataParams);

        Task<string> HoleScoreAsync(HoleScoreParams holeScoreParams);

        /// <summary>
        /// The three competition shot calls lack the Async suffix but still return tasks.
        /// </summary>
        Task<ClosestToThePinResult> ClosestToThePin(ClosestToThePinParams closestToThePinParams);

        Task<LongestDriveResult> LongestDriveShot(LongestDriveParams longestDriveParams);

        Task<SkillsChallengeResult> SkillsChallengeShot(SkillsChallengeParams skillsChallengeParams);
    }
}
