/*
 * Implicit states run from None at 0 to ResultsAfterTesting at 3.
 */
namespace Zenlanix.Coordinators
{
    public enum SfeState
    {
        None,
        Summary,
        ClubRecommendation,
        ResultsAfterTesting
    }
}
