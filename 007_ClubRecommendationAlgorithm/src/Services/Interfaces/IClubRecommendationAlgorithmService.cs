using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    /// <summary>
    /// Ranked club heads and a shaft flex from one measured shot, and the optimal shot lookup.
    /// </summary>
    public interface IClubRecommendationAlgorithmService : IOptimalShotDataService
    {
        ValueTask<ClubRecommendationResponse> GenerateClubRecommendationsAsync(GamerInput gamerInput, SortBy sortBy = SortBy.TotalDistance);
    }
}
