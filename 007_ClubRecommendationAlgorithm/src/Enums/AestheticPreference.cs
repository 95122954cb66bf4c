namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// How much the player cares that a head is made for their handicap range.
    /// </summary>
    public enum AestheticPreference
    {
        NotAtAll = 0,

        Somewhat = 1,

        VeryMuch = 2,
    }
}
