/*
 * Zenject installer on a prefab that binds one coordinator type as a single eager instance, also
 * resolvable as the base coordinator, and provides the serialized sorting controller.
 */
using Zenject;
using UnityEngine;

[ExecuteAlways]
public class PrefabInstallerBase : MonoInstaller
{
    [SerializeField] protected CanvasSortingOrderController _canvasSortingOrderController;

    public PrefabCoordinatorBase Coordinator => Container.Resolve<PrefabCoordinatorBase>();

    protected void BindCoordinator<T>() where T : PrefabCoordinatorBase

    {
        Container.BindInterfacesAndSelfTo<T>().AsSingle().NonLazy();
        Container.Bind<PrefabCoordinatorBase>().To<T>().FromResolve();
        Container.Bind<CanvasSortingOrderController>().FromInstance(_canvasSortingOrderController).AsTransient();
    }
}
