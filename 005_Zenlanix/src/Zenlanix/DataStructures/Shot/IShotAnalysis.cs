/*
 * Single hook for shot groups chosen for comparison; ICameraItem declares the same signature.
 */
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;

namespace Zenlanix.DataStructures.Shot
{
    public interface IShotAnalysis
    {
        void HandleComparisonOfShotGroups(ShotGroupsForComparison shotGroupsForComparison);
    }
}
