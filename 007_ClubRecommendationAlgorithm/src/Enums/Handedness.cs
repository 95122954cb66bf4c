namespace ClubRecommendationAlgorithm
{
    /// <summary>
    /// None leaves the candidates unfiltered by hand.
    /// </summary>
    public enum Handedness
    {
        None = 0,

        RightHanded = 1,

        LeftHanded = 2,
    }
}
