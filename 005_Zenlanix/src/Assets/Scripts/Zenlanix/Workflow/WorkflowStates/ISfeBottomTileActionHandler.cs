/*
 * Defines a handler that takes commands to enable, disable or resize bottom data tiles, and
 * exposes UniRx observables for tile-size, disable and enable events.
 */
using System;
using UniRx;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public interface ISfeBottomTileActionHandler
    {
        IObservable<float> OnSetDataTileSizeForSfeObservable { get; }
        /// <summary>
        /// These Unit streams carry no value; only the arrival of each event matters.
        /// </summary>
        IObservable<Unit> OnDisableTilesForSfeObservable { get; }
        IObservable<Unit> OnEnableTilesForSfeObservable { get; }

        void OnSetEnabled();
        void OnSetDisabled();
        void OnSetDataTileSize(float size);
    }
}
