namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// The player's primary objective, as the app's questionnaire sets it on GamerInput.
    /// </summary>
    public enum TargetOptimizationType
    {
        DISTANCE = 0,

        DISPERSION = 1,
    }
}
