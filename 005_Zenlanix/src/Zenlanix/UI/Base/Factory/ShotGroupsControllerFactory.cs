/*
 * Zenject factory that makes ShotGroupsController instances for a parent element. It gathers six
 * collaborators at construction, including theme, context action handling and normalization data.
 * It passes them, along with the ShotControllerFactory, to each new controller.
 * SessionControllerFactory holds this factory, which makes it the middle link between session and
 * shot controllers.
 */
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Global.Settings;
using Zenlanix.Repositories;
using Zenlanix.Tools.Components.LeftMenu;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.UI.Base.Factory {
    public class ShotGroupsControllerFactory : PlaceholderFactory<VisualElement, ShotGroupsController> {
        private SessionDataAggregator _sessionDataAggregator;
        private PrefabLoaderFactory _prefabLoaderFactory;
        private ShotControllerFactory _shotControllerFactory;
        private ThemeCoordinator _themeCoordinator;
        private IShotGroupMobileContextActionHandler _contextActionHandler;
        private INormalizationSessionDataSource _normalizationSessionDataSource;

        public ShotGroupsControllerFactory(SessionDataAggregator sessionDataAggregator, PrefabLoaderFactory prefabLoaderFactory, ShotControllerFactory shotControllerFactory, ThemeCoordinator themeCoordinator, IShotGroupMobileContextActionHandler contextActionHandler, INormalizationSessionDataSource normalizationSessionDataSource) {
            this._sessionDataAggregator = sessionDataAggregator;
            this._prefabLoaderFactory = prefabLoaderFactory;
            this._shotControllerFactory = shotControllerFactory;
            this._themeCoordinator = themeCoordinator;
            this._contextActionHandler = contextActionHandler;
            this._normalizationSessionDataSource = normalizationSessionDataSource;
        }

        /// <summary>
        /// Built with new, so the container injects nothing into the controller, and the same
        /// collaborator instances are shared by every controller made here.
        /// </summary>
        public ShotGroupsController Create(VisualElement parent) {
            return new ShotGroupsController(parent, _sessionDataAggregator, _prefabLoaderFactory, _themeCoordinator, _shotControllerFactory, _contextActionHandler, _normalizationSessionDataSource);
        }
    }
}
