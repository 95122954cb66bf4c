/*
 * Runs the club-testing step of the recommendation workflow. Each club marked for testing gets its
 * own shot group, the player hits five shots with it, and the state then pauses on an information
 * page before the next club. Shots arrive through DataManager.OnShotTaken and are stored on the
 * current ClubTestingModel. Ball-landing and camera-return notifications advance to the next club
 * once five shots are recorded. After the last club, the state leaves through a short coroutine
 * delay.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.Saving;
using Zenlanix.ShotProcessing;
using Zenlanix.Tags;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Utils;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class RecommendedClubTestingState : BaseSubWorkflowState
    {
        /// <summary>
        /// Only clubs flagged useForTesting, kept in the controller's order; _currentClubIndex
        /// walks through them, and reaching Count means testing is finished.
        /// </summary>
        private List<ClubTestingModel> _clubs;
        private RecommendationPFEWorkflowController _recommendationPFEWorkflowController;
        private PerformanceFittingClubTestingPanel _testingClubPage;
        private IsoConfigDataModel _isoConfigDataModel;
        private IsoConfig _isoConfig;
        private SaveDataModel _saveDataModel;
        private SettingsDataModel _settingsDataModel;

        private int _currentClubIndex;
        /// <summary>
        /// Set while the between-clubs information page is open, so HandleShot ignores shots until
        /// the player confirms the next club.
        /// </summary>
        private bool _awaitingNextClubConfirmation;
        /// <summary>
        /// Holds the Rx subscriptions made in Subscribe and is disposed in Unsubscribe.
        /// </summary>
        protected CompositeDisposable _disposables = new CompositeDisposable();

        private const string NextClubTestingMessage = "Begin testing on ";
        private const string BaseClubName = "DR";
        /// <summary>
        /// Shots recorded per club; once a club has this many, further shots are dropped and the
        /// state advances.
        /// </summary>
        private const int ShotsCount = 5;
        private const float ClubTestDelay = 0.25f;
        private const float ChaseCameraDelaySec = 5f;

        public RecommendedClubTestingState(IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, dataSystemFacade)
        {
            Init();
        }

        public RecommendedClubTestingState(BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade) : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            // The explicit cast throws InvalidCastException unless the controller is a
            // RecommendationPFEWorkflowController; Init then reads the clubs from it.
            _recommendationPFEWorkflowController = (RecommendationPFEWorkflowController)baseSubStateController;
            Init();
        }

        public override void SetUiData(IUiData data)
        {

            EventManager eventManager = EventManager.Instance;

            // Removes the view-change, top-button and recommendation pages before the testing
            // panel is created.
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
            _uiManager.DestroyPage<PerformanceTopButtonsComponent>();
            _uiManager.DestroyPage<PerformanceFittingClubRecommendationPage>();

            eventManager.InvokeBool<OnShowHideDefaultLayoutUI>(false);

            eventManager.Invoke<MinimizeSideBarEvent>();

            // The panel must exist before UpdateClubUI, which writes to it; _clubs needs at least
            // one entry or the indexing below throws.
            _testingClubPage = _uiManager.CreatePage<PerformanceFittingClubTestingPanel>();
            UpdateClubUI(_clubs[_currentClubIndex]);
            // Started without awaiting, so the shot group is added to the session while the
            // driving range view is being set up.
            CreateShotGroupAsync(_clubs[_currentClubIndex]);
            SetDrivingRangeView();


            eventManager.InvokeBool<OnSetCompareModeSfe>(false);

            eventManager.Invoke<OnShowHideDefaultLayoutUI>();
        }

        protected override void InitData()
        {

        }

        protected override void Subscribe()
        {
            base.Subscribe();
            DataManager.OnShotTaken += HandleShot;
            // Each finished flight runs the five-shot check; the bool passed is constant and is
            // not read.
            FlightSimulation.OnFlightEndedObservable.Subscribe(_ => HandleOnBallLanding(true)).AddTo(_disposables);

            IsometricViewCameraItem.OnCameraReturnedObservable.Subscribe(HandleOnCameraReturned).AddTo(_disposables);

            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(false);
        }

        private void HandleOnCameraReturned()
        {
            // Advances only when the current club already holds ShotsCount shots; the index bound
            // stops any further advance after the last club.
            if (_currentClubIndex < _clubs.Count && _clubs[_currentClubIndex].shots.Count >= ShotsCount)
            {
                HandleLastShot();
            }
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
            DataManager.OnShotTaken -= HandleShot;
            _disposables.Dispose();
        }

        private void Init()
        {
            _dataSystemFacade.SetActiveShot(null, false);

            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

            // Keeps only the clubs flagged for testing and resets the index to the first of them.
            _clubs = _recommendationPFEWorkflowController.GetClubTestingModelsShots().Where(x => x.useForTesting).ToList();
            _currentClubIndex = 0;

            ServiceLocator.Instance.RecommendedClubStateActionHandler.SetCompareModeForRecommendedClubs(false);
            EventManager.Instance.InvokeBool<AllowViewSwappingEvent>(true);
            EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.IsometricViewGuid);
            EventManager.Instance.InvokeBool<LockCameraForSecondDisplayEvent>(false);

        }

        private void HandleShot(PerformanceShot shot)
        {
            // Three conditions apply: a club is still current, no confirmation is pending, and the
            // club has fewer than five shots, so a sixth shot for a club is ignored.
            if (_currentClubIndex < _clubs.Count && !_awaitingNextClubConfirmation && _clubs[_currentClubIndex].shots.Count < ShotsCount)
            {
                _clubs[_currentClubIndex].shots.Add(shot);

                UpdateShotsCount(_clubs[_currentClubIndex].shots.Count);
            }
        }

        /// <summary>
        /// Runs when the player confirms the information page. It reopens shot recording, turns
        /// compare mode off, creates the next club's shot group, closes the information page and
        /// refreshes the panel.
        /// </summary>
        private void SetNextClubCallback()
        {
            _awaitingNextClubConfirmation = false;
            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(false);
            CreateShotGroupAsync(_clubs[_currentClubIndex]);
            EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingInformationPage>();
            UpdateClubUI(_clubs[_currentClubIndex]);
            EventManager.Instance.Invoke<OnRecommendedClubSelected>();
        }

        private void MoveToTheNextState()
        {
            // The coroutine runs on the testing panel's component, which the coroutine itself
            // destroys once the delay ends.
            _testingClubPage.GetPageComponent<PerformanceFittingClubTestingPanelComponent>().StartCoroutine(MoveToNextStateAfterDelay());
        }

        private IEnumerator MoveToNextStateAfterDelay()
        {
            yield return new WaitForSeconds(ClubTestDelay);
            _testingClubPage.Dispose();
            _uiManager.DestroyPage<PerformanceFittingClubTestingPanel>();
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void UpdateClubUI(ClubTestingModel currentClub)
        {
            _testingClubPage.SetClubData(currentClub);
            // Refreshes the counter from the club's stored shots, so a club that already has shots
            // shows its real count.
            UpdateShotsCount(currentClub.shots.Count);
        }

        private void UpdateShotsCount(int count)
        {
            _testingClubPage.UpdateShotValue(count);
        }

        private void SetDrivingRangeView()
        {
            // Loads the saved isometric configuration and sets the driving range entry to the back
            // angle with every overlay off. It writes the configuration back before the cameras
            // are set up.
            _saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);
            _isoConfigDataModel = _saveDataModel as IsoConfigDataModel;

            _isoConfig = _isoConfigDataModel.GetIsoConfig(GameModeName.DRIVING_RANGE);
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


        private async void CreateShotGroupAsync(ClubTestingModel club)
        {
            var session = _dataSystemFacade.GetActiveSession();
            var shotGroupConfiguration = new ShotGroupConfiguration(_dataSystemFacade).Current;

            // Name example: club type T, brand B and name N give "T:B - N". ClubName is fixed to
            // DR, tags, ball and club come from the current shot group configuration, and the
            // color comes from the tested club.
            var shotGroup = new ShotGroup
            {
                Name = $"{_recommendationPFEWorkflowController.GetQuestionnaire().GetClubType()}:{club.clubBrand} - {club.clubName}",
                ClubName = BaseClubName,
                Tags = shotGroupConfiguration.Tags,
                BallType = shotGroupConfiguration.BallType,
                Club = shotGroupConfiguration.Club,
                Ball = shotGroupConfiguration.Ball,
                Color = club.clubColor
            };

            // Because the method is async void, SetUiData and SetNextClubCallback carry on before
            // this group exists.
            await _dataSystemFacade.AddShotGroupToSession(shotGroup, session);
        }

        private SerializableTagGroup GetPFETagGroup()
        {
            return TagManager.CurrentLibrary.GetSFETagGroupData();
        }

        private void HandleOnBallLanding(bool isLanded)
        {
            if (_currentClubIndex < _clubs.Count && _clubs[_currentClubIndex].shots.Count >= ShotsCount)
            {
                HandleLastShot();
            }
        }

        /// <summary>
        /// Waits ChaseCameraDelaySec (5 s), then advances as HandleLastShot does, without the
        /// five-shot check.
        /// </summary>
        private IEnumerator ChaseCameraDelay()
        {
            yield return new WaitForSeconds(ChaseCameraDelaySec);
            HandleLastShot();
        }

        private void HandleLastShot()
        {
            // The index advances first, so every step below refers to the next club. Example with
            // three clubs: index 2 becomes 3, which equals Count and ends testing.
            _currentClubIndex++;

            if (_currentClubIndex >= _clubs.Count)
            {
                MoveToTheNextState();
                return;
            }

            // Only the session group whose Id matches the active shot group stays enabled for
            // comparison. With groups A, B and C and B active, A and C are disabled.
            var listOfShotGroup = _dataSystemFacade.GetActiveSession().ShotGroups.ToList();
            var currentShotGroup = _dataSystemFacade.GetActiveShotGroup();
            for (int i = 0; i < listOfShotGroup.Count; i++)
            {
                ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(listOfShotGroup[i], listOfShotGroup[i].Id == currentShotGroup.Id);
            }

            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(true);
            // Blocks HandleShot until SetNextClubCallback clears the flag.
            _awaitingNextClubConfirmation = true;
            // The description names the next club because the index has already advanced;
            // confirming the page runs SetNextClubCallback.
            _uiManager.CreatePage<PerformanceFittingInformationPage>().SetActive(true, new InformationPanelUiData()
            {
                BackgroundType = InformationPanelUiData.BGType.Grid,
                Description = LanguageProcessor.GetString(NextClubTestingMessage + _clubs[_currentClubIndex].clubName),
                Callback = SetNextClubCallback
            });
        }
    }

}
