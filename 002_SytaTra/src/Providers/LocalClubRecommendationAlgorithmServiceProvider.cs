using ClubRecommendationAlgorithm.Services;
using ClubRecommendationAlgorithm.Services.Interfaces;
using SytaTra.Providers.Interfaces;
using SytaTra.Services;
using System;

namespace SytaTra.Providers
{
    /// <summary>
    /// Builds a club recommender that reads club settings from a local Excel file instead of the
    /// service.
    /// </summary>
    public class LocalClubRecommendationAlgorithmServiceProvider : IClubRecommendationAlgorithmServiceProvider
    {
        /// <summary>
        /// Returns an implementation of <see cref="IClubRecommendationAlgorithmService"/> to the caller
        /// </summary>
        /// <param name="excelClubDatabaseFileLocation">Path for the Excel file that contains the club configurations</param>
        /// <param name="password">String that represents the password to unlock the Excel file if encrypted</param>
        /// <returns>A local instance of <see cref="ClubRecommendationAlgorithmService"/> in charge of calculating the recommended club</returns>
        [Obsolete("This method is included for backwards compatibility & internal testing purposes only. Use the other overload of this method and pass in your own implementation of IDistanceCalculationService.")]
        public IClubRecommendationAlgorithmService GetService(string excelClubDatabaseFileLocation, string? password = null)
        {
            // The password is passed through unchanged; null means the file is opened without one.
            return new ClubRecommendationAlgorithmService(new LocalClubRecommendationDataService(new ExcelFileLocalClubDbReaderService(new EmbeddedResourceService(), excelClubDatabaseFileLocation, password)), new LegacyDistanceCalculationService());
        }

        /// <summary>
        /// Returns an implementation of <see cref="IClubRecommendationAlgorithmService"/> to the caller
        /// </summary>
        /// <param name="distanceCalculationService">Choose between implementation of <see cref="IDistanceCalculationService"/></param>
        /// <param name="excelClubDatabaseFileLocation">Path for the Excel file that contains the club configurations</param>
        /// <param name="password">String that represents the password to unlock the Excel file if encrypted</param>
        /// <returns>A local instance of <see cref="ClubRecommendationAlgorithmService"/> in charge of calculating the recommended club</returns>
        public IClubRecommendationAlgorithmService GetService(IDistanceCalculationService distanceCalculationService, string excelClubDatabaseFileLocation, string? password = null)
        {
            // Same wiring as the obsolete overload, except the caller supplies the distance
            // calculation.
            return new ClubRecommendationAlgorithmService(new LocalClubRecommendationDataService(new ExcelFileLocalClubDbReaderService(new EmbeddedResourceService(), excelClubDatabaseFileLocation, password)), distanceCalculationService);
        }
    }
}
