using System.Collections.Generic;
using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    /// <summary>
    /// The club data the recommendation reads: the player's club head, tested averages per head,
    /// the candidate clubs and the optimal shots.
    /// </summary>
    public interface IClubRecommendationDataService : IOptimalShotDataService
    {
        ValueTask<string> GetClubHeadReferenceIdAsync(string clubReferenceId);

        ValueTask<IReadOnlyDictionary<string, AvgLaunchAngleSpinRate>> GetAvgLaunchAnglesAndSpinRatesAsync(IEnumerable<string> clubReferenceIds);

        ValueTask<IEnumerable<ClubModel>> GetClubCandidatesAsync(GamerInput gamerInput, IEnumerable<DirectionTendency> desiredDirectionTendencies, IEnumerable<HandicapRange> acceptableHandicapRanges);
    }
}
