/*
 * Bootstraps the application scene. Zenject hands services to Constructor, Awake builds a fresh
 * ServiceLocator from them and initializes scene components, and Start sends stored session data
 * and loads the main menu. Order inside Awake matters because several constructors read
 * ServiceLocator.Instance properties assigned a few lines earlier, such as UnitDisplaySettings,
 * LangugageDataModel, ComparisonSystem and ShotGroupConfiguration. The static
 * ServiceLocator.Instance is the state shared with the rest of the app and is replaced on every
 * Awake. OnApplicationQuit cancels device auto-reconnection.
 */
using System;
using System.Linq;
using DataSystem;
using PRIBEVIO;
using Zenlanix;
using Zenlanix.BallNormalization;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Components.Popups;
using Zenlanix.Components.TargetPractice;
using Zenlanix.EnvironmentControl;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.Networking;
using Zenlanix.PLM.Features;
using Zenlanix.PLM.Subscription;
using Zenlanix.Repositories;
using Zenlanix.SDK;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UiManagment;
using Zenlanix.UnitDisplay;
using Zenlanix.WorldToScreenSpace;
using Zenlanix.Workflow;
using UniRx;
using UnityEngine;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Components.Layout.Coordinators;

namespace FSXPro
{
    public class FSXProInitializer : Initializer
    {
        /// <summary>
        /// PlayerPrefs key written with FalseValue at the start of every Awake, before base.Awake
        /// runs.
        /// </summary>
        private const string RecoveryKey = "Recovery";
        private const string FalseValue = "false";
        /// <summary>
        /// Printed in front of the platform and version line as the first log entry after the
        /// Logger is set up.
        /// </summary>
        private const string FsxLogoArt = "@@@@@@@@@@@@@@@@@@@@@,......................../@@@@@@@@@@@@@@@@@/                            %@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@(                         #@@@@@@@@@@@%.     ..............        *&@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@.     .@@@@@@@@@@@@@%     &@@@@@@(     *@@@@@@@@@@@@@&,       #@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@&      (@@@@@@@@@@@@@(    ,@&.     %@@@@@@@@@@@@@#       ,@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@(      &@@@@@@@@@@@@@*       *&@@@@@@@@@@@@@*       #@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@@@@@@@@@@@.    ./@@@@@@@@@@@@@@.  (@@@@@@@@@@@@@&.      ,&@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@%,             #@#.                 .&@@@@@@@@@@@@@/       #@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@.       .#@@@@@@@.       (&@@@@@@@@@@@@@@@@@@@@@@%.      ,&@@@@%(/,,,,,,,,*(#@@@@@&(/,,,,,,,,,/#@@@@@@#(*,,,,,,,,*(%@\r\n@@@@@@@@@@*       #&&&&&&&@(        /&&&&&&@@@@@@@@@@@@@@(       #@@@@@#     .#@@@%      #&      (@@@&.     *@      ,#@@@(      \r\n@@@@@@@@@#                 #@(.                &@@@@@@@@@.    %@@@@@@@&     /@@@@@%     *@.    .@@@@@@     .@.     %@@@@@&     .\r\n@@@@@@@@&       ,@@@@@@@@@@@@@@@@@@@@@@.       &@@@@@@@@@@%    .@@@@@@,              ./@@(               *&@(     *@@@@@@      @\r\n@@@@@@@@*      .@@@@@@@@@@(                  /@@@@@@@@@@@@@@(    ,@@@/     &@@@@@@@@@@@@#     %@@@@@.    .@@/                ,@@\r\n@@@@@@@@@@#/#@@@@@@@@@&.     ,&&&&&&&&&&@@@@&. %@@@@@@@@@@@@@@*    (@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@@@@@/      (@@@@@@@@@@@@@@(      .@@@@@@@@@@@@@@@,    %@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@@@@%      .&@@@@@@@@@@@@@@.           /@@@@@@@@@@@@@@&    .@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@@@@@,      /@@@@@@@@@@@@@@#     (@@@@(      %@@@@@@@@@@@@@@#    ,@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@@@@@(      .%@@@@@@@@@@@@@@*    ,&@@@@@@@@@,     ,@@@@@@@@@@@@@@@/    (@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@@@@&.      .(((((((((((((((     (@@@@@@@@@@@@@@@      *(((((((((((((((.    %@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n@/                           ,@@@@@@@@@@@@@@@@@@@@(                          .@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\r\n";

