/*
 * Three athletic categories for fitting data: traditional, blend or modern.
 */
namespace Scripts.Data.PerformanceFittingData
{
	public enum AthleticType
	{
		Traditional,
		Blend,
		Modern
	}
}
