/*
 * Explicit values 0 to 3 identify the pro feature kinds.
 */
namespace Zenlanix.Components.Popups
{
    public enum ProFeatureType
    {
        PerformanceAnalysis = 0,
        SessionHistory = 1,
        FocusedPractice = 2,
        SignatureFit = 3
    }
}
