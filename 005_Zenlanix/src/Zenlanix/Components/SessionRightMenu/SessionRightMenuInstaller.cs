/*
 * Binds the right menu's coordinator, its data aggregator and the view controller from the prefab.
 * It also supplies the light and dark colour settings to the coordinator under fixed ids.
 */
using Zenlanix.Global.Settings;
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class SessionRightMenuInstaller : PrefabInstallerBase
    {
        [SerializeField] private SessionRightMenuController _viewController;
        [SerializeField] private UIColorSettings _colorSettingsDark;
        [SerializeField] private UIColorSettings _colorSettingsLight;

        public override void InstallBindings()
        {
            BindCoordinator<SessionRightMenuCoordinator>();
            // The aggregator is one shared instance bound to all its interfaces. NonLazy builds it
            // at install time, so its constructor registers its injection request right away.
            Container.BindInterfacesAndSelfTo<SessionRightMenuDataAggregator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SessionRightMenuController>().FromInstance(_viewController);
            
            // These ids and the WhenInjectedInto condition make both settings visible only to the
            // coordinator, which must ask for them by id.
            Container.BindInstance(_colorSettingsLight).WithId("colorsLight").WhenInjectedInto<SessionRightMenuCoordinator>();
            Container.BindInstance(_colorSettingsDark).WithId("colorsDark").WhenInjectedInto<SessionRightMenuCoordinator>();
        }
    }
}
