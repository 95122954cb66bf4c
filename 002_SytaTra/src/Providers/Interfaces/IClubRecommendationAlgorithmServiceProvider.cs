/*
 * Supplies a club recommendation algorithm service built from a club database file path and an
 * optional password that defaults to null. Only the overload that takes a caller's distance
 * calculation service is not marked obsolete.
 */
using ClubRecommendationAlgorithm.Services.Interfaces;
using System;

namespace SytaTra.Providers.Interfaces
{
    public interface IClubRecommendationAlgorithmServiceProvider
    {
        [Obsolete("This method is included for backwards compatibility & internal testing purposes only. Use the other overload of this method and pass in your own implementation of IDistanceCalculationService.")]
        IClubRecommendationAlgorithmService GetService(string excelClubDatabaseFileLocation, string password = null);

        IClubRecommendationAlgorithmService GetService(IDistanceCalculationService distanceCalculationService, string excelClubDatabaseFileLocation, string password = null);
    }
}
