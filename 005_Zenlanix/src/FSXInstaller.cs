// The FSX scene's installer. It binds the scene's views, cameras, rendering systems, UI and session data that FSXProInitializer and the scene's components [Inject], and names the line rendering systems that are injected by id.
using System;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;

/// <summary>
/// Scene objects (the line rendering systems of each view and the target flag and green) and the
/// shot groups' colour library are set on this installer; other scene components are found in the
/// loaded scene. The app-wide services come from GlobalInstaller.
/// </summary>
public class FSXInstaller : MonoInstaller
{
    /// <summary>
    /// The ids of the LineRenderingSystem of each view.
    /// </summary>
    public enum LineRenderingSystemType
    {
        TopView,
        SideView,
        Isometric,
        Hitting
    }

    [SerializeField] private LineRenderingSystem _topViewLineRenderingSystem;
    [SerializeField] private LineRenderingSystem _sideViewLineRenderingSystem;
    [SerializeField] private LineRenderingSystem _isometricLineRenderingSystem;
    [SerializeField] private LineRenderingSystem _hittingLineRenderingSystem;
    [SerializeField] private GameObject _targetFlagObject;
    [SerializeField] private GameObject _targetGreenObject;
    [SerializeField] private ColorLibrary _colorLibrary;
    private ShotGroupColorRotator _shotGroupColorRotator;

