/*
 * Shows the results after club testing. It places the recommendation page inside the default
 * layout, feeds it the tested clubs, and builds one comparison shot group per tested club from a
 * simulated average shot. GenerateAverageShotsAsync runs fire-and-forget with a run counter, so a
 * newer run or a press of the next button stops an older run at its next check. When the
 * processed-total event fires, the distance gauges are scaled against the optimal shot. The next
 * button tears the pages down and starts the SFE report.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Controllers;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Assets.Scripts.Gamer;
using Zenlanix.Tags;
using Data.PerformanceFitting;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.Coordinators;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Reports;
using Zenlanix.Reports.Components;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using Zenlanix.Workflow.WorkflowStates;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Utils;
using UnityEngine.Events;
namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{

    public class ResultsAfterTestingClubsState : BaseSubWorkflowState
    {
        private List<ClubTestingModel> _clubs;
        private RecommendationPFEWorkflowController _recommendationPFEWorkflowController;
        private PerformanceFittingClubRecommendationPageComponent _pageComponent;
        /// <summary>
        /// Gains one tag per club index, tested or not, each time average shots are generated.
        /// </summary>
        private List<Tag> _shotGroupTags;

        /// <summary>
        /// Shot groups sent to SFE compare mode: the existing groups tagged AverageShot plus each
        /// new club group, cleared at the start of every run.
        /// </summary>
        private List<ShotGroup> comparisonShotGroups = new List<ShotGroup>();
        /// <summary>
        /// Delay in milliseconds between checks for the simulated shot.
        /// </summary>
        private const int ShotGenerationDelayMS = 1000;
        /// <summary>
        /// Generation counter: each GenerateAverageShotsAsync call and each next-button press
        /// increments it, and a run that finds a different value stops.
        /// </summary>
        private int _averageShotsRun;
        private const string TagLabel = "ResultsAfterTestingClubsShotGroup";
        private const string AverageShotTagLabel = "AverageShot";

        private const string ReportsDescription = "Reports description";
        private const float WaitForDistanceTotalsSecs = 5f;
        private const int TestShotAmount = 5;

        private DefaultLayoutPageComponent _mainPage;

        public ResultsAfterTestingClubsState(BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            _recommendationPFEWorkflowController = (RecommendationPFEWorkflowController)baseSubStateController;
            Init();
        }

        public override void SetUiData(IUiData data)
        {
            EventManager eventManager = EventManager.Instance;

            eventManager.InvokeBool<LockCameraForSecondDisplayEvent>(true);
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
            _uiManager.DestroyPage<PerformanceTopButtonsComponent>();

            _mainPage = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>();
            var _parentForController = _mainPage.GetMainPanel();
            var bottomNextPanel = _uiManager.GetElement<BottomNextPanel>();
            // Parented to the default layout's main panel and moved to the first sibling, so it is
            // drawn behind the panel's other children.
            var uiClub = _uiManager.CreatePage<PerformanceFittingClubRecommendationPage>(_parentForController);
            uiClub.GetPageObject().transform.SetAsFirstSibling();

            _pageComponent = uiClub.GetPageComponent<PerformanceFittingClubRecommendationPageComponent>();



            SfeStateCoordinator.SetState(SfeState.ResultsAfterTesting);

            // Routes view content into the recommendation page's container.
            eventManager.InvokeObject<SetCurrentViewParentEvent>(_pageComponent.GetContentContainer());

            var leftPanelContainer = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>().GetLeftPanelContainer();
            // The view-change buttons go into the header's left container as its last sibling and
            // are configured for club testing results.
            var viewChangeButtons = _uiManager.CreatePage<PerformanceFittingViewChangeButtonsPanel>(leftPanelContainer);
            viewChangeButtons.GetPageComponent<PerformanceTopButtonsComponent>().SetButtonsForClubTestingResults();
            viewChangeButtons.GetPageObject().transform.SetAsLastSibling();

            // _pageComponent must already be set here, because the async method reads its tiles
            // before its first await.
            GenerateAverageShotsAsync();

            uiClub.SetClubTestingData(_clubs);
            // Flight view data is shown only after WaitForDistanceTotalsSecs (5 s), on a coroutine
            // hosted by the page component.
            _pageComponent.StartCoroutine(ApplyFilterAfterDelay(uiClub));
            bottomNextPanel.GetPageComponent<BottomButtonPageComponent>().SetActionForButton(SetNextButtonLogic);
            // Runs last and hands the tested clubs, plus one club built from the questionnaire
            // answers, to SignatureFitState.
            UpdateListOfSelectedClubs();
        }

        private void SetNextButtonLogic()
        {
            var eventManager = EventManager.Instance;
            // Bumping the run counter makes any unfinished GenerateAverageShotsAsync return at its
            // next check.
            _averageShotsRun++;
            eventManager.InvokeBool<OnSetCompareModeSfe>(false);
            eventManager.InvokeBool<LockCameraForSecondDisplayEvent>(true);
            eventManager.InvokeString<OnSelectViewEvent>(SystemGuids.IsometricViewGuid);
            eventManager.GetEvent<OnChangeViewFromBackView>().InvokeInt((int)IsometricViewType.Back);

            (ServiceLocator.Instance.AppWorkflowManager.GetState() as SignatureFitState).CleanupData();

            _uiManager.DestroyPage<PerformanceFittingClubRecommendationPage>();
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ReportWarningPopupComponent.CurrentText = ReportsDescription;
            eventManager.InvokeInt<UpdateReportTypeEvent>((int)ReportType.SFE);
            // The report starts before BottomNextPanel, whose button runs this handler, is
            // destroyed.
            SubmitWithChecks();
            _uiManager.DestroyPage<BottomNextPanel>();
        }

        private void UpdateListOfSelectedClubs()
        {
            // Filters for useForTesting again, since _clubs holds the controller's unfiltered
            // list.
            List<ClubTestingModel> list = new List<ClubTestingModel>();
            for (int i = 0; i < _clubs.Count; i++)
            {
                if (_clubs[i].useForTesting)
                {
                    list.Add(_clubs[i]);
                }
            }

            // Adds a club model built from the questionnaire answers, with an empty id, the name
            // "Gamer Club - <brand> <model>", the loft as text and isGamerClub set; it always
            // comes last in the list.
            var gamerClubModel = new ClubTestingModel();
            var state = (SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState();
            QuestionnaireDataFacade questionnaireDataFacade = state.GetQuestionnaireDataFacade();
            gamerClubModel.clubId = "";
            gamerClubModel.clubImageId = questionnaireDataFacade.GetClubImageId();
            gamerClubModel.clubBrand = questionnaireDataFacade.GetClubBrand();
            gamerClubModel.clubName = "Gamer Club - " + questionnaireDataFacade.GetClubBrand() + " " + questionnaireDataFacade.GetClubModel();
            gamerClubModel.clubLoft = questionnaireDataFacade.GetClubLoft().ToString();
            gamerClubModel.shaftFlex = questionnaireDataFacade.GetShaftFlex();
            gamerClubModel.isGamerClub = true;

            list.Add(gamerClubModel);

            state.SetClubList(list);

            _dataSystemFacade.SetActiveShot(null, false);
        }

        private void SubmitWithChecks()
        {
            _dataSystemFacade.SetActiveShot(null, false);

            ReportsCoordinator.Instance.RunSfeReport();
        }

        protected override void Subscribe()
        {
            EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent += HandleShotTotalProcessed;
        }

        protected override void Unsubscribe()
        {
            EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= HandleShotTotalProcessed;
        }

        private void HandleShotTotalProcessed(object shotObject)
        {
            // Tiles are indexed by club position, so tile i belongs to _clubs[i] even when earlier
            // clubs were not tested.
            List<GaugeDataTile> overviewTilesList = _pageComponent.GetOverviewTilePanels();

            var sfeController = ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetPerformanceFittingResultsWorkflowController();
            var dataFactory = ServiceLocator.Instance.ViewDataFactory;

            OptimalUiData optimals = sfeController.GetOptimals();

            // The gauge minimum is the optimal total distance minus 30 yards, or minus 30 yards
            // converted to meters when distances are metric, and never below zero. Example in
            // yards: an optimal distance of 250 gives a minimum of 220, a third argument of 125
            // and a maximum of 250.
            float optimalDistance = dataFactory.GetDataInfoFromShot(new PerformanceShot(optimals.OptimalShot), ShotParameter.TotalDistance).GetValue();
            float scale = optimalDistance - ((ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric()) ? FSXMath.UnitConversion.YDS2M(30) : 30);

            scale = scale < 0 ? 0 : scale;
            for (int i = 0; i < _clubs.Count; i++)
            {
                if (_clubs[i].useForTesting)
                {
                    // Each tested club's average total distance comes from the group of its first
                    // stored shot and is rounded to a whole unit, so 231.6 becomes 232.
                    var shotGroup = _clubs[i].shots.FirstOrDefault().ShotGroup;
                    var distance = dataFactory.GetDataInfoFromGroup(shotGroup, ShotParameter.TotalDistance, CalculationType.Average).GetValue();
                    distance = (float)Math.Round(distance, 0);
                    overviewTilesList[i].SetupStandardIndicator(GaugeTilesController.GaugePanelTypes.Distance.ToString(), scale, optimalDistance / 2, optimalDistance, distance);
                }
            }

            _dataSystemFacade.SetActiveShot(null, false);
        }

        private async void GenerateAverageShotsAsync()
        {

            // Captures this run's number; each check after an await compares it with the field.
            int run = ++_averageShotsRun;
            comparisonShotGroups.Clear();
            var currentSession = _dataSystemFacade.GetActiveSession();
            var shotGroupConfiguration = new ShotGroupConfiguration(_dataSystemFacade).Current;

            var dataFactory = ServiceLocator.Instance.ViewDataFactory;
            var accuracyGaugeDataTiles = _pageComponent.GetAccuracyTiles();
            var overviewGaugeDataTile = _pageComponent.GetOverviewTilePanels();
            int shotCount = 0;

            // Collects the average-shot groups already in the session, matched by the name of
            // their first tag, so they join the new groups in the comparison. shotCount counts
            // groups, not shots.
            for (int j = 0; j < _dataSystemFacade.GetActiveSession().ShotGroups.Count; j++)
            {
                var shotGroup = _dataSystemFacade.GetActiveSession().ShotGroups[j];
                var tag = shotGroup.Tags.FirstOrDefault()?.name;
                if (tag != null && tag == AverageShotTagLabel)
                {
                    shotCount++;
                    comparisonShotGroups.Add(shotGroup);
                }
            }

            for (int i = 0; i < _clubs.Count; i++)
            {
                // A tag is made for every club index, tested or not, named TagLabel plus the
                // index: the third club gets ResultsAfterTestingClubsShotGroup2.
                var tag = new Tag(TagLabel + i.ToString(), GetSFETagGroup());
                _shotGroupTags.Add(tag);

                if (_clubs[i].useForTesting)
                {
                    var shotGroup = new ShotGroup
                    {
                        Name = ShotGroupName,
                        ClubName = ShotGroupName.ToUpper(),
                        Tags = new List<Tag> { tag },
                        BallType = shotGroupConfiguration.BallType,
                        ClubType = (int)ApplicationType.Golf,
                        Club = shotGroupConfiguration.Club,
                        Ball = shotGroupConfiguration.Ball,
                        Color = _clubs[i].clubColor
                    };

                    shotCount++;
                    comparisonShotGroups.Add(shotGroup);
                    // Groups are added one club at a time; the check right after this await stops
                    // the run if a newer one has begun.
                    await _dataSystemFacade.AddShotGroupToSession(shotGroup, currentSession);
                    if (run != _averageShotsRun)
                    {
                        return;
                    }

                    // The club's recorded shots are averaged and sent as a simulated shot, with
                    // the average backspin, converted ball speed and launch elevation given as the
                    // optimal values.
                    var averageShot = ServiceLocator.Instance.ViewDataFactory.GetAverageShot(_clubs[i].shots);

                    var optimalShotData = new ShortShotAverageData
                    {
                        averageShot = averageShot
                    };

                    var optimalUiData = new OptimalUiData
                    {
                        OptimalSpin = averageShot.BallData.BackSpin_RPM,
                        OptimalBallSpeed = averageShot.BallData.BallSpeed_MS * MetersToMiles,
                        OptimalLaunchAngle = averageShot.BallData.Elevation_DEG
                    };

                    EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>().shotEvent(optimalShotData, optimalUiData);

                    // Waits at least one interval, then checks once per second until the new group
                    // holds a shot or the run is superseded; if no shot ever arrives, it keeps
                    // waiting.
                    await Task.Delay(ShotGenerationDelayMS);
                    while (run == _averageShotsRun && shotGroup.Shots.Count == 0)
                    {
                        await Task.Delay(ShotGenerationDelayMS);
                    }
                    if (run != _averageShotsRun)
                    {
                        return;
                    }

                    // The first shot in the new group is marked ShotType.Actual in the session's
                    // view model.
                    var ballShot = shotGroup.Shots[0];

                    ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetSessionDataSource()
                            .GetShotViewModelByShot(ballShot).ShotType = ShotType.Actual;

                    // The accuracy heatmap for tile i gets the club's shots and the average
                    // offline value from the group of its first recorded shot.
                    var offlineOfFirstShot = dataFactory.GetDataInfoFromGroup(_clubs[i].shots.FirstOrDefault().ShotGroup, ShotParameter.Offline, CalculationType.Average);
                    offlineOfFirstShot.SetCalculation(CalculationType.Average);
                    accuracyGaugeDataTiles[i].SetHeatmap(_clubs[i].shots, offlineOfFirstShot.GetValue());

                    var resultShot = averageShot;
                    // Stays default when no average shot exists; otherwise it points at the
                    // average shot and its shot number.
                    ShotGroupDataModel.SelectedShot selectedShot = default;

                    if (resultShot != null)
                    {
                        selectedShot.Shot = resultShot;
                        selectedShot.ShotIndex = resultShot.ShotNumber;
                    }

                    var shotData = new ShotGroupDataModel.ShotGroupsForComparison
                    {
                        ShotGroups = comparisonShotGroups,
                        ShotCount = shotCount,
                        SelectedShot = selectedShot
                    };

                    // Compare mode is refreshed after each club with all the groups gathered so
                    // far, so the last call covers every tested club.
                    ServiceLocator.Instance.SfeActionHandler.SetSfeCompareMode(shotData, true);
                }
            }
        }

        IEnumerator ApplyFilterAfterDelay(PerformanceFittingClubRecommendationPage clubRecommendationPage)
        {
            yield return new WaitForSeconds(WaitForDistanceTotalsSecs);
            clubRecommendationPage.ShowFlightViewData();
            _dataSystemFacade.SetActiveShot(null, false);
        }

        private void Init()
        {
            // Takes the controller's full club list unfiltered; the loops check useForTesting
            // themselves.
            _clubs = _recommendationPFEWorkflowController.GetClubTestingModelsShots();
            _shotGroupTags = new List<Tag>();
        }
    }
}
