/*
 * Runs the shot-collection step of the gamer test workflow: it counts incoming shots toward a
 * target, shows progress on the club panel, and moves to the next sub-state once enough shots have
 * landed. The target starts at 10. If the player turns down the shown tendency, it becomes 15 and
 * five more shots are needed. `_shots` and `_isTenShots` are the shared state that `HandleShot`,
 * the landing handler and the confirm handler all read. `SetUiData` must run before a ball lands,
 * because the landing handler reads the settings it loads. `Subscribe`/`Unsubscribe` attach and
 * detach the shot, confirmation and flight-end handlers.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using ClubRecommendationAlgorithm.Services.Interfaces;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.Saving;
using Zenlanix.ShotProcessing;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenlanix.Tools;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class HitShotsState : QuestionnaireWorkflow.QuestionnaireWorkflowStates.BaseSubWorkflowState
    {
        #region MyRegion
        /// <summary>
        /// Filled in by `MoveToTheNextState` with the averaged shot and questionnaire data, then
        /// published to other listeners.
        /// </summary>
        private ShortShotAverageData _averageData;
        /// <summary>
        /// Only the four-argument constructor sets this; the landing, improvement and next-state
        /// paths call it, so those paths depend on that constructor having been used.
        /// </summary>
        private GamerTestWorkflowController _gamerTestWorkflowController;
        private IsoConfigDataModel _isoConfigDataModel;
        private IsoConfig _isoConfig;
        private SettingsDataModel _settingsDataModel;
        private SaveDataModel _saveDataModel;
        private LayoutConfigDataModel _layoutConfigDataModel;
        #endregion
        /// <summary>
        /// Every accepted shot of the session, in arrival order; it is averaged and published when
        /// the step ends.
        /// </summary>
        private List<PerformanceShot> _shots;
        /// <summary>
        /// True while the first round (10-shot target) is active; set to false when the player
        /// rejects the tendency, which raises the target to 15.
        /// </summary>
        private bool _isTenShots;
        private bool _isShotsHandeled;

        /// <summary>
        /// Target for the first round; the second round raises it to 15, so five extra shots are
        /// required.
        /// </summary>
        private const int FirstTryShotsCount = 10;
        private const int SecondTryShotsCount = 15;
        /// <summary>
        /// Passed through `LanguageProcessor.GetString` before display, so the text also acts as
        /// the lookup key.
        /// </summary>
        private const string HitMoreShotsDescription = "PLEASE HIT 5 MORE SHOTS\nTO ENSURE AN ACCURATE\nRECOMMENDATION";
        /// <summary>
        /// Written into the first stored splitter position of the layout config in `SetUiData`.
        /// </summary>
        private const float SplitterPosition = 100f;
        /// <summary>
        /// Passed to the signature fit state as the tile size when the step ends.
        /// </summary>
        private const float TilesPosition = 76f;

        // List of ShotParameters that are meant to be shown in the performance fitting workflow
        private readonly List<ShotParameter> shotParameters = new List<ShotParameter>() {
            ShotParameter.ClubSpeed,
            ShotParameter.BallSpeed,
            ShotParameter.LaunchAngle,
            ShotParameter.TotalSpin,
            ShotParameter.Carry,
            ShotParameter.TotalDistance
        };

        /// <summary>
        /// Holds the flight-ended subscription made in `Subscribe`; `Unsubscribe` disposes it.
        /// </summary>
        protected CompositeDisposable _disposables = new CompositeDisposable();

        public HitShotsState(IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade)
            : base(uiManager, camerasController, dataSystemFacade)
        {
            Init();
        }

        public HitShotsState(BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade)
            : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            // An explicit cast, so a controller of any other type throws `InvalidCastException`
            // here.
            _gamerTestWorkflowController = (GamerTestWorkflowController)baseSubStateController;
            Init();
        }

        public override void SetUiData(IUiData data)
        {
            EventManager eventManager = EventManager.Instance;

            // Loaded here rather than in `Init`, because `HandleOnBallLanding` reads
            // `chaseCameraForMainScreen` from it.
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).CreateNewSessionAsync();

            eventManager.InvokeBool<OnShowHideDefaultLayoutUI>(false);
            eventManager.InvokeBool<OnActivateChaseForMainScreen>(false);
            eventManager.Invoke<MinimizeSideBarEvent>();

            // The panel starts at zero shots with the 10-shot bound, matching the state set by
            // `Init`.
            GamerTastingUiData uiData = new GamerTastingUiData()
            {
                IsShowMessage = false,
                IsTenShotsBound = true,
                ShotsCount = 0
            };

            eventManager.GetEvent<OnShowPageEvent>().ShowPage<PerformanceFittingClubPanel>(uiData);

            SetDrivingRangeView();

            _layoutConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.LayoutConfigDataModelGuid) as LayoutConfigDataModel;
            // Only the first splitter position is changed, and the tree collapsed; both are
            // persisted so the stored layout matches what is shown.
            _layoutConfigDataModel.SplitterPositions.FirstOrDefault().y = SplitterPosition;
            _layoutConfigDataModel.shotTreeExpanded = false;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_layoutConfigDataModel);
            
            // Raised after the layout change has been saved, so listeners resize against the new
            // splitter position.
            eventManager.Invoke<OnClubViewResized>();

            DefaultLayoutPageComponent defaultComponent = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>();
            // Restricts the view options to the six parameters listed in `shotParameters`.
            defaultComponent.GetViewsOptionPageComponent().SetParametersForPFS(shotParameters);

            eventManager.Invoke<OnShowHideDefaultLayoutUI>();
        }

        protected override void InitData()
        {

        }

        /// <summary>
        /// Three inputs drive the state: new shots go to `HandleShot`, the player's answer on the
        /// tendency goes to `HandleConfirmTendention`, and each finished flight goes to
        /// `HandleOnBallLanding`.
        /// </summary>
        protected override void Subscribe()
        {
            base.Subscribe();
            DataManager.OnShotTaken += HandleShot;
            EventManager.Instance.GetEvent<OnConfirmShotTendention>().boolEvent += HandleConfirmTendention;

            // The landed shot itself is ignored; only the current count in `_shots` decides what
            // happens next.
            FlightSimulation.OnFlightEndedObservable.Subscribe(shot =>
            {
                HandleOnBallLanding(true);

            }).AddTo(_disposables);
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
            DataManager.OnShotTaken -= HandleShot;
            EventManager.Instance.GetEvent<OnConfirmShotTendention>().boolEvent -= HandleConfirmTendention;
            // Disposing the composite ends the flight-ended subscription added in `Subscribe`.
            _disposables.Dispose();
        }

        private void Init()
        {
            // Resets the shot list and the first-round target, so each constructed state starts at
            // 0 of 10.
            _shots = new List<PerformanceShot>();
            _isTenShots = true;
            EventManager.Instance.InvokeBool<AllowViewSwappingEvent>(true);
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.IsometricViewGuid);
        }

        private void HandleShot(PerformanceShot shot)
        {
            // Both halves of the condition test the same count against the current target, so
            // shots are dropped only once the list has grown past the target.
            if ((_shots.Count > GetTargetShotsCount() && _isTenShots) || (_shots.Count > GetTargetShotsCount() && !_isTenShots))
            {
                return;
            }

            _shots.Add(shot);

            // Redraws the panel after every accepted shot, so the counter shows the new total
            // against the current bound.
            GamerTastingUiData uiData = new GamerTastingUiData()
            {
                IsShowMessage = false,
                IsTenShotsBound = _isTenShots,
                ShotsCount = _shots.Count
            };

            EventManager.Instance.GetEvent<OnShowPageEvent>().ShowPage<PerformanceFittingClubPanel>(uiData);
        }

        private int GetTargetShotsCount()
        {
            // Returns 10 in the first round and 15 after the player has asked for more shots.
            return !_isTenShots
                ? SecondTryShotsCount
                : FirstTryShotsCount;
        }

        private void SetShotsCount(bool isTenShots)
        {
            _isTenShots = isTenShots;
        }

        /// <summary>
        /// True accepts the shown tendency and ends the step at once. False switches to compare
        /// mode, raises the target to 15, and shows an information page that destroys itself when
        /// its callback fires. The panel is then redrawn; for example, after 10 shots it shows a
        /// count of 10 under the 15-shot bound.
        /// </summary>
        private void HandleConfirmTendention(bool confirmTendention)
        {
            if (confirmTendention)
            {
                MoveToTheNextState();
            }
            else
            {
                EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(true);
                SetShotsCount(false);
                _uiManager.CreatePage<PerformanceFittingInformationPage>().SetActive(true, new InformationPanelUiData()
                {
                    BackgroundType = InformationPanelUiData.BGType.Empty,
                    Description = LanguageProcessor.GetString(HitMoreShotsDescription),
                    Callback = () =>
                    {
                        EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingInformationPage>();
                    }
                });
                
                GamerTastingUiData uiData = new GamerTastingUiData()
                {
                    IsShowMessage = false,
                    IsTenShotsBound = _isTenShots,
                    ShotsCount = _shots.Count
                };

                EventManager.Instance.GetEvent<OnShowPageEvent>().ShowPage<PerformanceFittingClubPanel>(uiData);
            }
        }

        private void MoveToTheNextState()
        {
            // The average is computed and given the questionnaire data before it is published, so
            // listeners receive a complete object.
            _averageData = CalculateAverageShotData(_shots);
            _averageData.questionnaireDataFacade = ((GamerTestWorkflowController)_baseSubStateController).GetQuestionnaireData();

            EventManager.Instance.GetEvent<OnSetGamerTestingDataEvent>().InvokeGamerTestingEvent(_shots, _averageData);
            EventManager.Instance.GetEvent<OnHidePageEvent>().InvokeType<PerformanceFittingClubPanel>();
            // The panel is hidden and the sub-state advanced first; then tracers, tile size, the
            // active average shot and the bottom tiles are set on the next view.
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();

            _gamerTestWorkflowController.ShowTracers();
            _gamerTestWorkflowController.GetSignatureFitState().SetTileSize(TilesPosition);
            _dataSystemFacade.SetActiveShot(_averageData.averageShot, false);
            _gamerTestWorkflowController.GetSignatureFitState().ShowBottomDataTiles();
        }

        private ShortShotAverageData CalculateAverageShotData(List<PerformanceShot> shots)
        {
            ShortShotAverageData data = new ShortShotAverageData();

            ViewDataFactory viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
            // The average comes from the view data factory. The result of the ball-speed lookup on
            // the next line is not stored, and the average is then marked as spin-processed.
            data.averageShot = viewDataFactory.GetAverageShot(shots);
            viewDataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.BallSpeed);
            data.averageShot.SpinProcessed = true;

            return data;
        }

        /// <summary>
        /// Sets the isometric view to the back angle with the apex grid, curve, dispersion,
        /// distance and offline overlays all off, saves that config, then sets up and renders the
        /// cameras for it.
        /// </summary>
        private void SetDrivingRangeView()
        {
            _saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);
            _isoConfigDataModel = _saveDataModel as IsoConfigDataModel;
            _isoConfig = _isoConfigDataModel.GetIsoConfig(ConfigurationIdentifiers.Instance.IsoConfigDataName);

            _isoConfig.angle = IsometricViewType.Back;
            _isoConfig.apexGrid = false;
            _isoConfig.curve = false;
            _isoConfig.dispersion = false;
            _isoConfig.distance = false;
            _isoConfig.offline = false;

            ServiceLocator.Instance.SaveLibrary.WriteJson(_saveDataModel);
            _camerasController.SetupCameraType(IsometricViewType.Back);
            _camerasController.RenderCameras();
        }

        private void HandleOnBallLanding(bool isLanded)
        {
            // In the first round, a landing that reaches the target with the chase camera off
            // shows the improvement message; for example, the 10th landed shot does this, and the
            // player's answer then arrives through `HandleConfirmTendention`. With the chase
            // camera on, only the handled flag is set. In the second round, reaching 15 with the
            // chase camera off ends the step directly.
            if (_shots.Count >= GetTargetShotsCount() && _isTenShots)
            {
                if (!_settingsDataModel.chaseCameraForMainScreen)
                {
                    ShowImprovementOpportunity();
                    return;
                }

                _isShotsHandeled = true;
            }
            else if (_shots.Count >= GetTargetShotsCount() && !_isTenShots && !_settingsDataModel.chaseCameraForMainScreen)
            {
                MoveToTheNextState();
            }
        }

        private void HandleOnCameraReturned()
        {
            if (_shots.Count >= GetTargetShotsCount())
            {
                if (_isTenShots)
                {
                    ShowImprovementOpportunity();
                }
                else
                {
                    MoveToTheNextState();
                }
            }
        }

        private void ShowImprovementOpportunity()
        {
            // `IsShowMessage` true is what sets this panel update apart from the plain progress
            // updates.
            GamerTastingUiData uiData = new GamerTastingUiData()
            {
                IsShowMessage = true,
                IsTenShotsBound = _isTenShots,
                ShotsCount = _shots.Count
            };

            EventManager.Instance.GetEvent<OnShowPageEvent>().ShowPage<PerformanceFittingClubPanel>(uiData);

            _gamerTestWorkflowController.ShowTracers();
        }
    }
}
