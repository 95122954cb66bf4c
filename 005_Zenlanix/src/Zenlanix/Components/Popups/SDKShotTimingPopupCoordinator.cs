/*
 * Connects the shot-timing popup controller to the SDK data aggregator's stage events and to the
 * clipboard. Setup hands the controller its model and this coordinator as action handler. It then
 * subscribes each aggregator stream to the matching controller method, with the subscriptions
 * collected in the base class's _disposables. The interface methods unload the popup or copy text
 * to the system clipboard.
 */
using System;
using UniRx;
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class SDKShotTimingPopupCoordinator : PrefabCoordinatorBase, ISDKShotTimingControllerActionHandler
    {
        private readonly SDKShotTimingPopupController _viewController;
        private readonly PrefabLoader _prefabLoader;
        private readonly SDKShotTimingPopupDataAggregator _dataAggregator;
        private SDKShotTimingPopupModel _model;

        public SDKShotTimingPopupCoordinator(SDKShotTimingPopupDataAggregator dataAggregator, PrefabLoader prefabLoader, CanvasSortingOrderController sortingOrderController, SDKShotTimingPopupController viewController)
            : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _prefabLoader = prefabLoader;
            _dataAggregator = dataAggregator;
        }

        /// <summary>
        /// Each call to Setup adds a full new set of subscriptions to _disposables, so a second
        /// call would deliver every event to the controller twice.
        /// </summary>
        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);

            _model = model as SDKShotTimingPopupModel;

            _viewController.SetData(model);
            _viewController.SetActionHandler(this);

            _dataAggregator.OnBallLaunchObservable.Subscribe(_ => _viewController.OnBallLaunch()).AddTo(_disposables);
            _dataAggregator.OnBallSpinObservable.Subscribe(_ => _viewController.OnBallSpin()).AddTo(_disposables);
            _dataAggregator.OnClubObservable.Subscribe(_ => _viewController.OnClub()).AddTo(_disposables);
            _dataAggregator.OnDefaultSingleFrameSimulationObservable.Subscribe(_ => _viewController.OnDefaultSingleFrameSimulation()).AddTo(_disposables);
            _dataAggregator.OnNormalizationSingleFrameSimulationObservable.Subscribe(_ => _viewController.OnNormalizationSingleFrameSimulation()).AddTo(_disposables);
            _dataAggregator.OnFlightStartObservable.Subscribe(_ => _viewController.OnFlightStart()).AddTo(_disposables);
            _dataAggregator.OnFlightEndObservable.Subscribe(_ => _viewController.OnFlightEnd()).AddTo(_disposables);
            _dataAggregator.OnShotCompleteObservable.Subscribe(_ => _viewController.OnShotComplete()).AddTo(_disposables);
            // Club-mode status is passed through as its bool value, unlike the other streams,
            // whose payloads are discarded.
            _dataAggregator.OnClubModeStatusUpdateObservable.Subscribe(_viewController.OnClubModeChange).AddTo(_disposables);
        }

        /// <summary>
        /// Explicit interface implementation, so this can only be called through
        /// ISDKShotTimingControllerActionHandler. It asks the prefab loader to unload the popup
        /// that belongs to this coordinator.
        /// </summary>
        void ISDKShotTimingControllerActionHandler.OnCloseSelected()
        {
            _prefabLoader.UnloadPopupByCoordinator(this);
        }

        void ISDKShotTimingControllerActionHandler.OnCopySelected(string value)
        {
            // GUIUtility.systemCopyBuffer is Unity's access to the operating system clipboard, so
            // this replaces whatever the clipboard held.
            GUIUtility.systemCopyBuffer = value;
        }
    }
}
