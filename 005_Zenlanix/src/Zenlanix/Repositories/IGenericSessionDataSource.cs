/*
 * Read side of shared session state. Observables announce changes to comparison groups, compare
 * mode, cleared views, the active shot, added, moved and history-loaded shots, session end and
 * tile resets. Synchronous getters return the current active group, session, shot and comparison
 * set. The comparison set can be read through a property or through GetShotGroupsForComparison.
 * TryGetDuplicateShotGroup follows the Try pattern: it returns whether a match exists and passes
 * that match out.
 */
using System;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.Tools.ShotTree.Models;
using UniRx;

namespace Zenlanix.Repositories
{
    public interface IGenericSessionDataSource
    {
        IObservable<ShotGroupsForComparison> OnShotGroupsForComparisonObservable { get; }
        IObservable<bool> OnCompareModeToggleObservable { get; }
        IObservable<Unit> OnClearViewsObservable { get; }
        bool IsCompareModeOn { get; }

        /// <summary>
        /// Each emission carries a BehaviorSubject, so a subscriber can read the shot view model it
        /// holds now and follow later replacements of it.
        /// </summary>
        IObservable<BehaviorSubject<ShotViewModel>> OnShotSetAsActiveObservable { get; }
        IObservable<PerformanceShot> OnShotAddedObservable { get; }
        IObservable<PerformanceShot> OnHandleShotMoveObservable { get; }

        bool TryGetDuplicateShotGroup(ShotGroup shotGroup, out ShotGroup shotGroupFound);
        bool TryGetDuplicateShotGroup(ShotGroupConfiguration.Configuration shotGroup, out ShotGroup shotGroupFound);

        ShotGroup GetActiveShotGroup();
        PerformanceSession GetActiveSession();
        ShotGroupsForComparison GetShotGroupsForComparison();

        bool AreThereAnyShots { get; }
        ShotViewModel GetActiveShot();
        ShotViewModel GetShotViewModelByShot(PerformanceShot shot);
        ShotViewModel GetShotViewModelForShotGuid(Guid shotGuid);

        IObservable<ShotViewModel> OnShotLoadedFromHistoryObservable { get; }
        int GetShotCount();

        ShotGroupsForComparison ShotGroupsForComparison { get; }
        IObservable<Unit> OnSessionEndedObservable { get; }
        IObservable<Unit> OnResetTilesObservable { get; }
        IObservable<Unit> OnSetActiveShotAsNullObservable { get; }

        bool IsNormalizationEnabledForActiveShotGroup();
    }
}
