/*
 * Zenject factory that makes a ShotController for a parent element. It supplies the session data
 * aggregator, the shot action handler and the normalization data source it received at
 * construction.
 */
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.UI.Base.Factory {
    public class ShotControllerFactory : PlaceholderFactory<VisualElement, ShotController> {
        private SessionDataAggregator _sessionDataAggregator;
        private IShotControllerActionHandler _actionHandler;
        private INormalizationSessionDataSource _normalizationSessionDataSource;

        public ShotControllerFactory(SessionDataAggregator sessionDataAggregator, IShotControllerActionHandler actionHandler, InjectionCoordinator injectionCoordinator, INormalizationSessionDataSource normalizationSessionDataSource) {
            this._sessionDataAggregator = sessionDataAggregator;
            this._actionHandler = actionHandler;
            this._normalizationSessionDataSource = normalizationSessionDataSource;
        }

        /// <summary>
        /// Each call returns a new controller, and the three dependencies are shared by all of
        /// them.
        /// </summary>
        public ShotController Create(VisualElement parent) {
            return new ShotController(parent, _sessionDataAggregator, _actionHandler, _normalizationSessionDataSource);
        }
    }
}
