/*
 * Extends the comparison event source. It adds calls that switch one shot group, a predicate's
 * matches or a whole session in or out of comparison, a recalculation, and the largest offline
 * value.
 */
using System;
using Zenlanix.DataStructures.Model;
using Zenlanix.DataStructures.Shot;

public interface IComparisonSystem : IComparisonEmittor
{
    void SetSessionEnabledForComparison(PerformanceSession session, bool isEnabled);
    void SetEnabledForComparison(ShotGroup shotGroup, bool isEnabled);
    void SetEnabledForComparison(Predicate<ShotGroup> shotGroupPredicate, bool isEnabled);
    ShotGroupDataModel.ShotGroupsForComparison Current { get; set; }
    void Recalculate();
    float GetLargestOffline();
}
