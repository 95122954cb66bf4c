namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// Direction a club head tends to send the ball; None is left out when every tendency is
    /// accepted.
    /// </summary>
    public enum DirectionTendency
    {
        None = 0,

        Right = 1,

        StraightRight = 2,

        Straight = 3,

        StraightLeft = 4,

        Left = 5,
    }
}
