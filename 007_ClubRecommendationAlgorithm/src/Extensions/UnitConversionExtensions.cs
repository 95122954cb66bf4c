namespace ClubRecommendationAlgorithm.Extensions
{
    /// <summary>
    /// Unit conversions used by the recommendation.
    /// </summary>
    public static class UnitConversionExtensions
    {
        /// <summary>
        /// 1 m is 1/0.9144 yd; 100 m gives 109.36 yd.
        /// </summary>
        private const double YardsPerMeter = 1.0936132983377078;
        /// <summary>
        /// 1 m/s is 3600/1609.344 mph; 40 m/s gives 89.48 mph.
        /// </summary>
        private const double MilesPerHourPerMeterPerSecond = 2.2369362920544025;

        public static double MetersToYards(this double meters) => meters * YardsPerMeter;

        public static double MetersPerSecondToMilesPerHour(this double metersPerSecond) => metersPerSecond * MilesPerHourPerMeterPerSecond;
    }
}