        /// <summary>
        /// Assigned in the Unity inspector rather than injected; both are passed to
        /// HandleNullChecks at the start of Awake.
        /// </summary>
        [SerializeField] private SaveLibrary _saveLibrary;
        [SerializeField] private FlightSimulation _flightSimulation;

        private IUiManager _uiManager;
        private SessionRecoverManager _sessionRecoverManager;
        private CameraItemsFactory _camerasFactory;
        private DisplaySettingsController _displaySettingsController;
        private CamerasController _camerasController;
        protected ViewLibrary _viewLibrary;
        private EnvironmentController _environmentController;
        private HeatmapController _heatmapController;
        private ShotGroupColorRotator _shotGroupColorRotator;
        private WorldToScreenSpaceAnchorFactory _worldToScreenSpaceAnchorFactory;
        private LicensingController _licensingController;
        private InjectionCoordinator _injectionCoordinator;
        private SessionCoordinatorLoadingController _sessionCoordinatorLoadingController;
        private DataSystemFacade _dataSystemFacade;
        private LanguageDataModel _languageDataModel;
        private ISfeActionHandler _sfeActionHandler;
        private IRecommendedClubStateActionHandler _recommendedClubStateActionHandler;
        private ISfeBottomTileActionHandler _sfeBottomTileActionHandler;
        private AppStateFactory _appStateFactory;
        private PrefabLoader _prefabLoader;
        private MainMenuCoordinator _mainMenuCoordinator;
        private AddDevicePopupCoordinator _addDevicePopupCoordinator;
        private NoLicensePopupCoordinator _noLicensePopupCoordinator;
        private EnterLicensePopupCoordinator _enterLicensePopupCoordinator;
        /// <summary>
        /// Holds the subscription made in LoadMainMenuPrefab.
        /// </summary>
        private IDisposable _disposable;
        private SessionConfigurator _sessionConfigurator;
        private IGenericSessionDataSource _dataSource;
        private BallNormalizationFactorFacade _ballNormalizationFactorFacade;
        private INormalizationSessionDataSource _normalizationSessionDataSource;
        private DevelopmentToolsCoordinator _developmentToolsCoordinator;
        private INormalizationDataSource _normalizationDataSource;
        private IShotControllerActionHandler _shotControllerActionHandler;
        private LeftMenuDataAggregator _leftMenuDataAggregator;
        private TargetModeInitializer _targetModeInitializer;
        private ITargetModeDataSource _targetModeDataSource;
        private ITargetModeShotDataSource _targetModeShotDataSource;

        /// <summary>
        /// Forwards to the injected facade, so it can only be read after Constructor has run.
        /// </summary>
        public PerformanceActiveDataTargetManager ActiveManager => _dataSystemFacade.ActiveManager;

        /// <summary>
        /// Zenject method injection; it only stores the arguments in fields, and Awake reads those
        /// fields, so Awake relies on injection having happened first.
        /// </summary>
        [Zenject.Inject]
        private void Constructor(IUiManager uiManager, SessionRecoverManager sessionRecoverManager, CameraItemsFactory camerasFactory,
            DisplaySettingsController displaySettingsController, CamerasController camerasController, ViewLibrary viewLibrary,
            EnvironmentController environmentController, HeatmapController heatmapController, ShotGroupColorRotator shotGroupColorRotator,
            WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory, LicensingController licensingController,
            InjectionCoordinator injectionCoordinator, SessionCoordinatorLoadingController sessionCoordinatorLoadingController, DataSystemFacade dataSystemFacade,
            LanguageDataModel languageDataModel, ISfeActionHandler sfeActionHandler, IRecommendedClubStateActionHandler recommendedClubStateActionHandler, PrefabLoader prefabLoader,
            AppStateFactory appStateFactory, SessionConfigurator sessionConfigurator, IGenericSessionDataSource dataSource,
            BallNormalizationFactorFacade ballNormalizationFactorFacade, DevelopmentToolsCoordinator developmentToolsCoordinator,
            INormalizationSessionDataSource normalizationSessionDataSource, IShotControllerActionHandler shotControllerActionHandler,
            LeftMenuDataAggregator leftMenuDataAggregator, ITargetModeDataSource targetModeDataSource, ITargetModeShotDataSource targetModeShotDataSource)
        {
            _dataSource = dataSource;
            _uiManager = uiManager;
            _sessionRecoverManager = sessionRecoverManager;
            _camerasFactory = camerasFactory;
            _displaySettingsController = displaySettingsController;
            _camerasController = camerasController;
            _viewLibrary = viewLibrary;
            _environmentController = environmentController;
            _heatmapController = heatmapController;
            _shotGroupColorRotator = shotGroupColorRotator;
            _worldToScreenSpaceAnchorFactory = worldToScreenSpaceAnchorFactory;
            _licensingController = licensingController;
            _injectionCoordinator = injectionCoordinator;
            _sessionCoordinatorLoadingController = sessionCoordinatorLoadingController;
            _dataSystemFacade = dataSystemFacade;
            _languageDataModel = languageDataModel;
            _sfeActionHandler = sfeActionHandler;
            _recommendedClubStateActionHandler = recommendedClubStateActionHandler;
            _appStateFactory = appStateFactory;
            _prefabLoader = prefabLoader;
            _sessionConfigurator = sessionConfigurator;
            _ballNormalizationFactorFacade = ballNormalizationFactorFacade;
            _normalizationSessionDataSource = normalizationSessionDataSource;
            _developmentToolsCoordinator = developmentToolsCoordinator;
            _shotControllerActionHandler = shotControllerActionHandler;
            _leftMenuDataAggregator = leftMenuDataAggregator;
            _targetModeDataSource = targetModeDataSource;
            _targetModeShotDataSource = targetModeShotDataSource;
        }

