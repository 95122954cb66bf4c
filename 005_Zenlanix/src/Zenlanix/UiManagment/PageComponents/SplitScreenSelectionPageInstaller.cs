/*
 * Registers the scene's SplitScreenOptionsController with Zenject as one shared instance, bound
 * under its concrete type and under any interfaces it implements.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SplitScreenSelectionPageInstaller : MonoInstaller
    {
        [SerializeField] SplitScreenOptionsController _viewController;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<SplitScreenOptionsController>().FromInstance(_viewController).AsSingle();
        }

        private void OnValidate()
        {
            // Editor-time helper that fills the field from a SplitScreenOptionsController on the
            // same GameObject; if there is none, TryGetComponent sets the field to null.
            TryGetComponent(out _viewController);
        }
    }
}
