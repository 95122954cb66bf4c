namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// Target handicap ranges of a club head; None is left out when every range is accepted.
    /// </summary>
    public enum HandicapRange
    {
        None = 0,

        _0to10 = 1,

        _11to15 = 2,

        _16to20 = 3,

        _20plus = 4,
    }
}
