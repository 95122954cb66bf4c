/*
 * Runs a club-fitting session as an app state, moving the user from a questionnaire to shot
 * testing, then results, then a phase that tests recommended clubs. Event handlers subscribed in
 * the constructor start each phase. Each new phase controller is built over the one shared
 * questionnaire data facade, and the previous controller is marked unsubscribed. The phases must
 * come in that order, because each handler reads the controller the earlier phase created. The
 * recommendation handler turns the averaged test shots into algorithm input and maps the returned
 * flex. It then builds the list of clubs to test. Ending the session or disposing the state tears
 * down pages and controllers and shows the main menu again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using DataSystem;
using ExcelConverter;
using SelmeDex;
using SytaTra.Models.ClubRecommendation;
using SytaTra.Providers;
using ClubRecommendationAlgorithm;
using ClubRecommendationAlgorithm.Models;
using ClubRecommendationAlgorithm.Services.Interfaces;
using Zenlanix.CameraManagment;
using Zenlanix.Components.Popups;
using Zenlanix.Coordinators;
using Zenlanix.Data.Encryption;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using Scripts.Data.PerformanceFittingData;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Zenlanix.Workflow.WorkflowStates
{
    public class SignatureFitState : BaseAppState
    {
        /// <summary>
        /// Starts true and is overwritten only by the AllowShots event handler.
        /// </summary>
        public override bool AllowHittingShots { get; set; } = true;
        public override bool IsFromActiveSession { get; set; }
        /// <summary>
        /// Assigned when the questionnaire is created and cleared on dispose, cleanup and session
        /// end. The recommendation handler calls it without a null check, so the questionnaire must
        /// have been created first.
        /// </summary>
        public IClubRecommendationAlgorithmService RecommendationAlgorithm
        {
            get;
            private set;
        }
        /// <summary>
        /// One facade shared by every phase controller. It is created lazily in the questionnaire
        /// callback and kept across later questionnaire activations.
        /// </summary>
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private QuestionnaireWorkflowController _questionnaireWorkflowController;
        private GamerTestWorkflowController _gamerTestWorkflowController;
        private SignatureFitResultsWorkflowController _signatureFitResultsWorkflowController;
        
        /// <summary>
        /// Built only by the recommendation handler, so it stays null until results have been sent.
        /// </summary>
        private RecommendationPFEWorkflowController _recommendationPFEWorkflowController;
        /// <summary>
        /// Null until CreateQuestionnaire builds the path under the persistent data folder.
        /// </summary>
        private string _databasePath;
        private InjectionCoordinator _injectionCoordinator;
        public const bool IsPFEMode = true;
        /// <summary>
        /// The player's gender is compared with this exact string. Any other value, including
        /// missing player info, maps to Female.
        /// </summary>
        private const string GenderString = "male";
        /// <summary>
        /// Key and value written to PlayerPrefs when a session ends.
        /// </summary>
        private const string LastQuitKey = "LastQuit";
        private const string LastQuitValue = "true";
        /// <summary>
        /// Name of the tag group removed from the current tag library at session end.
        /// </summary>
        private const string PFETagGroupName = "PFE";
        /// <summary>
        /// Unit label that selects the mph factor in the speed conversion.
        /// </summary>
        private const string Units = "mph";
        private const string ConfigLabel = "PerformanceFitting";
        private const string DatabaseFileName = "PerformanceFittingDB.xlsx";
        private const string Driver = "Dr";
        /// <summary>
        /// These three fixed values are passed unchanged into every recommendation request.
        /// </summary>
        private const int TempDotsInMeasurement = 3;
        private const int TempNumberOfDesiredPredictions = 10;
        private const int TempHandicap = 10;
        /// <summary>
        /// Exact mph to m/s factor, so 100 mph becomes 44.704 m/s.
        /// </summary>
        private const float MilesConversion = 0.44704f;
        private const float KilometersConversion = 0.277f;
        
        public RecommendationPFEWorkflowController GetSignatureFitWorkflow()
        {
            return _recommendationPFEWorkflowController;
        }

        /// <summary>
        /// Replaced wholesale by CreateClubsToBeTested or SetClubList, never edited in place here.
        /// </summary>
        private List<ClubTestingModel> _clubList = new List<ClubTestingModel>();
        private bool _isFromActiveSession = true;
        public List<ClubTestingModel> GetClubList() => _clubList;

        public void SetClubList(List<ClubTestingModel> value)
        {
            _clubList = value;
        }

        /// <summary>
        /// Called by Zenject. The main menu controller arrives through the injection coordinator's
        /// callback, so it may be set later than the other services. It must be set before
        /// ActivateState or DisposeState run, since both call it.
        /// </summary>
        [Inject]
        private void Injection(ISfeBottomTileActionHandler dataTilesCoordinator,
             InjectionCoordinator injectionCoordinator , IGenericSessionDataSource sessionDataSource, SessionDataAggregator sessionDataAggregator)
        {
            _sfeBottomTileActionHandler = dataTilesCoordinator;
            injectionCoordinator.Inject<IMainMenuController>(Inject);
            _sessionDataAggregator = sessionDataAggregator;
            _sessionDataSource = sessionDataSource;
        }

        private void Inject(IMainMenuController mainMenuController)
        {
            _mainMenuController = mainMenuController;
        }
        public SessionDataAggregator GetSessionDataAggregator()
        {
            return _sessionDataAggregator;
        }
        public IGenericSessionDataSource GetSessionDataSource()
        {
            return _sessionDataSource;
        }
        /// <summary>
        /// Attaches seven handlers that stay in place until DisposeState removes the same seven.
        /// Until then, any instance of this state reacts to these events.
        /// </summary>
        public SignatureFitState()
        {
            EventManager.Instance.GetEvent<OnActivateQuestionnaireWorkflowEvent>().objectEvent += ActivateQuestionnaireWorkflowAsync;
            EventManager.Instance.GetEvent<OnActivateGamerTestingWorkflowEvent>().simpleEvent += ActivateGamerTestWorkflow;
            EventManager.Instance.GetEvent<OnActivateGamerPerformanceFittingResultWorkflowEvent>().simpleEvent += ActivatePerformanceFittingResultWorkflow;
            EventManager.Instance.GetEvent<OnSetAllowShotsStateValue>().boolEvent += AllowShots;
            EventManager.Instance.GetEvent<SendRecommendationDataToFSXLiveServerEvent>().simpleEvent += OnSendDataToFSXRecommendationSystem;
            EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent += SetKeyImprovementOpportunity;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += EndPerformanceSession;
        }

        /// <summary>
        /// Stores the services that later handlers need and hides the main menu. It opens the
        /// player selection page, creating it if the UI manager has none. It also loads the data
        /// tile config that SaveParameters writes back at session end.
        /// </summary>
        public override void ActivateState(IUiManager uiManager, CamerasController camerasController, LicensingController licensingController, DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            _uiManager = uiManager;
            _camerasController = camerasController;
            _licensingController = licensingController;
           
            EventManager.Instance.GetEvent<OnHidePageEvent>().InvokeType<MainMenuPage>();
            _mainMenuController.HideMainMenu();
            PlayerSelectionPage playerSelectionPage = _uiManager.GetElement<PlayerSelectionPage>();
            if (playerSelectionPage == null)
            {
                playerSelectionPage = _uiManager.CreatePage<PlayerSelectionPage>(null);
            }
            // Shows the page with false as its state data.
            playerSelectionPage.SetActive(true, new BoolStateUiData { Data = false });
            IsFromActiveSession = true;
            // Kept so a cached tile parameter list can be written into this config and saved when
            // the session ends.
            _tileConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as DataTileConfigDataModel;
            _tileConfig = _tileConfigDataModel.GetConfig("") as DataTileConfig;
        }
        
        /// <summary>
        /// Removes the constructor's handlers and re-enables ball launch. It then disposes and
        /// nulls every phase controller, resets the second display flags and shows the main menu.
        /// </summary>
        public override void DisposeState()
        {
            EventManager.Instance.GetEvent<OnActivateQuestionnaireWorkflowEvent>().objectEvent -= ActivateQuestionnaireWorkflowAsync;
            EventManager.Instance.GetEvent<OnActivateGamerTestingWorkflowEvent>().simpleEvent -= ActivateGamerTestWorkflow;
            EventManager.Instance.GetEvent<OnActivateGamerPerformanceFittingResultWorkflowEvent>().simpleEvent -= ActivatePerformanceFittingResultWorkflow;
            EventManager.Instance.GetEvent<OnSetAllowShotsStateValue>().boolEvent -= AllowShots;
            EventManager.Instance.GetEvent<SendRecommendationDataToFSXLiveServerEvent>().simpleEvent -= OnSendDataToFSXRecommendationSystem;
            EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent -= SetKeyImprovementOpportunity;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= EndPerformanceSession;
    
            EventManager.Instance.GetEvent<OnEnableBallLaunch>().InvokeBool(true);
            EventManager.Instance.Invoke<MaximizeSidebarAfterSfe>();
            
            // Null-conditional calls, because the session may be disposed before later phases ever
            // created their controllers.
            _questionnaireDataFacade?.Dispose();
            _questionnaireWorkflowController?.Dispose();
            _gamerTestWorkflowController?.Dispose();
            _signatureFitResultsWorkflowController?.Dispose();
            _recommendationPFEWorkflowController?.Dispose();
            _questionnaireDataFacade = null;
            _questionnaireWorkflowController = null;
            _gamerTestWorkflowController = null;
            _signatureFitResultsWorkflowController = null;
            _recommendationPFEWorkflowController = null;
            RecommendationAlgorithm = null;
            EventManager.Instance.InvokeBool<HideTilesForSecondDisplayEvent>(false);
            EventManager.Instance.InvokeBool<LockCameraForSecondDisplayEvent>(false);
            _mainMenuController.ShowMainMenu();
        }

        /// <summary>
        /// Returns false until the recommendation phase has a controller; after that it defers to
        /// that controller's state check.
        /// </summary>
        public bool CheckPFEFlowState<T>()
        {
            if (_recommendationPFEWorkflowController == null)
            {
                return false;
            }
            return _recommendationPFEWorkflowController.CheckState<T>();
        }

        /// <summary>
        /// Same pattern for the results phase: false before results are activated.
        /// </summary>
        public bool CheckGamerResultState<T>()
        {
            if (_signatureFitResultsWorkflowController == null)
            {
                return false;
            }
            return _signatureFitResultsWorkflowController.CheckState<T>();
        }

        public string GetDBFilePath()
        {
            return _databasePath;
        }

        public SignatureFitResultsWorkflowController GetPerformanceFittingResultsWorkflowController()
        {
            return _signatureFitResultsWorkflowController;
        }

        #region Private functions

        /// <summary>
        /// A null player throws. A non-null object of another type becomes null through the cast
        /// and is still passed on. The page and controller work is queued onto the Unity main
        /// thread, where Unity objects must be touched.
        /// </summary>
        private async void ActivateQuestionnaireWorkflowAsync(object player )
        {
            if(player == null)
            {
                throw new NullReferenceException("Player is null during activation of Questionnaire Workflow");
            }

            var playerData = player as FsxLivePlayer<PerformanceSession, PerformanceShot>;
            // The shown caller always passes a null publication response.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>  { CreateQuestionnaire(playerData , null); });
        }

        /// <summary>
        /// Hides the loading canvas and hands the database controller a callback that builds the
        /// questionnaire pieces. It then sets the database path and creates the recommendation
        /// algorithm straight away, outside the callback. For example, with persistentDataPath
        /// "/data" the path is "/data/PerformanceFitting/PerformanceFittingDB.xlsx".
        /// </summary>
        private void CreateQuestionnaire(FsxLivePlayer<PerformanceSession, PerformanceShot> playerData, PublicationResponse publicationResponse)
        {
            EventManager.Instance.Invoke<OnHideLoadingCanvasEvent>();
            // The callback builds the questionnaire facade and controller. The controller and its
            // PerformanceFittingPage are created only once per state. Later activations keep the
            // existing facade and controller, so both share the same facade.
            PerformanceFittingDatabaseController performanceFittingDatabaseController = new PerformanceFittingDatabaseController(publicationResponse , () =>
            {
                if (_questionnaireDataFacade == null)
                {
                    _questionnaireDataFacade = new QuestionnaireDataFacade();
                }
                // Called every time, so a later activation points the existing facade at the new
                // player.
                _questionnaireDataFacade.SetPlayer(playerData);
                if (_questionnaireWorkflowController == null)
                {
                    _uiManager.CreatePage<PerformanceFittingPage>(null);
                    _questionnaireWorkflowController = new QuestionnaireWorkflowController(_questionnaireDataFacade, _uiManager, _camerasController , this , _dataSystemFacade);
                }
                
                EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingInformationPage>();
            });
            string dbFilePath = Application.persistentDataPath + "/" + ConfigLabel + "/" + DatabaseFileName;
            _databasePath = dbFilePath;
            //Create RecommendationAlgorithm Object for later Use
            RecommendationAlgorithm = InitializeRecommendationAlgorithm(GetDBFilePath());
        }

        /// <summary>
        /// Needs the questionnaire controller to exist. It is marked unsubscribed so only the new
        /// gamer test controller reacts from here on, and both work on the same facade.
        /// </summary>
        private void ActivateGamerTestWorkflow()
        {
            _questionnaireWorkflowController.SetControllerAsUnsubscribed();
            _gamerTestWorkflowController = new GamerTestWorkflowController(_questionnaireDataFacade, _uiManager,_camerasController , this, _dataSystemFacade);
        }

        /// <summary>
        /// Needs the gamer test controller, whose shots and average data seed the results
        /// controller. That controller is not disposed here, because the recommendation handler and
        /// GetAverageShot read from it again later.
        /// </summary>
        private void ActivatePerformanceFittingResultWorkflow()
        {
            _gamerTestWorkflowController.SetControllerAsUnsubscribed();
            List<PerformanceShot> shotsList = _gamerTestWorkflowController.GetGamerTestingShots();
            ShortShotAverageData shortShotData = _gamerTestWorkflowController.GetShotsAverageData();
            _signatureFitResultsWorkflowController = new SignatureFitResultsWorkflowController(shotsList, shortShotData, _questionnaireDataFacade, _uiManager,_camerasController ,this, _dataSystemFacade);
        }

        /// <summary>
        /// Besides storing the flag, it switches compare mode off in both places, whether shots are
        /// being allowed or blocked.
        /// </summary>
        private void AllowShots(bool isAllow)
        {
            AllowHittingShots = isAllow;
            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(false);
            ServiceLocator.Instance.RecommendedClubStateActionHandler.SetCompareModeForRecommendedClubs(false);
        }

        public void ShowBottomDataTiles()
        {
            _sfeBottomTileActionHandler.OnSetEnabled();
        }
        
        public void HideBottomDataTiles()
        {
            _sfeBottomTileActionHandler.OnSetDisabled();
        }

        public void SetTileSize(float size)
        {
            _sfeBottomTileActionHandler.OnSetDataTileSize(size);
        }

        /// <summary>
        /// Ends the results phase and gathers the questionnaire answers and averaged test-shot data
        /// into one algorithm request. It waits for the recommendations and maps the returned flex.
        /// It then starts the recommendation test phase with one testing model per recommended
        /// club. The gamer test, results and questionnaire phases must all have run before this.
        /// </summary>
        private void OnSendDataToFSXRecommendationSystem()
        {
            _signatureFitResultsWorkflowController.SetControllerAsUnsubscribed();
            ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            var shotsAverageData = _gamerTestWorkflowController.GetShotsAverageData();
            ViewDataFactory generator = ServiceLocator.Instance.ViewDataFactory;
            ShotGroup selectedShotGroup = _dataSystemFacade.GetActiveShotGroup();
            ClubsSuggestionData currentClub = null;
            PerformanceFittingClubsData item = null;
            // Looks up the player's current club by brand, model and loft from the questionnaire.
            // When no match exists, item stays null and the request carries no club reference id.
            currentClub = _questionnaireDataFacade.GetClubData(_questionnaireDataFacade.GetClubBrand(),
                _questionnaireDataFacade.GetClubModel(),
                _questionnaireDataFacade.GetClubLoft());
         
            if (currentClub != null)
            {
                item = _questionnaireDataFacade.GetClubItemData(currentClub.ClubHeadId);
            }
            
            List<string> excludedBrands = GetExcludedBrands();

            // Most values come from the average test shot as the view data factory reports them.
            // Dispersion instead is the average over the active shot group, and loft comes from
            // the questionnaire. Only ball speed and club speed are converted to m/s, using the
            // unit the factory reports for each. Key improvement true selects LaunchAngle and
            // false selects SpinRpm.
            GamerInput input = new GamerInput
            {
                DotsInMeasurement = TempDotsInMeasurement,
                NumberOfDesiredPredictions =
                TempNumberOfDesiredPredictions,
                PlayerName = _questionnaireDataFacade.GetPlayer().FSXLiveUsername,
                AestheticPreference = _questionnaireDataFacade.GetIsAestheticsImportant()
                    ? AestheticPreference.VeryMuch
                    : AestheticPreference.NotAtAll,
                Gender = _questionnaireDataFacade.GetPlayer()?.Info?.Gender == GenderString ? Gender.Male : Gender.Female,
                Handedness = _questionnaireDataFacade.GetPlayer().RightHanded ? Handedness.RightHanded : Handedness.LeftHanded,
                MainVariable = _questionnaireDataFacade.GetKeyImprovement() ? MainVariable.LaunchAngle : MainVariable.SpinRpm,
                TargetOptimization = _questionnaireDataFacade.GetPrimaryObjective() ==
                                     PerformanceFittingObjective.Distance
                    ? TargetOptimizationType.DISTANCE
                    : TargetOptimizationType.DISPERSION,
                Handicap = TempHandicap,
                Azimuth_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.Azimuth).GetValue(),
                Dispersion_sqm = generator.GetDataInfoFromGroup(selectedShotGroup,
                    ShotParameter.DispersionArea, CalculationType.Average).GetValue(),
                AngleOfAttack_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.AttackAngle).GetValue(),
                BallSpeed_mps = ConvertMilePerHourToMetersPerSecond(
                    generator
                        .GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.BallSpeed).GetValue(),
                    generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.BallSpeed).GetUnit()),
                CarryDistance_m = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.Carry).GetValue(),
                ClosureRate_degps = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ClosingRate).GetValue(),
                ClubPath_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ClubPath).GetValue(),
                ClubSpeed_mps = ConvertMilePerHourToMetersPerSecond(
                    generator
                        .GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ClubSpeed).GetValue(),
                    generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ClubSpeed).GetUnit()),
                DescentAngle_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.DescentAngle).GetValue(),
                Efficiency = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.Efficiency).GetValue(),
                FaceToPath_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.FaceToPath).GetValue(),
                HorImpact_mm = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ImpactLat).GetValue(),
                Lie_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ClubLie).GetValue(),
                LaunchAngle_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.LaunchAngle).GetValue(),
                Loft_deg = _questionnaireDataFacade.GetClubLoft(),
                OfflineDistance_m = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.TotalOffline).GetValue(),
                PeakHeight_m = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.Peak).GetValue(),
                SpinAxis_deg = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.SpinAxis).GetValue(),
                TotalDistance_m = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.TotalDistance).GetValue(),
                TotalSpin_rpm = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.TotalSpin).GetValue(),
                VerImpact_mm = generator.GetDataInfoFromShot(shotsAverageData.averageShot, ShotParameter.ImpactVert).GetValue(),
                ClubReferenceId = item?.ClubId,
                ExcludedBrands = excludedBrands.ToArray(),
            };
            
            // Reading Result waits synchronously for the asynchronous call to finish; the
            // recommendations come back sorted by total distance.
            var result = RecommendationAlgorithm.GenerateClubRecommendationsAsync(input,SortBy.TotalDistance);
            var clubRecommendationResponses = result.Result.ClubRecommendations.ToList();
            
            // The algorithm's letter flexes, as the flex buttons' subtitles name them (XX has no own button).
            var flex = result.Result.RecommendedShaftFlex switch
            {
                SytaTra.ShaftFlex.L => ShaftFlex.Ladies, SytaTra.ShaftFlex.A => ShaftFlex.Senior, SytaTra.ShaftFlex.R => ShaftFlex.Regular,
                SytaTra.ShaftFlex.S => ShaftFlex.Stiff, SytaTra.ShaftFlex.X or SytaTra.ShaftFlex.XX => ShaftFlex.ExtraStiff, _ => ShaftFlex.DontKnow
            };
            //Right here we make a Full Cycle of testing recommendations.
            List<ClubTestingModel> clubsToBeTested = CreateClubsToBeTested(clubRecommendationResponses, flex);
            // The same gamer test shots given to the results phase are handed to the
            // recommendation controller as well.
            List<PerformanceShot> shotsList = _gamerTestWorkflowController.GetGamerTestingShots();
            
            _recommendationPFEWorkflowController = new RecommendationPFEWorkflowController(clubsToBeTested, _questionnaireDataFacade, shotsList, _uiManager,_camerasController , this, _dataSystemFacade);
            // Destroys the information page once the testing phase has been set up.
            EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingInformationPage>();
        }

        /// <summary>
        /// Tears down the fitting session. It resets the layout view and destroys or hides every
        /// fitting page and panel. It switches the app to the menu state and fires the
        /// session-close events. It also records the quit flag, removes the fitting tag group and
        /// writes back any cached tile parameters. The controllers themselves are not disposed
        /// here; only the algorithm reference is cleared.
        /// </summary>
        private void EndPerformanceSession()
        {
            EventManager eventManager = EventManager.Instance;
            // Throws if no DefaultLayoutPage exists, so a layout page must be present when the
            // session ends.
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>()
                .GetViewsLayoutContainer().ResetView();
            eventManager.InvokeBool<OnShowHideDefaultLayoutUI>(true);
            eventManager.GetEvent<OnHidePageEvent>().InvokeType<PerformanceFittingClubPanel>();
            eventManager.GetEvent<DestroyPageEvent>().InvokeType<PotentialPage>();
            eventManager.GetEvent<MaximizeSideBarEvent>().Invoke();
            eventManager.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingPage>();
            eventManager.GetEvent<OnEnableBallLaunch>().InvokeBool(true);
            eventManager.Invoke<MaximizeSidebarAfterSfe>();
            _uiManager.DestroyPage<BottomNextPanel>();
            _uiManager.DestroyPage<PerformanceFittingSummaryPage>();
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
            _uiManager.DestroyPage<PerformanceFittingClubRecommendationPage>();
            _uiManager.DestroyPage<ClubSelectionPage>();
            _uiManager.DestroyPage<PerformanceFittingClubTestingPanel>();
            // The app state switches in the middle of the teardown, and the remaining pages are
            // destroyed after the switch.
            eventManager.GetEvent<OnSetAppState>().InvokeWithType<AppMenuState>();
            _uiManager.DestroyPage<EndSessionDialog>();
            eventManager.Invoke<OnCloseReportsEvent>();
            _uiManager.GetElement<ReportsPage>().Hide();
            eventManager.Invoke<OnShowMainMenuEvent>();
            eventManager.Invoke<OnCloseAnalysisCanvasEvent>();
            eventManager.Invoke<OnUnloadSceneEvent>();
            eventManager.Invoke<OnCloseSecondScreenAdditionalInformation>();
            eventManager.Invoke<OnSessionEndedEvent>();
            PlayerPrefs.SetString(LastQuitKey, LastQuitValue);
            // Only the first tag group with this name is removed, and only if one exists.
            TagGroup performanceFittingLibor =
                TagManager.CurrentLibrary.tagGroups.FirstOrDefault(x =>
                    x.GetName() == PFETagGroupName);
            if (performanceFittingLibor != null)
            {
                TagManager.CurrentLibrary.Remove(performanceFittingLibor);
            }
            RecommendationAlgorithm = null;

            // Writes the cached list once and then clears it, so a second session end does not
            // save it again.
            if (_cachedShotParameters != null)
            {
                SaveParameters(_cachedShotParameters);
                _cachedShotParameters = null;
            }
            
            _mainMenuController.ShowMainMenu();
        }
      /// <summary>
      /// The mph label selects the exact factor (100 becomes 44.704). Any other unit string uses
      /// 0.277 instead (100 becomes 27.7).
      /// </summary>
      private float ConvertMilePerHourToMetersPerSecond(float value, string units)
        {
            return units == Units ? value * MilesConversion : value * KilometersConversion;
        }

        /// <summary>
        /// Ignored when no questionnaire facade exists yet.
        /// </summary>
        private void SetKeyImprovementOpportunity(bool isLaunchAngle)
        {
            _questionnaireDataFacade?.SetKeyImprovement(isLaunchAngle);
        }

        /// <summary>
        /// Requires the gamer test phase to have run; before that the controller is null.
        /// </summary>
        public PerformanceShot GetAverageShot()
        {
            return _gamerTestWorkflowController.GetShotsAverageData().averageShot;
        }

        public  QuestionnaireWorkflowController GetQuestionnaireWorkflow()
        {
            return _questionnaireWorkflowController;
        }
        
        public QuestionnaireDataFacade GetQuestionnaireDataFacade()
        {
            return _questionnaireDataFacade;
        }
        
        /// <summary>
        /// Builds one testing model per recommendation, in the order received, with itemIndex set
        /// to that position. Every club gets the same flex, an empty shot list, image index 0 and
        /// testing enabled. Each recommendation's head reference id must resolve to club item data,
        /// since its ClubId is read without a check. The new list also replaces the stored club
        /// list.
        /// </summary>
        private List<ClubTestingModel> CreateClubsToBeTested(List<ClubRecommendationModel> clubList , ShaftFlex flex)
        {
            List<ClubTestingModel> clubs = new List<ClubTestingModel>();
            for (int i = 0; i < clubList.Count; i++)
            {
                PerformanceFittingClubsData clubData = _questionnaireDataFacade.GetClubItemData(clubList[i].ClubHeadReferenceId);
                ClubTestingModel club = new ClubTestingModel
                {
                    itemIndex = i,
                    clubId = clubList[i].ClubHeadReferenceId,
                    clubImageId = clubData.ClubId,
                    clubName = clubList[i].ClubHeadModel,
                    clubLoft = clubList[i].StatedLoft.ToString(),
                    clubBrand = clubList[i].ClubHeadBrand,
                    clubImageIndex = 0,
                    shots = new List<PerformanceShot>(),
                    useForTesting = true,
                    launchAngle = clubList[i].AverageLaunchAngleDeg,
                    launchAngleDeltaGain = clubList[i].LaunchAngleGainDelta,
                    spinRate = clubList[i].AverageSpinRateRpm,
                    spinRateDeltaGain = clubList[i].SpinRateGainDelta,
                    shaftFlex = flex,
                };
                clubs.Add(club);
            }

            _clubList = clubs;
            
            return clubs;
        }

        /// <summary>
        /// Builds the service over the database file at the given path and passes the key from the
        /// encryption controller.
        /// </summary>
        private IClubRecommendationAlgorithmService InitializeRecommendationAlgorithm(string filePath)
        {
            // 2. Create RecommendationService via Provider object 
            var provider = new LocalClubRecommendationAlgorithmServiceProvider();
            var controller = new EncryptionController();
            var encryptionKey = controller.GetKey(true);
            return provider.GetService(filePath,encryptionKey);
        }

        /// <summary>
        /// Passes straight through to the questionnaire facade, so it needs that facade to exist.
        /// </summary>
        private List<string> GetExcludedBrands()
        {
            return _questionnaireDataFacade.GetExcludedBrands();
        }

        /// <summary>
        /// Overwrites the parameter list in the tile config loaded during ActivateState, persists
        /// the model as JSON, then tells listeners the tile parameters changed.
        /// </summary>
        private void SaveParameters(List<ShotParameter> parameters)
        {
            _tileConfig.parameters = parameters;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_tileConfigDataModel);
            EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
        }

        /// <summary>
        /// The cached list is applied only when the session ends; a null cache means nothing is
        /// saved.
        /// </summary>
        public void SetCache(List<ShotParameter> cache)
        {
            _cachedShotParameters = cache;
        }

        /// <summary>
        /// Does the same controller and algorithm teardown as DisposeState, but leaves event
        /// subscriptions, ball launch, second display and main menu untouched.
        /// </summary>
        public void CleanupData()
        {
            _questionnaireDataFacade?.Dispose();
            _questionnaireWorkflowController?.Dispose();
            _gamerTestWorkflowController?.Dispose();
            _signatureFitResultsWorkflowController?.Dispose();
            _recommendationPFEWorkflowController?.Dispose();
            _questionnaireDataFacade = null;
            _questionnaireWorkflowController = null;
            _gamerTestWorkflowController = null;
            _signatureFitResultsWorkflowController = null;
            _recommendationPFEWorkflowController = null;
            RecommendationAlgorithm = null;
        }

        /// <summary>
        /// Resets the fitting state and adds the temporary session to the database and cloud. The
        /// rest runs on the main thread in order. The session is made active and updated, a default
        /// driver shot group is added, and then the dropdown closes and the analysis views open.
        /// The shot group is added only after the session has been made active and updated.
        /// </summary>
        public async void CreateNewSessionAsync()
        {
            SfeStateCoordinator.SetState(SfeState.None);
            PerformanceSession newSession = _dataSystemFacade.GetTempSession();
            await _dataSystemFacade.AddSessionToDbAndCloud(newSession, true);
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {
                _dataSystemFacade.SetActiveSession(newSession, true);
                await _dataSystemFacade.UpdateSessionAsync(newSession);
                await CreateShotGroupAsync(newSession);
              
                EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
                ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = true;
                EventManager.Instance.Invoke<OnNewSessionCloseEvent>();
                EventManager.Instance.Invoke<OnOpenAnalysisCanvasEvent>();
                EventManager.Instance.Invoke<OnOpenSecondScreenAdditionalInformation>();
                _uiManager.GetElement<DefaultLayoutPage>().UpdateDefaultViewPanels();
            });

        }

        /// <summary>
        /// Builds a shot group named after the driver from the session's default configuration,
        /// taking its ball type and colour from there, with no tags. It then adds the group to the
        /// given session.
        /// </summary>
        private async Task CreateShotGroupAsync(PerformanceSession session)
        {
            ShotGroupConfiguration.Configuration config = ShotGroupConfiguration.GenerateDefault(session);
            ShotGroup shotGroup = new ShotGroup
            {
                Name = Driver,
                ClubName = Driver,
                Tags = new List<Tag>(),
                BallType = config.BallType,
                Color = config.Color
            };
            await _dataSystemFacade.AddShotGroupToSession(shotGroup, session, true);
        }

        private IUiManager _uiManager;
        private CamerasController _camerasController;
        private LicensingController _licensingController;
        private DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Set only through SetCache and cleared after it is saved at session end.
        /// </summary>
        private List<ShotParameter> _cachedShotParameters;
        /// <summary>
        /// Target of the bottom data tile show, hide and size calls; set during injection.
        /// </summary>
        private ISfeBottomTileActionHandler _sfeBottomTileActionHandler;
        private DataTileConfigDataModel _tileConfigDataModel;
        private DataTileConfig _tileConfig;
        /// <summary>
        /// Set through the injection coordinator's callback rather than directly in Injection.
        /// </summary>
        private IMainMenuController _mainMenuController;
        private SessionDataAggregator _sessionDataAggregator;
        private IGenericSessionDataSource _sessionDataSource;
        #endregion
    }
}
