/*
 * Data source for the left menu coordinator. It streams the active player, session view models
 * added and removed, the active shot group and session, and compare mode toggles. It also returns
 * the current shot parameter and has setters for handedness and for Lhm visibility. It includes
 * every member of ILeftMenuDASessionDataSource and the GetCurrentShotParameter of
 * ILeftMenuDAAverageDataSource.
 */
using System;
using PRIBEVIO;
using SelmeDex;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public interface ILeftMenuCoordinatorDataSource
    {
        IObservable<FsxLivePlayer<PerformanceSession, PerformanceShot>> OnActivePlayerSetObservable { get; }
        IObservable<ShotTree.Models.SessionViewModel> OnSessionViewModelObservable { get; }
        IObservable<ShotTree.Models.SessionViewModel> OnSessionViewModelRemovedObservable { get; }
        /// <summary>
        /// global:: is needed because Zenlanix.Tools has its own ShotTree namespace that would
        /// otherwise hide this type.
        /// </summary>
        IObservable<global::ShotTree.ShotGroupViewModel> OnActiveShotGroupSetObservable { get; }
        IObservable<PerformanceSession> OnActiveSessionSetObservable { get; }
        ShotParameter GetCurrentShotParameter();
        void SetHandedness(StatusData.ShotDirection direction);
        IObservable<bool> OnCompareModeToggleObservable { get; }
        void SetLhmVisibility(bool isVisible);
    }
}
