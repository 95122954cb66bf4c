namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// Order of the recommended club heads, best first.
    /// </summary>
    public enum SortBy
    {
        TotalScore = 0,

        TotalDistance = 1,
    }
}
