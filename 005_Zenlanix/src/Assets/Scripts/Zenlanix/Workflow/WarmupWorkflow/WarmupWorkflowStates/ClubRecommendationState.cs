/*
 * Runs the club recommendation step of a fitting session. SetUiData builds the recommendation page
 * and starts GenerateAverageShotsAsync. That run adds an average-shot group and a sorting group to
 * the active session, simulates one shot per candidate club, and keeps the three clubs with the
 * longest simulated total distance. Each kept club then gets its own tagged, colored shot group, a
 * second simulated shot and an accuracy tile. Once _isCalculationFinished is set, each
 * processed-shot event schedules UpdateDistanceAfterDelay, which refills the overview tiles by
 * matching session groups to clubs through _shotGroupTags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Controllers;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Data.PerformanceFitting;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.Components.FlightView;
using Zenlanix.Coordinators;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using FSXMath;
using Zenlanix.Saving;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using UnitDisplay = Zenlanix.UnitDisplay;
using ShotType = Zenlanix.Tools.ShotTree.Models.ShotType;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class ClubRecommendationState : BaseSubWorkflowState
    {
        /// <summary>
        /// Clubs for the current run. It holds the full candidate list while shots are simulated,
        /// then only the top three in rank order. Index i here matches _shotGroupTags, accuracy
        /// tile i and overview tile i.
        /// </summary>
        private List<ClubTestingModel> _clubs;
        /// <summary>
        /// Candidate list read from the controller once, on the first Init. Each later run starts
        /// again from it.
        /// </summary>
        private List<ClubTestingModel> _allClubs;
        private RecommendationPFEWorkflowController _recommendationSFEWorkflowController;
        private PerformanceFittingClubRecommendationPageComponent _pageComponent;
        private List<Tag> _shotGroupTags;
        private QuestionnaireDataFacade _questionnaireDataFacade;
        /// <summary>
        /// Groups shown in compare mode: one per recommended club in rank order, then the
        /// average-shot group last. UpdateDistanceAfterDelay depends on the average group being
        /// last. The list is cleared at the start of each run.
        /// </summary>
        private List<ShotGroup> comparisonShotGroups = new List<ShotGroup>();

        /// <summary>
        /// Club colors by rank: index 0 for the best club, then 1 and 2 for the next two.
        /// </summary>
        private readonly string[] _colorListHexCodes = {
            "#FFC915",
            "#68C200",
            "#C329E1"
        };
        /// <summary>
        /// Prefix of each recommended group's tag; the rank index is appended, giving one label per
        /// group in a run.
        /// </summary>
        const string TagLabel = "ClubRecommendationShotGroup";
        const string AverageShotTagLabel = "AverageShot";
        const string SortGroup = "Sort";
        private const float DistanceWaitSec = 1f;
        /// <summary>
        /// Width of the distance gauge bands, subtracted from the gauge top in
        /// UpdateDistanceAfterDelay.
        /// </summary>
        private const float DistanceGap = 30f;
        /// <summary>
        /// Wait after each simulated shot before its result is read back from its group.
        /// </summary>
        private const int DelayBetweenShotsMS = 1000;
        /// <summary>
        /// Stays false while a run is in progress. This keeps shot events that arrive during the
        /// simulations from refreshing the gauges before the groups and tags exist.
        /// </summary>
        private bool _isCalculationFinished;

        public ClubRecommendationState(BaseSubStateController baseSubStateController, IUiManager uiManager, 
            CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(baseSubStateController, 
            uiManager, camerasController, dataSystemFacade)
        {
            // The cast requires a RecommendationPFEWorkflowController; any other type throws
            // InvalidCastException. Init must run after it because it reads the club list from
            // this controller.
            _recommendationSFEWorkflowController = (RecommendationPFEWorkflowController)baseSubStateController;
            Init();
            
        }

        /// <summary>
        /// GiveRecommendations is not awaited. The run goes on synchronously only up to its first
        /// await and continues on later frames, so the calls after it run while shots are still
        /// being simulated.
        /// </summary>
        public override void SetUiData(IUiData data)
        {
            // Reset first so that a refresh cannot be scheduled while this run rebuilds its
            // groups.
            _isCalculationFinished = false;
            var eventManager = EventManager.Instance;
            
            _uiManager.DestroyPage<PerformanceFittingSummaryPage>();
            _uiManager.GetElement<BottomNextPanel>().GetPageComponent<BottomButtonPageComponent>().SetNextStateCallback();

            var mainPanelContainer = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().GetMainPanel();
            var createPage = _uiManager.CreatePage<PerformanceFittingClubRecommendationPage>(mainPanelContainer);

            // As first sibling the page comes before the others in the main panel, so later
            // siblings draw over it.
            createPage.GetPageObject().transform.SetAsFirstSibling();
            // _pageComponent must be set before GiveRecommendations, which reads its accuracy
            // tiles and later hosts the refresh coroutine.
            _pageComponent = createPage.GetPageComponent<PerformanceFittingClubRecommendationPageComponent>();
            _pageComponent.DisableAllAccuracyPanels();
            SfeStateCoordinator.SetState(SfeState.ClubRecommendation);
            
            eventManager.InvokeObject<SetCurrentViewParentEvent>(_pageComponent.GetContentContainer());
            _uiManager.ShowPopup<DefaultLayoutPage>();
            
            _uiManager.GetElement<PerformanceFittingViewChangeButtonsPanel>().GetPageComponent<PerformanceTopButtonsComponent>().SetButtonsForClubRecommendation();

            GiveRecommendations();
            eventManager.InvokeBool<OnViewSizeChangedEvent>(true);
            SetSideView();

            // The bottom data tiles stay hidden in this step; SummaryState shows them again.
            _recommendationSFEWorkflowController.GetSignatureFitState().HideBottomDataTiles();
        }

        protected override void Subscribe()
        {
            var shotEvent = EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>();
            // The handler fires for every processed shot, including the simulated ones;
            // UpdateTotalDistance filters them by _isCalculationFinished.
            shotEvent.objectEvent += UpdateTotalDistance;
        }
        
        protected override void Unsubscribe()
        {
            var shotEvent = EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>();
            shotEvent.objectEvent -= UpdateTotalDistance;
        }
        
        /// <summary>
        /// Ignores its argument and only schedules a refresh. The end of a run also calls it with
        /// null to fill the gauges for the first time.
        /// </summary>
        private void UpdateTotalDistance(object shotObject)
        {
            if (_isCalculationFinished)
            {
                // The coroutine runs on the page component, so Unity stops it if that component's
                // object is destroyed or disabled.
                _pageComponent.StartCoroutine(UpdateDistanceAfterDelay());
            }
        }

        /// <summary>
        /// Waits DistanceWaitSec so the new shot is already in the session. It then sets the
        /// distance gauge, carry and ball speed of each overview tile from the first shot of the
        /// matching recommended group, and clears the active shot.
        /// </summary>
        private IEnumerator UpdateDistanceAfterDelay()
        {
            yield return new WaitForSeconds(DistanceWaitSec);
            
            var shotGroups = _dataSystemFacade.GetActiveSession().ShotGroups;
            var overviewTilePanels = _pageComponent.GetOverviewTilePanels();
            var data = ((SignatureFitState) ServiceLocator.Instance.AppWorkflowManager.GetState()).
                GetPerformanceFittingResultsWorkflowController().GetOptimals();
            var maxDistance = ServiceLocator.Instance.ViewDataFactory.
                GetDataInfoFromShot(new PerformanceShot(data.OptimalShot), 
                    UnitDisplay.ShotParameter.TotalDistance).GetValue() - 
                              (ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric() ? 
                                  UnitConversion.YDS2M(DistanceGap) : DistanceGap);
            
            maxDistance = maxDistance < 0 ? 0 : maxDistance;
            // Takes the last comparison group, which is the average-shot group added after the
            // recommendation groups; Max throws if that group has no shots.
            var average = comparisonShotGroups.LastOrDefault().Shots.Max(x => x.BallData.FlightTotalDistance_M);
            // Best total distance among the controller's shots, in meters like the average-group
            // value above; the larger of the two becomes the gauge top.
            var theoretical = _recommendationSFEWorkflowController.GetShots().Max(x => x.BallData.FlightTotalDistance_M);
            var maxTotalDistance = theoretical > average ? theoretical : average;
            // Shown in yards unless the display is metric; for example, 228.6 m becomes about 250
            // yd.
            maxTotalDistance = ServiceLocator.Instance.UnitDisplaySettings.IsDistanceMetric() ? maxTotalDistance : UnitConversion.M2YDS(maxTotalDistance);
            
            // For a session group whose first tag is one of this run's tags, k is that club's
            // rank, so tile k shows that club. Groups without tags or shots, and groups with any
            // other tag (average, sorting, earlier runs), match nothing.
            for (int i = 0; i < shotGroups.Count; i++)
            {
                if(shotGroups[i].Tags.Count > 0 && shotGroups[i].Shots.Count > 0)
                {
                    for (int k = 0; k < _shotGroupTags.Count; k++)
                    {
                        if (_shotGroupTags[k] == shotGroups[i].Tags[0])
                        {
                            var shot = shotGroups[i].Shots[0];
                            var totalDist = ServiceLocator.Instance.ViewDataFactory.
                                GetDataInfoFromShot(shot, 
                                    UnitDisplay.ShotParameter.TotalDistance).GetValue();
                            // With a top of 250, the bands are 220, 235 and 250, and the value is
                            // the total distance of the group's first shot. DistanceGap is
                            // subtracted unchanged in either unit.
                            overviewTilePanels[k].SetupStandardIndicator(GaugeTilesController.GaugePanelTypes.Distance.ToString(),
                                maxTotalDistance - DistanceGap, maxTotalDistance - DistanceGap/2, maxTotalDistance, totalDist);
                            _pageComponent.PopulateCarryAndBallSpeed(k, shot);
                            // A group is matched to at most one tile.
                            break;
                        }
                    }
                }
            }
            DeselectTracers();
            _dataSystemFacade.SetActiveShot(null, false);
        }

        /// <summary>
        /// Called from the constructor and at the start of each run. It restores _clubs to the full
        /// candidate list and empties the tag list before new tags are added in rank order.
        /// </summary>
        void Init()
        {
            // The full candidate list is kept, since each run replaces the controller's list with its top three.
            _allClubs ??= _recommendationSFEWorkflowController.GetClubTestingModelsShots();
            _clubs = _allClubs;
            _shotGroupTags = new List<Tag>();
        }
        
        /// <summary>
        /// Switches the right group's flight view to side-only, saves the flight config and
        /// notifies listeners with the view type name. SummaryState later sets SideAndTop instead.
        /// </summary>
        private void SetSideView()
        {
            var flightConfigDataModel = ServiceLocator.Instance.SaveLibrary
                .GetSaveDataModel(SystemGuids.FlightConfig) as FlightConfigDataModel;
            var flightConfig = flightConfigDataModel.GetFlightConfig(Constants.GroupAndPlayerNames.RightGroup);
            flightConfig.type = FlightViewType.Side;
            ServiceLocator.Instance.SaveLibrary.WriteJson(flightConfigDataModel);
            EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().stringEvent?.Invoke(flightConfig.type.ToString());
        }

        private void GiveRecommendations()
        {
            GenerateAverageShotsAsync();
        }

        /// <summary>
        /// Because this is async void, nothing awaits it, and an exception inside does not reach
        /// SetUiData. The steps run in a fixed order: average group, sorting pass over all
        /// candidates, ranking, recommended groups, then compare mode and the first gauge refresh.
        /// </summary>
        private async void GenerateAverageShotsAsync()
        {
            var sessionDataSource = ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetSessionDataSource();
            // Clearing here together with Init discards the previous run's groups and tags, so
            // re-entering the step does not stack them.
            comparisonShotGroups.Clear();
            Init();
            // The loading page stays up until the run destroys it near its end.
            _uiManager.CreatePage<CanvasLoadingPage>().Show();
            var sfeState = (SignatureFitState) ServiceLocator.Instance.AppWorkflowManager.GetState();
            var averageShot = sfeState.GetAverageShot();
            var currentSession = sessionDataSource.GetActiveSession();
            var currentShotGroup = sessionDataSource.GetActiveShotGroup();

            var shotGroupConfiguration = new ShotGroupConfiguration(_dataSystemFacade).Current;
            var accuracyGaugeDataTiles = _pageComponent.GetAccuracyTiles();
            var dataFactory = ServiceLocator.Instance.ViewDataFactory;
            // Gray group for the player's average shot, with its own tag so it can be told apart
            // from the recommended groups.
            var averageShotGroup = new ShotGroup
            {
                Name = ShotGroupName,
                ClubName = ShotGroupName.ToUpper(),
                Tags = new List<Tag>
                {
                    new Tag(AverageShotTagLabel, GetSFETagGroup())
                }, 
                BallType = shotGroupConfiguration.BallType,
                ClubType = 1,
                Club = shotGroupConfiguration.Club, 
                Ball = shotGroupConfiguration.Ball,
                Color = Color.gray
            };
            
            // The group is added before its shot is simulated, and its first shot is read later as
            // the average shot. The code therefore expects each simulated shot to land in the
            // group added just before it.
            await _dataSystemFacade.AddShotGroupToSession(averageShotGroup, currentSession);
            
            // Simulates the average shot itself, using its own spin, launch angle and total
            // distance, and its ball speed converted by MetersToMiles.
            EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>()
                .shotEvent.Invoke(new ShortShotAverageData
                {
                    averageShot = averageShot,
            }, new OptimalUiData
            {
                OptimalSpin = averageShot.BallData.TotalSpin_RPM,
                OptimalBallSpeed = averageShot.BallData.BallSpeed_MS * MetersToMiles,
                OptimalLaunchAngle = averageShot.BallData.Elevation_DEG,
                OptimalDistance = averageShot.BallData.FlightTotalDistance_M
            });
            
            // Blue scratch group that collects one simulated shot per candidate, in candidate
            // order, used only for ranking.
            var sortingShotGroup = new ShotGroup
            {
                Name = SortGroup,
                ClubName = SortGroup.ToUpper(),
                Tags = new List<Tag>
                {
                    new Tag("SortingShots", GetSFETagGroup())
                }, 
                BallType = shotGroupConfiguration.BallType,
                ClubType = 1,
                Club = shotGroupConfiguration.Club, 
                Ball = shotGroupConfiguration.Ball,
                Color = Color.blue
            };

            await _dataSystemFacade.AddShotGroupToSession(sortingShotGroup, currentSession);
            
            // Each candidate is simulated from the average shot with its launch-angle delta and
            // the absolute value of its spin-rate delta. Shot i of the sorting group is taken as
            // club i's result, so simulations must arrive in list order.
            for (var i = 0; i < _clubs.Count; i++)
            {
                EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>()
                    .shotEvent.Invoke(new ShortShotAverageData
                {
                    averageShot = averageShot
                }, new OptimalUiData
                {
                    OptimalSpin = Mathf.Abs((float)_clubs[i].spinRateDeltaGain),
                    OptimalBallSpeed = averageShot.BallData.BallSpeed_MS * MetersToMiles,
                    OptimalLaunchAngle = (float)_clubs[i].launchAngleDeltaGain
                });
                
                // The one-second wait gives each simulated shot time to be added to the sorting
                // group before it is read by index. If it arrives late, the run waits for it.
                await Task.Delay(DelayBetweenShotsMS);
                while (sortingShotGroup.Shots.Count <= i)
                {
                    await Task.Yield();
                }

                // Stored in meters; this is the value the clubs are ranked by.
                _clubs[i].total = sortingShotGroup.Shots[i].BallData.FlightTotalDistance_M;
            }

            Logger.LogError(":::::FSX LIVE Order::::: ");
            for (int k = 0; k < _clubs.Count; k++)
            {
                Logger.LogError($"#{k + 1} - {_clubs[k].clubBrand} :: {_clubs[k].clubName}");
            }
            
            // For example, totals 180, 195, 170, 200 and 190 keep the clubs with 200, 195 and 190,
            // in that order. Fewer than three candidates are all kept, and an empty list makes
            // _clubs[0] below throw.
            _clubs = _clubs.OrderByDescending(x => x.total).Take(3).ToList();
            // The controller now holds only the top three; _allClubs still keeps the full list for
            // the next run.
            _recommendationSFEWorkflowController.SetClubTestingModelData(_clubs);
            
            ColorUtility.TryParseHtmlString(_colorListHexCodes[0], out var firstColor);
            ColorUtility.TryParseHtmlString(_colorListHexCodes[1], out var secondColor);
            ColorUtility.TryParseHtmlString(_colorListHexCodes[2], out var thirdColor);
            
            _clubs[0].clubColor = firstColor;
            
            // With only one kept club, this index is out of range; the exception is caught and
            // logged as a warning, and the run goes on.
            try
            {
                _clubs[1].clubColor = secondColor;
            }
            catch (Exception e)
            {
                Logger.LogWarning("Offered only one club. This is expected.");
            }

            // Same handling when only two clubs are kept.
            try
            {
                _clubs[2].clubColor = thirdColor;
            }
            catch (Exception e)
            {
                Logger.LogWarning("Offered only two club. This is expected.");
            }
            
            // Starts from the shots in the average group and grows by one per recommended group;
            // one average shot and three clubs give 4.
            var shotCount = averageShotGroup.Shots.Count;
            for (var i = 0; i < _clubs.Count; i++)
            {
                // Tags are added in the same order as _clubs, so a tag's index is the rank that
                // UpdateDistanceAfterDelay uses for its tile.
                var tag = new Tag(TagLabel + i, GetSFETagGroup());
                _shotGroupTags.Add(tag);

                var shotGroup = new ShotGroup
                {
                    Name = ShotGroupName,
                    ClubName = ShotGroupName.ToUpper(),
                    Tags = new List<Tag>{tag}, 
                    BallType = shotGroupConfiguration.BallType,
                    Club = shotGroupConfiguration.Club, 
                    Ball = shotGroupConfiguration.Ball,
                    Color = _clubs[i].clubColor
                };
                
                await _dataSystemFacade.AddShotGroupToSession(shotGroup, currentSession);
                // Uses the same inputs as the sorting pass for this club, now into the club's own
                // colored group.
                EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>()
                    .shotEvent.Invoke(new ShortShotAverageData
                {
                    averageShot = averageShot,
                }, new OptimalUiData
                {
                    OptimalSpin = Mathf.Abs((float)_clubs[i].spinRateDeltaGain),
                    OptimalBallSpeed = averageShot.BallData.BallSpeed_MS * MetersToMiles,
                    OptimalLaunchAngle = (float)_clubs[i].launchAngleDeltaGain
                });
                shotCount++;
                comparisonShotGroups.Add(shotGroup);
                // The offline standard deviation of this group goes to accuracy tile i, formatted
                // with one decimal; for example, 4.27 shows as 4.3.
                var dispersionData = dataFactory.GetDataInfoFromGroup(shotGroup, UnitDisplay.ShotParameter.Offline,
                    UnitDisplay.CalculationType.StdDev);
                dispersionData.SetCalculation(UnitDisplay.CalculationType.StdDev);
                accuracyGaugeDataTiles[i].SetGoodHeatmapForRecommendedClubsSummaryPage(dispersionData.GetValue().ToString("0.0"));
                await Task.Delay(DelayBetweenShotsMS);
                // Waits until the simulated shot has arrived, because its view model is read next.
                while (shotGroup.Shots.Count == 0)
                {
                    await Task.Yield();
                }
                var recommendedShot = shotGroup.Shots[0];
                var viewModel = sessionDataSource.GetShotViewModelByShot(recommendedShot);
                // The shot types are set after the delay because the shot must already exist; a
                // shot that has not arrived is waited for.
                viewModel.ShotType = ShotType.Theoretical;
                // Marks the average group's first shot as Gamer; each iteration sets it again on
                // the same shot.
                var optimalShot = averageShotGroup.Shots[0];
                var optimalViewModel = sessionDataSource.GetShotViewModelByShot(optimalShot);
                optimalViewModel.ShotType = ShotType.Gamer;
            }
            
            Logger.LogError(":::::FSX PRO Order::::: ");
            for (int k = 0; k < _clubs.Count; k++)
            {
                Logger.LogError($"#{k + 1} - {_clubs[k].clubBrand} :: {_clubs[k].clubName} :: {_clubs[k].total} M");
            }
            
            // Added last, so the LastOrDefault in UpdateDistanceAfterDelay finds the average
            // group.
            comparisonShotGroups.Add(averageShotGroup);
            // Preselects the last shot of the group that was active when the run began. With no
            // shot there, the selection stays empty.
            var currentShot = currentShotGroup.Shots.LastOrDefault();
            var selectedShot = new ShotGroupDataModel.SelectedShot();
            if(currentShot != null)
            {
                selectedShot.Shot = currentShot;
                selectedShot.ShotIndex = currentShot.ShotNumber;
            }
            var groupComparison = new ShotGroupDataModel.ShotGroupsForComparison
            {
                ShotGroups = comparisonShotGroups,
                ShotCount = shotCount,
                SelectedShot = selectedShot
            };
            ServiceLocator.Instance.SfeActionHandler.SetSfeCompareMode(groupComparison, true);
            
            _uiManager.GetElement<PerformanceFittingClubRecommendationPage>()
                .SetClubTestingData(_clubs);
            
            _uiManager.DestroyPage<CanvasLoadingPage>();
            
            DeselectTracers();
            // The flag is set before the direct call so that the call actually schedules the first
            // refresh.
            _isCalculationFinished = true;
            UpdateTotalDistance(null);
        }
        
        /// <summary>
        /// Clears the active shot and marks every shot in the session aggregator inactive. It runs
        /// at the end of a run and after each refresh.
        /// </summary>
        private void DeselectTracers()
        {
            _dataSystemFacade.SetActiveShot(null, true);
            ((SignatureFitState) ServiceLocator.Instance.AppWorkflowManager.GetState()).GetSessionDataAggregator().SetAllShotsToNotActive();
        }
    }
}