    public override void InstallBindings()
    {
        Container.Bind<LineRenderingSystem>().WithId(LineRenderingSystemType.TopView).FromInstance(_topViewLineRenderingSystem);
        Container.Bind<LineRenderingSystem>().WithId(LineRenderingSystemType.SideView).FromInstance(_sideViewLineRenderingSystem);
        Container.Bind<LineRenderingSystem>().WithId(LineRenderingSystemType.Isometric).FromInstance(_isometricLineRenderingSystem);
        Container.Bind<LineRenderingSystem>().WithId(LineRenderingSystemType.Hitting).FromInstance(_hittingLineRenderingSystem);
        Container.Bind<GameObject>().WithId("flagObject").FromInstance(_targetFlagObject);
        Container.Bind<GameObject>().WithId("greenObject").FromInstance(_targetGreenObject);

        // Components that stand in the scene.
        Container.Bind<UIScreenCollector>().FromComponentInHierarchy().AsSingle();
        Container.Bind<DynamicContainer>().FromComponentInHierarchy().AsSingle();
        Container.Bind<Zenlanix.Global.Settings.ThemeCoordinator>().FromComponentInHierarchy().AsSingle();
        Container.Bind<MonitorSelection.MultiMonitorComponent>().FromComponentInHierarchy().AsSingle();
        Container.Bind<Zenlanix.WorldToScreenSpace.WorldToScreenSpaceController>().FromComponentInHierarchy().AsSingle();
        Container.Bind<Zenlanix.Components.FlightView.FlightViewRender>().FromComponentInHierarchy().AsSingle();
        Container.Bind<DisplaySettingsController>().FromComponentInHierarchy().AsSingle();
        Container.Bind<DistanceMarkerRenderingSystem>().FromComponentInHierarchy().AsSingle();
        Container.Bind<EllipseRenderingSystem>().FromComponentInHierarchy().AsSingle();
        Container.Bind<ApexGridRenderingSystem>().FromComponentInHierarchy().AsSingle();
        Container.Bind<CurveRenderingSystem>().FromComponentInHierarchy().AsSingle();
        Container.Bind<OfflineRenderingSystem>().FromComponentInHierarchy().AsSingle();
        Container.Bind<BallMarkerRenderingSystem>().FromComponentInHierarchy().AsSingle();

        // Factories that build the scene's pages, views, cameras and list items.
        Container.BindFactory<Type, UIScreenCollector, Transform, Zenlanix.UiManagment.Pages.BasePage, Zenlanix.UiManagment.CustomPageFactory>();
        Container.BindFactory<GameObject, Transform, GameObject, LayoutContainerComponent.ViewFactory>();
        Container.BindFactory<GameObject, Transform, Camera, Zenlanix.CameraManagment.CamerasFactory>();
        Container.BindFactory<Type, Camera, Zenlanix.CameraManagment.Cameras.BaseCameraItem, Zenlanix.CameraManagment.CameraItemsFactory>();
        Container.BindFactory<GameObject, Transform, DataTileComponent, DataTilesFactory>();
        Container.BindFactory<GameObject, Transform, Zenlanix.Tags.TagComponent, Zenlanix.Tags.TagComponentFactory>();
        Container.BindFactory<GameObject, Transform, GameObject, Zenlanix.Workflows.PlayerButtonComponentFactory>();
        Container.BindFactory<GameObject, Transform, Zenlanix.PathTree.ViewModel.ShotGroupNodeComponent, ShotGroupNodeFactory.ShotGroupFactory>();
        Container.BindFactory<Type, Assets.Scripts.Zenlanix.Workflow.WorkflowStates.BaseAppState, Zenlanix.Workflow.AppStateFactory>();
        Container.BindFactory<GameObject, Transform, Zenlanix.PathTree.ViewModel.NodeComponent, NodeGameObjectFactory.NodeComponentFactory>();
        Container.BindFactory<GameObject, Transform, GameObject, NodeGameObjectFactory.NodeControllerFactory>();
        Container.BindFactory<GameObject, Transform, Zenlanix.WorldToScreenSpace.WorldToScreenSpaceAnchor, Zenlanix.WorldToScreenSpace.WorldToScreenSpaceAnchorFactory>();
        Container.BindFactory<VisualElement, Zenlanix.Components.Popups.DataTileController, Zenlanix.UI.Base.Factory.BottomDataTilesControllerFactory>();
        Container.BindFactory<GameObject, Transform, GameObject, Zenlanix.UiManagment.Pages.PerformanceFitHandicapInputFactory>();
        Container.BindFactory<VisualElement, VisualElement, Zenlanix.Tools.Components.LeftMenu.Tags.TagsMenuController, Zenlanix.UI.Base.Factory.TagsMenuControllerFactory>();
        Container.BindFactory<Zenlanix.Tools.ShotTree.Models.SessionViewModel, VisualElement, Zenlanix.Tools.Components.LeftMenu.SessionController, Zenlanix.UI.Base.Factory.SessionControllerFactory>();
        Container.BindFactory<VisualElement, Zenlanix.Components.LeftMenu.ShotGroups.ShotGroupsController, Zenlanix.UI.Base.Factory.ShotGroupsControllerFactory>();
        Container.BindFactory<VisualElement, Zenlanix.Components.LeftMenu.ShotGroups.ShotController, Zenlanix.UI.Base.Factory.ShotControllerFactory>();
        Container.BindFactory<VisualElement, DeviceSelectorController, Zenlanix.UI.Base.Factory.DeviceSelectorControllerFactory>();
        Container.Bind<PrefabLoaderFactory>().AsSingle();

        // The scene's UI, cameras and environment.
        Container.BindInterfacesAndSelfTo<Zenlanix.UiManagment.UiManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Tools.CanvasManagement.CanvasCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<SortingLayerDataAggregator>().AsSingle();
        Container.BindInterfacesAndSelfTo<PrefabLoader>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.CameraManagment.Locator.CameraLocationCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.CameraManagment.CamerasController>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.EnvironmentControl.EnvironmentController>().AsSingle();
        Container.BindInterfacesAndSelfTo<HeatmapController>().AsSingle();
        Container.BindInterfacesAndSelfTo<Components.Layout.Coordinators.LayoutDragComponentCoordinator>().AsSingle();

        // The session data of the scene and the coordinators built on it.
        Container.BindInterfacesAndSelfTo<SessionCoordinatorLoadingController>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Repositories.SessionDataAggregator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Tools.Components.LeftMenu.LeftMenuDataAggregator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Components.Popups.AveragePanelDataAggregator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Tools.DateTiles.DataTilesCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Tools.Repositories.SessionRightMenuRepository>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Coordinators.ReportsCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Coordinators.ClubImagesCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Coordinators.DialogCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<Zenlanix.Components.Popups.DevelopmentToolsCoordinator>().AsSingle();
        Container.BindInterfacesAndSelfTo<SessionRecoverManager>().AsSingle();
        // The rotator starts from the library colours, as the clubs-and-tags menu's own does.
        _shotGroupColorRotator = new ShotGroupColorRotator();
        _shotGroupColorRotator.InitializeColors(_colorLibrary.GetColors());
        Container.BindInterfacesAndSelfTo<ShotGroupColorRotator>().FromInstance(_shotGroupColorRotator).AsSingle();
        Container.BindInterfacesAndSelfTo<ShotGroupTargetGreenController>().AsSingle();
    }
}
