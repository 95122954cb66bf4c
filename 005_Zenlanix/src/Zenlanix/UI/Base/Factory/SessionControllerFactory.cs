/*
 * Zenject factory for SessionController that stores its collaborators once and hands them to each
 * controller built for a SessionViewModel and parent element. It holds the
 * ShotGroupsControllerFactory, which in turn holds the ShotControllerFactory, so session, shot
 * group and shot controllers are made down one chain of factories.
 */
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotTree.Models;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.UI.Base.Factory {
    public class SessionControllerFactory : PlaceholderFactory<SessionViewModel, VisualElement, SessionController> {
        private PrefabLoaderFactory _prefabLoaderFactory;
        private ShotGroupsControllerFactory _shotGroupsControllerFactory;
        private ILeftMenuDASessionDataSource _dataSource;
        private IShotGroupControllerActionHandler _sessionGroupActionHandler;

        public SessionControllerFactory(PrefabLoaderFactory prefabLoaderFactory, ShotGroupsControllerFactory shotGroupsControllerFactory, ILeftMenuDASessionDataSource dataSource, IShotGroupControllerActionHandler sessionGroupActionHandler) {
            this._prefabLoaderFactory = prefabLoaderFactory;
            this._shotGroupsControllerFactory = shotGroupsControllerFactory;
            this._dataSource = dataSource;
            this._sessionGroupActionHandler = sessionGroupActionHandler;
        }

        /// <summary>
        /// The controller is built with new, so every dependency comes from these fields rather
        /// than from the container.
        /// </summary>
        public SessionController Create(SessionViewModel model, VisualElement parent) {
            return new SessionController(model, parent, _prefabLoaderFactory, _dataSource, _sessionGroupActionHandler, _shotGroupsControllerFactory);
        }
    }
}
