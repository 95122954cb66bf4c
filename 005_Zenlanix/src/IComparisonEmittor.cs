/// <summary>
/// Exposes only the comparison event, so listeners can subscribe without the full comparison
/// system.
/// </summary>
public interface IComparisonEmittor
{
    event ComparisonSystem.OnComparison OnComparisonOfShotGroups;
}
