/*
 * Session streams for the left menu: session view models added and removed, the active shot group
 * and session, and compare mode toggles. ILeftMenuCoordinatorDataSource declares each of these
 * members with the same signature, so one class can implement both.
 */
using System;
using SelmeDex;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuDASessionDataSource
    {
        IObservable<ShotTree.Models.SessionViewModel> OnSessionViewModelObservable { get; }
        IObservable<ShotTree.Models.SessionViewModel> OnSessionViewModelRemovedObservable { get; }
        /// <summary>
        /// global:: points at the top-level ShotTree namespace, not Zenlanix.Tools.ShotTree.
        /// </summary>
        IObservable<global::ShotTree.ShotGroupViewModel> OnActiveShotGroupSetObservable { get; }
        IObservable<PerformanceSession> OnActiveSessionSetObservable { get; }
        IObservable<bool> OnCompareModeToggleObservable { get; }
	}
}
