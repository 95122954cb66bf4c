/*
 * Registers the main menu's coordinator, its data aggregator (as one eagerly created instance) and
 * the scene's controller instance with Zenject.
 */
using Zenlanix.Components.Popups;
using QuickEye.UIToolkit;
using Zenject;
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class MainMenuInstaller : PrefabInstallerBase
    {
        [SerializeField] private MainMenuController _viewController;

        public override void InstallBindings()
        {
            this.BindCoordinator<MainMenuCoordinator>();
            Container.BindInterfacesAndSelfTo<MainMenuDataAggregator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MainMenuController>().FromInstance(_viewController);
        }
        protected void OnValidate()
        {
            // In the editor, fills the field from a MainMenuController on the same GameObject, or
            // sets it to null when there is none.
            TryGetComponent(out _viewController);
        }
    }
}
