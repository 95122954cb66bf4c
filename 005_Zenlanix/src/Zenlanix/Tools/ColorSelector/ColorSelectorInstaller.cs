/*
 * Binds ColorSelectorCoordinator as a non-lazy Zenject singleton under itself and all its
 * interfaces. It also binds the serialized CameraColorTextureController instance the coordinator
 * takes in its constructor.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    [ExecuteAlways]
    public class ColorSelectorInstaller : MonoInstaller
    {
        [SerializeField] CameraColorTextureController _viewController;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ColorSelectorCoordinator>().AsSingle().NonLazy();
            Container.Bind<CameraColorTextureController>().FromInstance(_viewController).AsSingle();
        }
    }
}
