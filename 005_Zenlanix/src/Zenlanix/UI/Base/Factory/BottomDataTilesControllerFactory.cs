/*
 * Zenject factory that builds DataTileController instances for the bottom data tiles. Most
 * dependencies come through the constructor. The tile data source arrives later through a callback
 * registered with the injection coordinator, and the analytics coordinator arrives through Zenject
 * method injection after construction. Create passes whatever those fields hold at call time into
 * each new controller, so a controller created before either arrives receives null for it.
 */
using Zenlanix.Components.Popups;
using DataSystem;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Utils;
using UnityEngine;
using Zenject;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.UnitDisplay;
using Zenlanix.UI.Base;
using UnityEngine.UIElements;
using SegmentAnalytics;

namespace Zenlanix.UI.Base.Factory {
    public class BottomDataTilesControllerFactory : PlaceholderFactory<VisualElement, DataTileController> {
        private readonly VisualElement _container;
        private readonly IGenericSessionDataSource _sessionDataSource;
        private readonly IBottomDataTilesActionHandler _actionHandler;
        private readonly InputCoordinator _inputCoordinator;
        private readonly CameraLocationCoordinator _cameraLocationCoordinator;
        private IDataTileControllerDataSource _dataSource;
        private DataSystemFacade _dataSystemFacade;
        private INormalizationSessionDataSource _normalizationSessionDataSource;
        private ISessionRepoDataSource _sessionRepoDataSource;
        private LeftMenuDataAggregator _leftMenuDataAggregator;
        private AnalyticsCoordinator _analyticsCoordinator;

        public BottomDataTilesControllerFactory(IGenericSessionDataSource sessionDataSource, IBottomDataTilesActionHandler actionHandler, InputCoordinator inputCoordinator, InjectionCoordinator injectionCoordinator, LeftMenuDataAggregator leftMenuDataAggregator, DataSystemFacade dataSystemFacade, ISessionRepoDataSource sessionRepoDataSource, INormalizationSessionDataSource normalizationSessionDataSource) {
            this._sessionRepoDataSource = sessionRepoDataSource;
            this._sessionDataSource = sessionDataSource;
            this._actionHandler = actionHandler;
            this._inputCoordinator = inputCoordinator;
            this._dataSystemFacade = dataSystemFacade;
            this._leftMenuDataAggregator = leftMenuDataAggregator;
            this._normalizationSessionDataSource = normalizationSessionDataSource;
            // Registers Injection as the receiver for IDataTileControllerDataSource; _dataSource
            // keeps the last value delivered.
            injectionCoordinator.Inject<IDataTileControllerDataSource>(Injection);
        }

        private void Injection(IDataTileControllerDataSource dataSource) {
            this._dataSource = dataSource;
        }

        /// <summary>
        /// Zenject calls this after the constructor, so _analyticsCoordinator is still null while
        /// the constructor runs.
        /// </summary>
        [Inject]
        private void Inject(AnalyticsCoordinator analyticsCoordinator) {
            this._analyticsCoordinator = analyticsCoordinator;
        }

        /// <summary>
        /// Takes a ShotParameter in addition to the factory's VisualElement parameter and builds
        /// the controller with new, so the container injects nothing into it. Each dependency comes
        /// from this factory's fields.
        /// </summary>
        public DataTileController Create(VisualElement container, ShotParameter shotParameter) {
            return new DataTileController(_sessionDataSource, _actionHandler, _inputCoordinator, _dataSource,
                container, _leftMenuDataAggregator, _normalizationSessionDataSource, _sessionRepoDataSource,
                shotParameter, _analyticsCoordinator);
        }
    }
}
