/*
 * Binds the selection menu's scene objects and services into the Zenject container. It registers
 * the menu controller and its three tab panel controllers as instances, and two color settings
 * assets under ids that only the coordinator receives. It builds one shot group color rotator
 * seeded from the color library and shares that instance, along with the club library, with the
 * panel controllers and the data aggregator.
 */
using DataSystem;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.DataStructures.Club;
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

public class ClubsAndTagsSelectionMenuInstaller : PrefabInstallerBase
{
    [SerializeField] private ClubsAndTagsSelectionMenuController _viewController = default;
    [SerializeField] private ClubsPanelController _clubsPanelController = default;
    [SerializeField] private TagsPanelController _tagsPanelController = default;
    [SerializeField] private BallsPanelController _ballsPanelController = default;
    [SerializeField] private ClubsAndTagsSelectionMenuColorSettings _colorSettingsDark = default;
    [SerializeField] private ClubsAndTagsSelectionMenuColorSettings _colorSettingsLight = default;
    [SerializeField] private ColorLibrary _colorLibrary = default;
    [SerializeField] private ClubLibrary _clubLibray = default;
    private ShotGroupColorRotator _shotGroupColorRotator;
    
    private const string StudioModeColor = "colorsDark";
    private const string HighContrastColor = "colorsLight";
    
    public override void InstallBindings()
    {
        _shotGroupColorRotator = new ShotGroupColorRotator();
        _shotGroupColorRotator.InitializeColors(_colorLibrary.GetColors());
        // The ids tell the light and dark settings apart, and WhenInjectedInto limits both to the
        // coordinator.
        Container.BindInstance(_colorSettingsLight).WithId(HighContrastColor).WhenInjectedInto<ClubsAndTagsSelectionMenuCoordinator>();
        Container.BindInstance(_colorSettingsDark).WithId(StudioModeColor).WhenInjectedInto<ClubsAndTagsSelectionMenuCoordinator>();
        // This general binding uses the same instance that is bound again, restricted to the
        // aggregator, further down.
        Container.Bind<ShotGroupColorRotator>().FromInstance(_shotGroupColorRotator).AsCached();
        BindCoordinator<ClubsAndTagsSelectionMenuCoordinator>();
        // NonLazy creates the aggregator when the container is built rather than on first request;
        // BindInterfacesAndSelfTo also exposes it through every interface it implements.
        Container.BindInterfacesAndSelfTo<ClubsAndTagsSelectionMenuDataAggregator>().AsSingle().NonLazy();
        // The inspector-assigned controller is bound as-is, so anything injected with its
        // interfaces gets this same object.
        Container.BindInterfacesAndSelfTo<ClubsAndTagsSelectionMenuController>().FromInstance(_viewController);
        Container.BindInstance(_clubLibray).WhenInjectedInto<ClubsPanelController>();
        Container.BindInterfacesAndSelfTo<ClubsPanelController>().FromInstance(_clubsPanelController);
        Container.BindInterfacesAndSelfTo<TagsPanelController>().FromInstance(_tagsPanelController);
        Container.BindInterfacesAndSelfTo<BallsPanelController>().FromInstance(_ballsPanelController);
        Container.BindInstance(_clubLibray).WhenInjectedInto<ClubsAndTagsSelectionMenuDataAggregator>();
        Container.BindInstance(_shotGroupColorRotator).WhenInjectedInto<ClubsAndTagsSelectionMenuDataAggregator>();
    }
}