        protected override void Awake()
        {
            // Checks the two inspector references before anything below uses them.
            new UnityEngine.Object[] { _saveLibrary, _flightSimulation }.HandleNullChecks();
            // The Logger is initialized and warning and error logging enabled before the first Log
            // call, so the startup banner goes through the configured logger.
            Zenlanix.Tools.Logger.Initialize();
            Zenlanix.Tools.Logger.EnableWarningLogging(true, true);
            Zenlanix.Tools.Logger.EnableErrorLogging(true, true);
            Zenlanix.Tools.Logger.Log(logPrefix: Zenlanix.Tools.Logger.LogPrefixEnum.None, text: $"{FsxLogoArt} \r\nFSX Pro: {Application.platform} {Application.version}");
            PlayerPrefs.SetString(RecoveryKey, FalseValue);
            base.Awake();
            // Replaces any previous locator; every assignment below goes to this new instance, and
            // later reads go through the local serviceLocator or ServiceLocator.Instance, which
            // are the same object.
            ServiceLocator.Instance = new ServiceLocator();

            var serviceLocator = ServiceLocator.Instance;

            // The same SDKFacade is passed for all three constructor arguments.
            serviceLocator.DeviceConnectionHandler = new DeviceConnectionHandler(SDKFacade, SDKFacade, SDKFacade);
            // Adds a UnityMainThreadDispatcher component to this GameObject and registers it with
            // the core Updater's tickables.
            Zenlanix.Tools.CoreServiceLocator.Instance.Updater.Tickables.Add(gameObject.AddComponent<UnityMainThreadDispatcher>());
            // Default display is Imperial units, Sign polarity and Total spin.
            serviceLocator.UnitDisplaySettings = new UnitDisplaySettings(UnitSystem.Imperial, Polarity.Sign, SpinDisplay.Total, _dataSource, _leftMenuDataAggregator);
            serviceLocator.SubscriptionManager = new PLMSubscriptionManager(SDKFacade);
            // The save library is initialized before it is exposed, and before LoadColorTheme
            // reads settings from it at the end of Awake.
            _saveLibrary.Initialize();
            serviceLocator.SaveLibrary = _saveLibrary;
            _viewLibrary.Initialize();
            serviceLocator.FeatureLockingController = new FeatureLockingController();
            serviceLocator.LangugageDataModel = _languageDataModel;
            serviceLocator.SfeActionHandler = _sfeActionHandler;
            serviceLocator.RecommendedClubStateActionHandler = _recommendedClubStateActionHandler;
            // Reads UnitDisplaySettings and LangugageDataModel back from the locator, so it must
            // stay after the lines that assign them.
            serviceLocator.ViewDataFactory = new ViewDataFactory(ServiceLocator.Instance.UnitDisplaySettings, ServiceLocator.Instance.LangugageDataModel, _dataSystemFacade, _normalizationSessionDataSource);
            serviceLocator.ColorChangeController = new ColorThemeController();
            // Runs before the facade is handed to ComparisonSystem, AppWorkflowManager,
            // DataManager and NetworkManager below.
            _dataSystemFacade.InitializeClientController();
            serviceLocator.SessionCoordinatorLoadingController = _sessionCoordinatorLoadingController;
            serviceLocator.ComparisonSystem = new ComparisonSystem(_dataSystemFacade);
            _camerasController.Initialize();
            // The UI manager is initialized before it receives the environment dependency and
            // before it is passed to AppWorkflowManager and NetworkManager.
            _uiManager.InitManager();
            _uiManager.SetEnvironmentDependency(_environmentController);
            serviceLocator.AppWorkflowManager = new AppWorkflowManager(_uiManager, _camerasController, _licensingController, _appStateFactory, _dataSource, _dataSystemFacade);
            serviceLocator.ShotGroupConfiguration = new ShotGroupConfiguration(_dataSystemFacade);
            // Takes ComparisonSystem and ShotGroupConfiguration from the locator, so it has to
            // follow the lines that create both.
            serviceLocator.DataManager = new DataManager(_dataSystemFacade, ServiceLocator.Instance.ComparisonSystem, ServiceLocator.Instance.ShotGroupConfiguration, _sessionConfigurator, _dataSource,
                _shotGroupColorRotator, _developmentToolsCoordinator,_ballNormalizationFactorFacade,_injectionCoordinator, _shotControllerActionHandler);
            serviceLocator.NetworkManager = new NetworkManager(_uiManager, _dataSystemFacade);
            _heatmapController.Initialize();
            // Kept only in a field; this class makes no further calls on it.
            _targetModeInitializer = new TargetModeInitializer(_camerasController, _worldToScreenSpaceAnchorFactory, _dataSystemFacade, _dataSource, _shotGroupColorRotator, _targetModeDataSource, _targetModeShotDataSource);

            // Unity's FindObjectsOfType returns only active loaded objects by default, so inactive
            // IInitializable components are not initialized here.
            var initializeComponents = FindObjectsOfType<MonoBehaviour>().OfType<IInitializable>().ToArray();

            foreach (var initializable in initializeComponents)
            {
                initializable.InitializeAsync();
            }

            // The level is fixed to Plus and the same value goes to the subscription manager and
            // to every ILockable found in the scene.
            var subscriptionLevel = SubscriptionInfo.SubscriptionLevel.Plus;
            serviceLocator.SubscriptionManager.SetSubscriptionLevel(subscriptionLevel);

            var lockablesInScene = FindObjectsOfType<MonoBehaviour>().OfType<ILockable>().ToArray();

            foreach (var lockable in lockablesInScene)
            {
                lockable.Initialize(subscriptionLevel);
            }
            // Runs after _camerasController.Initialize, and the hitting-view camera becomes the
            // flight camera.
            _flightSimulation.Initialize(_dataSystemFacade.ActiveManager);
            _flightSimulation.SetFlightCamera(_camerasController.GetCamerasByType<HittingViewCameraItem>().GetCamera());
            // Depends on SaveLibrary and ColorChangeController, both set earlier in Awake.
            LoadColorTheme();
            // Installed last, after all services and scene components above are set up.
            _injectionCoordinator.Install(this);
        }

        /// <summary>
        /// Unity calls Start after Awake, so ServiceLocator.Instance and its NetworkManager are
        /// already assigned here.
        /// </summary>
        private void Start()
        {
            ServiceLocator.Instance.NetworkManager.SendStoredSessionDataAsync();
            LoadMainMenuPrefab();
        }

        private void OnApplicationQuit()
        {
            ServiceLocator.Instance.DeviceConnectionHandler.CancelDevicesAutoReconnection();
        }

        private void LoadMainMenuPrefab()
        {
            // The main menu coordinator is stored only once the observable emits it, so
            // _mainMenuCoordinator is null until the prefab has loaded.
            _disposable = _prefabLoader.LoadPopupAsObservable<MainMenuCoordinator>(new MainMenuModel()).Subscribe(coordinator => { _mainMenuCoordinator = coordinator; });
        }

        private void LoadColorTheme()
        {
            // If the saved model is not a SettingsDataModel, the as cast gives null and reading
            // IsStudioModeEnabled on the next line throws a NullReferenceException.
            var settings = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            ServiceLocator.Instance.ColorChangeController.ChangeColorTheme(settings.IsStudioModeEnabled);
        }
    }
}
