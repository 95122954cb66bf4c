using System.Threading.Tasks;
using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    public interface IOptimalShotDataService
    {
        ValueTask<OptimalShot> GetOptimalShotAsync(double headSpeedMps, double angleOfAttackDeg);
    }
}
