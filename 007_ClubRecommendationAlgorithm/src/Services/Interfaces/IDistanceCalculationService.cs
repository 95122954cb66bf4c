using ClubRecommendationAlgorithm.Models;

namespace ClubRecommendationAlgorithm.Services.Interfaces
{
    public interface IDistanceCalculationService
    {
        CarryAndTotalDistance CalculateTotalDistance(
            double ballSpeedMps,
            double launchAngleDeg,
            double azimuthDeg,
            double spinRpm,
            double spinAxisDeg,
            int numberPoints = 2000);
    }
}
