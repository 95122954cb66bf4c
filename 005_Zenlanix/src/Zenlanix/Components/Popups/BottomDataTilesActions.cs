/*
 * Contracts around the bottom data tiles. A data source streams tile configs, visibility, show and
 * hide signals for the options view, and the drag-bar position. An action handler takes drag,
 * parameter-removal and add-button input. Other sources report SFE start and finish and
 * left-hand-menu visibility.
 */
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using System;
using UniRx;

namespace Zenlanix.Components.Popups
{
    public interface IBottomDataTilesDataSource
    {
        IObservable<DataTileConfig> OnDataTilesUpdateObservable { get; }
        IObservable<bool> OnShowObservable { get; }
        IObservable<Unit> OnShowDataTileOptionsViewObservable { get; }
        IObservable<Unit> OnHideDataTileOptionsViewObservable { get; }
        /// <summary>
        /// Emits a position named as a percentage, while OnDragBarPositionChanged takes a plain
        /// float position.
        /// </summary>
        IObservable<float> OnSetDragBarPositionPercentage { get; }
    }

    public interface IBottomDataTilesActionHandler
    {
        void OnDragBarPositionChanged(float position);
        void RemoveParameter(ShotParameter shotParameter);
        void OnSetAddButton(bool isAddButtonOn);
    }

    /// <summary>
    /// Read-only bools for panels and dialogs being open; they are read on demand rather than
    /// observed.
    /// </summary>
    public interface IDataTileControllerDataSource
    {
        bool IsDataTileOptionsPageOpen { get; }
        bool IsClubsAndTagsSelectionPanelOpen { get; }
        bool IsAveragesPanelOpen { get; }
        bool IsReportsPopupPanelOpen { get; }
        bool IsReportsPageOpen { get; }
        bool IsTargetModePanelOpen { get; }
        bool IsRightHandMenuOpen { get; }
        bool IsConfirmEndSessionDialog { get; }
    }

    public interface IBottomDataTilesSFEDataSource
    {
        IObservable<Unit> onSfeStartObservable { get; }
        IObservable<Unit> onSfeFinishedObservable { get; }
    }

    public interface IBottomDataTilesControllerLhmDataSource
    {
        IObservable<bool> OnVisibilityChangeObservable { get; }
    }
}
