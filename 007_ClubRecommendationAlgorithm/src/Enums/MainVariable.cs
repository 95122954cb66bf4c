namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// The measured value that deviates most from the player's club baseline.
    /// </summary>
    public enum MainVariable
    {
        LaunchAngle = 0,

        SpinRpm = 1,
    }
}
