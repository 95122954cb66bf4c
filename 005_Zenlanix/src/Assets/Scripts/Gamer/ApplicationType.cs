// The kind of application a shot group is made for (ResultsAfterTestingClubsState stores it as the group's ClubType).
namespace Assets.Scripts.Gamer
{
    /// <summary>
    /// Golf is 1, the ClubType the other fitting states (ClubRecommendationState) give their shot groups.
    /// </summary>
    public enum ApplicationType
    {
        Golf = 1
    }
}
