// The app-wide holder of the services that FSXProInitializer builds in Awake and every component reads through ServiceLocator.Instance.
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.Components.TargetPractice;
using Zenlanix.ColorChangeSystem;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Networking;
using Zenlanix.PLM.Features;
using Zenlanix.PLM.Subscription;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.SDK;
using Zenlanix.UnitDisplay;
using Zenlanix.Workflow;
using DeviceConnections;

/// <summary>
/// The single locator instance; FSXProInitializer replaces it on each Awake and fills every service.
/// </summary>
public class ServiceLocator : IServiceLocator
{
    public static ServiceLocator Instance { get; set; }

    public IDeviceConnectionHandler DeviceConnectionHandler { get; set; }
    public DataManager DataManager { get; set; }
    public IComparisonSystem ComparisonSystem { get; set; }
    public IShotGroupConfiguration ShotGroupConfiguration { get; set; }
    public LanguageDataModel LangugageDataModel { get; set; }
    public UnitDisplaySettings UnitDisplaySettings { get; set; }
    public ViewDataFactory ViewDataFactory { get; set; }
    public SaveLibrary SaveLibrary { get; set; }
    public DeviceMainComponent DeviceMainComponent { get; set; }
    public IColorThemeController ColorChangeController { get; set; }
    public SessionCoordinatorLoadingController SessionCoordinatorLoadingController { get; set; }
    public INetworkManager NetworkManager { get; set; }
    public TargetModeManager TargetModeManager { get; set; }
    public AppWorkflowManager AppWorkflowManager { get; set; }
    public IFeatureLockingController FeatureLockingController { get; set; }
    public ISubscriptionManager SubscriptionManager { get; set; }
    public ISfeActionHandler SfeActionHandler { get; set; }
    public IRecommendedClubStateActionHandler RecommendedClubStateActionHandler { get; set; }
}
