/*
 * Drives a club-data panel made of four sub-views (top, side, face and ball spin) plus a heatmap,
 * either live from the active session or frozen for a report screenshot. Injected services and
 * subscriptions set up in Constructor and Awake route shot, unit, language, polarity and
 * normalization changes into HandleShotAnalysis. Club-config changes go through HandleToggleEvent,
 * which shows, orders and configures the sub-views. Report callers use SetSummaryView or
 * SetDetailsView; these set _usedForReports and _isInitialized, and _isInitialized makes Start's
 * Initialize and any later report setup return early. The container's bottom offset follows a
 * drag-bar value read from PlayerPrefs and pushed by the resize data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using SelmeDex.Models;
using Zenlanix.PLM.Features;
using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Screenshots;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.Base;
using Zenlanix.Tools.DateTiles;
using Zenlanix.Tools.ShotTree;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UnitDisplay;
using Zenlanix.Utilities;
using MiveZa.UI;
using SegmentAnalytics;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Assets.Scripts.Data.PerformanceFittingData;
using Sirenix.OdinInspector;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using static Zenlanix.DataStructures.Club.Club;


namespace MiveZa.UI.Reports.ClubScreen
{
    public class ClubReportScreen : ComponentViewBase
    {
        [SerializeField] private BallSpinView _ballSpinView = default;
        /// <summary>
        /// Taken from the default layout page in Awake; its OnClubViewChanged event drives
        /// HandleToggleEvent, and its data model feeds Initialize.
        /// </summary>
        private ClubConfigDataModelComponent clubConfigComponent;
        [SerializeField] private ClubFaceView _clubFaceView = default;
        public ClubFaceView ClubFaceView { get => _clubFaceView; private set => _clubFaceView = value; }
        [SerializeField] private ClubHeadSideView _clubHeadSideView = default;
        [SerializeField] private ClubHeadTopView _clubHeadTopView = default;
        /// <summary>
        /// HideObjectsForReport deactivates these before it activates _gameObjectsToShow, so an
        /// object listed in both arrays ends up active.
        /// </summary>
        [SerializeField] private GameObject[] _gameObjectsToHide = default;
        [SerializeField] private GameObject[] _gameObjectsToShow = default;
        private HeatmapController _heatmapController;
        [SerializeField] private Image _mainBackground = default;
        /// <summary>
        /// Every entry gets the same grid background colour in SetColor; the arrays must not hold
        /// null entries or the loops fail.
        /// </summary>
        [SerializeField] private Image[] _backgroundImages = default;
        private IServiceLocator _serviceLocatorInstance;
        [SerializeField] private TMP_Text[] _lightTexts = default;
        [SerializeField] private TMP_Text[] _darkTexts = default;
        /// <summary>
        /// OnDragBarPositionChanged moves only the y of this rect's offsetMin, its bottom edge
        /// offset, between RectBottomMin and zero.
        /// </summary>
        [SerializeField] private RectTransform _containerRect = default;

        private IUiManager _uiManager;

        /// <summary>
        /// Set by Initialize, SetSummaryView and SetDetailsView; once true all three return at
        /// once, so only the first of them to run takes effect.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// When true, the top, side and spin toggle handlers ignore club-config changes so a report
        /// layout is kept; the impact handler does not check it.
        /// </summary>
        private bool _usedForReports;

        /// <summary>
        /// SetSummaryView and SetDetailsView treat a club name whose first character is
        /// HybridClubType and whose second is WedgeClubName like DriverClubName, giving the views
        /// the driver type.
        /// </summary>
        private const char HybridClubType = '2';
        private const char WedgeClubName = 'w';
        /// <summary>
        /// Stored in each ClubData field of an average shot whose DataInfo has no value set.
        /// </summary>
        private const int DefaultAngleValue = 10000000;
        /// <summary>
        /// Key handed to ViewDataFactory when GetAverageShotForClubView builds DataInfo for a list
        /// of shots.
        /// </summary>
        private const string ClubDataKey = "Club Data";
        private const string DriverClubName = "Driver";
        /// <summary>
        /// Bottom offset used when the drag value is at or below MinDragBar; it falls linearly to
        /// zero as the value reaches MaxDragBar.
        /// </summary>
        private const float RectBottomMin = 470f;
        private const float RectBottomMinIOS = 560f;
        private const float RectBottomMax = 0f;
        /// <summary>
        /// Drag-bar range over which the container's bottom offset is interpolated.
        /// </summary>
        private const float MinDragBar = 55f;
        private const float MaxDragBar = 100f;
        /// <summary>
        /// Drag value substituted whenever the resize source reports tiles as active, whatever the
        /// real bar position is.
        /// </summary>
        private const float AddButtonPosition = 95f;
        private IGenericViewDataTileResizeDataSource _bdtResizeDataSource;
        private DataSystem.DataSystemFacade _dataSystemFacade;
        private IGenericSessionDataSource _sessionDataSource;
        private INormalizationSessionDataSource _normalizationSessionDataSource;
        private AnalyticsCoordinator _analyticsCoordinator;

        #region Injection

        /// <summary>
        /// Zenject calls this with the bound services; Awake, OnEnable and the handlers all read
        /// these fields, so injection has to have run before them.
        /// </summary>
        [Inject]
        private void Constructor(
            IUiManager uiManager,
            HeatmapController heatmapController,
            IGenericViewDataTileResizeDataSource dataSource,
            DataSystem.DataSystemFacade dataSystemFacade,
            IGenericSessionDataSource sessionDataSource,
            INormalizationSessionDataSource normalizationSessionDataSource,
            AnalyticsCoordinator analyticsCoordinator)
        {
            _uiManager = uiManager;
            _heatmapController = heatmapController;
            _bdtResizeDataSource = dataSource;
            // The drag-bar stream is disposed with this component through AddTo, so it needs no
            // matching removal in OnDestroy.
            _bdtResizeDataSource.OnDragBarPositionChangedObservable
                .Subscribe(OnDragBarPositionChanged)
                .AddTo(this);
            _dataSystemFacade = dataSystemFacade;
            _sessionDataSource = sessionDataSource;
            _normalizationSessionDataSource = normalizationSessionDataSource;
            _analyticsCoordinator = analyticsCoordinator;
        }

        #endregion

        #region Unity Messages
        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            // Key this view is registered under in its base class.
            _viewKey = "ClubView";
            _serviceLocatorInstance = ServiceLocator.Instance;

            // Reaches through the UI manager to the default layout page's component; that page
            // must already be registered when this Awake runs, and its club config component is
            // cached for the event hookup below and for Initialize.
            clubConfigComponent = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().clubConfigDataModelComponent;
            
            // UniRx subscriptions here are released by AddTo when this component is destroyed,
            // whereas the plain C# events further down are removed by hand in OnDestroy.
            _normalizationSessionDataSource.OnNormalizationModeToggleObservable
                .Subscribe(HandleNormalizationUpdate)
                .AddTo(this);

            IColorThemeController colorController = this._serviceLocatorInstance.ColorChangeController;
            // SetColor itself returns early while the reports page is active, so theme changes
            // then leave the colours as they were.
            colorController.OnChangeColorTheme += SetColor;

            // A newly active shot triggers the same refresh as unit, language and polarity
            // changes.
            _sessionDataSource.OnShotSetAsActiveObservable
                .Subscribe(_ => {HandleShotAnalysis();})
                .AddTo(this);

            // ObserveOnMainThread hands polarity changes to the handler on Unity's main thread
            // before it touches any UI object.
            ServiceLocator.Instance
                .UnitDisplaySettings
                .OnPolarityChangeObservable
                .ObserveOnMainThread()
                .Subscribe(HandlePolarityChange)
                .AddTo(this);

            _serviceLocatorInstance.UnitDisplaySettings.NotifySpinDisplayChange += HandleSpinDisplayChange;
            _serviceLocatorInstance.UnitDisplaySettings.NotifyUnitSystemChange += HandleUnitSystemChange;
            _serviceLocatorInstance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            // Every club-view change re-applies visibility, order and toggles through
            // HandleToggleEvent.
            clubConfigComponent.OnClubViewChanged += HandleToggleEvent;
        }

        private void Start()
        {
            // Initialize does nothing if SetSummaryView or SetDetailsView already ran before
            // Start.
            Initialize();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // With no saved value the position is 0, which is at or below MinDragBar and gives the
            // full RectBottomMin offset unless tiles are active.
            float dragYPosition = 0.0f;
            if (PlayerPrefs.HasKey("DataTilesDragBarPosition"))
            {
                dragYPosition = PlayerPrefs.GetFloat("DataTilesDragBarPosition");
            }

            OnDragBarPositionChanged(dragYPosition);
            SetColor();
            // The null-conditional skips tracking when no coordinator was injected.
            _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen,
            "Club - Pro", new AnalyticsScreenData());
        }

        /// <summary>
        /// Removes each handler that Awake added with +=; leaving any of them would keep the
        /// destroyed component reachable from the service locator's objects.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            IColorThemeController colorController = this._serviceLocatorInstance.ColorChangeController;
            colorController.OnChangeColorTheme -= SetColor;

            _serviceLocatorInstance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleSpinDisplayChange;
            _serviceLocatorInstance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleUnitSystemChange;
            _serviceLocatorInstance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            clubConfigComponent.OnClubViewChanged -= HandleToggleEvent;
        }

        #endregion

        #region Public

        /// <summary>
        /// Builds a synthetic shot for one list: Club and ShotGroup are copied from the first shot,
        /// and six club-data fields are read from the DataInfo the factory returns for the whole
        /// list. For an empty list Club and ShotGroup stay as a new PerformanceShot has them.
        /// </summary>
        public static PerformanceShot GetAverageShotForClubView(IList<PerformanceShot> allShots)
        {
            PerformanceShot averageShot = new PerformanceShot();
            if (allShots.Count > 0)
            {
                averageShot.Club = allShots[0].Club;
                averageShot.ShotGroup = allShots[0].ShotGroup;
            }

            // The dictionary indexer throws KeyNotFoundException if any of the six parameters read
            // below is missing, so the factory must return entries for all of them.
            Dictionary<ShotParameter, DataInfo> dataInfoFromListShots = ServiceLocator.Instance.ViewDataFactory.GetAllDataInfoFromListShots(allShots.ToList(), ClubDataKey);
            ClubData clubData = new ClubData();
            // Each field takes the factory value when IsValueSet and DefaultAngleValue otherwise;
            // e.g. an unset AttackAngle entry makes AngleOfAttack_DEG 10000000.
            clubData.FaceImpactHorizontal_MM = dataInfoFromListShots[ShotParameter.ImpactLat].IsValueSet ? dataInfoFromListShots[ShotParameter.ImpactLat].GetValue() : DefaultAngleValue;
            clubData.FaceImpactVertical_MM = dataInfoFromListShots[ShotParameter.ImpactVert].IsValueSet ? dataInfoFromListShots[ShotParameter.ImpactVert].GetValue() : DefaultAngleValue;

            clubData.AngleOfAttack_DEG = dataInfoFromListShots[ShotParameter.AttackAngle].IsValueSet ? dataInfoFromListShots[ShotParameter.AttackAngle].GetValue() : DefaultAngleValue;
            clubData.FaceToTarget_DEG = dataInfoFromListShots[ShotParameter.FaceToTarget].IsValueSet ? dataInfoFromListShots[ShotParameter.FaceToTarget].GetValue() : DefaultAngleValue;
            clubData.ClubPath_DEG = dataInfoFromListShots[ShotParameter.ClubPath].IsValueSet ? dataInfoFromListShots[ShotParameter.ClubPath].GetValue() : DefaultAngleValue;
            clubData.Loft_DEG = dataInfoFromListShots[ShotParameter.ClubLoft].IsValueSet ? dataInfoFromListShots[ShotParameter.ClubLoft].GetValue() : DefaultAngleValue;
            averageShot.ClubData = clubData;
            return averageShot;
        }

        /// <summary>
        /// Prepares the panel for a results summary over several groups; an empty list or an
        /// earlier setup leaves it untouched. The first group alone decides the club type and name
        /// for every sub-view.
        /// </summary>
        public void SetSummaryView(List<ShotGroup> shotGroups)
        {
            if (_isInitialized || shotGroups.Count == 0) return;
            _usedForReports = true;
            _clubFaceView.UsedForScreenshot = true;
            ShotGroup firstShotGroup = shotGroups[0];
            // A group without a Club falls back to the driver type and its own ClubName.
            ClubTypes clubType = firstShotGroup.Club != null ? (ClubTypes)firstShotGroup.Club.ClubType : ClubTypes.Driver;
            string clubName = firstShotGroup.Club == null ? firstShotGroup.ClubName : firstShotGroup.Club.ClubName;
            // Handedness is the inverse of the right-handed setting, passed to every sub-view
            // reset.
            bool isPlayerLeftHanded = !_serviceLocatorInstance.UnitDisplaySettings.IsPlayerRightHanded();

            ResetValuesForShot(isPlayerLeftHanded, clubType, clubName);

            // Needs a non-null ClubName of at least two characters unless it equals
            // DriverClubName. SetClubType is always given the group's own ClubName, even when the
            // reset above used the Club's name.
            if (firstShotGroup.ClubName == DriverClubName || (firstShotGroup.ClubName[0] == HybridClubType && firstShotGroup.ClubName[1] == WedgeClubName))
            {
                _clubFaceView.SetClubType(ClubTypes.Driver, firstShotGroup.ClubName);
                _clubHeadSideView.SetClubType(ClubTypes.Driver, firstShotGroup.ClubName);
                _clubHeadTopView.SetClubType(ClubTypes.Driver, firstShotGroup.ClubName);
            }
            else
            {
                _clubFaceView.SetClubType(clubType, firstShotGroup.ClubName);
                _clubHeadSideView.SetClubType(clubType, firstShotGroup.ClubName);
                _clubHeadTopView.SetClubType(clubType, firstShotGroup.ClubName);
            }

            // Groups without shots give no entry, so the list can be shorter than shotGroups and
            // the side and top views only see non-empty groups.
            List<PerformanceShot> averageShots = GetAverageShotsForGroups(shotGroups);
            _clubHeadTopView.SetSummaryView(averageShots);
            _clubHeadSideView.SetSummaryView(averageShots);

            // On a device restricted from full club tracking the face view is hidden after all
            // setup, overriding any earlier visibility.
            if (_serviceLocatorInstance.SubscriptionManager.IsDeviceRestricted(FeatureType.FullClubTracking))
            {
                _clubFaceView.gameObject.SetActive(false);
            }
            // Report-specific objects are toggled last, after every sub-view has been configured.
            HideObjectsForReport();
            _isInitialized = true;
        }

        /// <summary>
        /// Switches sub-view visibility for a screenshot; the default case matches Standard, so any
        /// other value hides only the ball spin view. Unlike the setup methods it has no guard and
        /// can be called any number of times.
        /// </summary>
        public void SetupForReport(ScreenshotViewController.ClubViewDetails clubViewDetails)
        {
            switch (clubViewDetails)
            {
                case ScreenshotViewController.ClubViewDetails.Standard:
                    _ballSpinView.gameObject.SetActive(false);
                    _clubHeadTopView.gameObject.SetActive(true);
                    _clubHeadSideView.gameObject.SetActive(true);
                    _clubFaceView.gameObject.SetActive(true);
                    break;

                case ScreenshotViewController.ClubViewDetails.All:
                    _ballSpinView.gameObject.SetActive(true);
                    _clubHeadTopView.gameObject.SetActive(true);
                    _clubHeadSideView.gameObject.SetActive(true);
                    _clubFaceView.gameObject.SetActive(true);
                    break;

                case ScreenshotViewController.ClubViewDetails.BallOnly:
                    _ballSpinView.gameObject.SetActive(true);
                    _clubHeadTopView.gameObject.SetActive(false);
                    _clubHeadSideView.gameObject.SetActive(false);
                    _clubFaceView.gameObject.SetActive(false);
                    break;

                default:
                    _ballSpinView.gameObject.SetActive(false);
                    _clubHeadTopView.gameObject.SetActive(true);
                    _clubHeadSideView.gameObject.SetActive(true);
                    _clubFaceView.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Prepares the panel for one group's detail report. It overwrites the current comparison
        /// settings with this single group and clears their selected shot, a change seen by
        /// anything else that reads ComparisonSystem.Current.
        /// </summary>
        public void SetDetailsView(ShotGroup shotGroup)
        {
            if (_isInitialized) return;
            _usedForReports = true;

            ShotGroupDataModel.ShotGroupsForComparison comparisonSettings = _serviceLocatorInstance.ComparisonSystem.Current;
            comparisonSettings.ShotGroups = new List<ShotGroup>() { shotGroup };
            comparisonSettings.SelectedShot.Shot = null;
            _clubFaceView.UsedForScreenshot = true;

            // Outside the driver cases shotGroup.Club must be non-null, since its ClubType is cast
            // directly with no Driver fallback.
            if (shotGroup.ClubName == DriverClubName || (shotGroup.ClubName[0] == HybridClubType && shotGroup.ClubName[1] == WedgeClubName))
            {
                _clubFaceView.SetClubType(ClubTypes.Driver, shotGroup.ClubName);
                _clubHeadSideView.SetClubType(ClubTypes.Driver, shotGroup.ClubName);
                _clubHeadTopView.SetClubType(ClubTypes.Driver, shotGroup.ClubName);
            }
            else
            {
                _clubFaceView.SetClubType((ClubTypes)shotGroup.Club.ClubType, shotGroup.ClubName);
                _clubHeadSideView.SetClubType((ClubTypes)shotGroup.Club.ClubType, shotGroup.ClubName);
                _clubHeadTopView.SetClubType((ClubTypes)shotGroup.Club.ClubType, shotGroup.ClubName);
            }

            // Runs the analysis from the session data source first, then hands the group straight
            // to the top, side and spin views.
            PerformShotAnalysis(false, true);
            _clubHeadTopView.SetDetailsView(shotGroup);
            _clubHeadSideView.SetDetailsView(shotGroup);
            _ballSpinView.SetDetailsView(shotGroup);

            if (_serviceLocatorInstance.SubscriptionManager.IsDeviceRestricted(FeatureType.FullClubTracking))
            {
                _clubFaceView.gameObject.SetActive(false);
            }
            HideObjectsForReport();
            _isInitialized = true;
        }

        #endregion

        #region Private
        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// True while the reports page is active; SetColor and HandleShotAnalysis check this so
        /// live events do not change a report's content.
        /// </summary>
        private bool IsReporting()
        {
            return _uiManager.CheckActive<ReportsPage>();
        }

        /// <summary>
        /// All colours come from the colour theme for the default layout page: one for the main
        /// background, one for every grid background, and light and dark text colours.
        /// </summary>
        private void SetColor()
        {
            if (IsReporting()) { return; }

            //Set backgrounds
            _mainBackground.color = _serviceLocatorInstance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewBackground);
            for (int i = 0; i < _backgroundImages.Length; i++)
            {
                _backgroundImages[i].color = _serviceLocatorInstance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewGridBackground);
            }

            //Set text colors
            for (int i = 0; i < _lightTexts.Length; i++)
            {
                _lightTexts[i].color = _serviceLocatorInstance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.clubViewTextLight);
            }
            for (int i = 0; i < _darkTexts.Length; i++)
            {
                _darkTexts[i].color = _serviceLocatorInstance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.clubViewTextDark);
            }
        }

        /// <summary>
        /// Language, unit, spin, polarity and normalization changes all end in the same refresh;
        /// the event's argument is not needed because the views re-read current settings.
        /// </summary>
        private void HandleLanguageChange(string language)
        {
            HandleShotAnalysis();
                           
        }

        private void HandleUnitSystemChange(UnitSystem unitSystem)
        {
            HandleShotAnalysis();
        }

        private void HandleSpinDisplayChange(SpinDisplay spinDisplay)
        {
            HandleShotAnalysis();
        }

        private void HandlePolarityChange(Polarity pole)
        {
            HandleShotAnalysis();
        }

        /// <summary>
        /// Common path for every live change: refresh the club views from config, then rerun the
        /// analysis; nothing happens while reporting.
        /// </summary>
        private void HandleShotAnalysis()
        {
            if (IsReporting()) { return; }
            SetupShotData();
            PerformShotAnalysis();
        }

        private void SetupShotData()
        {
            // Looks the component up afresh instead of using the cached clubConfigComponent; the
            // null-conditional skips the update when the page component holds none.
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().clubConfigDataModelComponent?.UpdateClubViews();
        }

        /// <summary>
        /// Picks the active shot group, falling back to the first comparison group, and stops if
        /// there is no active shot. The sub-views are reset for the group's club only when the
        /// comparison has no groups; otherwise they keep their state.
        /// </summary>
        private void PerformShotAnalysis(bool forceAverageShot = false, bool usedForDetailView = false)
        {
            bool isPlayerLeftHanded = !_serviceLocatorInstance.UnitDisplaySettings.IsPlayerRightHanded();

            ShotGroup selectedShotGroup = _sessionDataSource.GetActiveShotGroup();
            ShotGroupDataModel.ShotGroupsForComparison comparisonSettings = _sessionDataSource.GetShotGroupsForComparison();
            // With no active group and no comparison settings there is nothing to show; a
            // comparison with no groups leaves selectedShotGroup null and execution goes on.
            if (selectedShotGroup == null)
            {
                if (comparisonSettings == null) { return; }

                if (comparisonSettings.ShotGroups.Count > 0)
                {
                    selectedShotGroup = comparisonSettings.ShotGroups[0];
                }
            }
            PerformanceShot selectedShot = _sessionDataSource.GetActiveShot()?.Value;
            if (selectedShot == null)
            {
                return;
            }

            if (_heatmapController.IsReportOpened)
            {
                // The club type falls back to Driver when the group has no Club; selectedShotGroup
                // must be non-null here.
                _heatmapController.UpdateClub(selectedShotGroup.Club?.ClubType ?? (int)ClubTypes.Driver, selectedShotGroup.ClubName);
            }

            if (comparisonSettings.ShotGroups == null || comparisonSettings.ShotGroups.Count <= 0)
            {
                // With no group the type is Driver and the name empty; with a group but no Club,
                // the group's own ClubName is used.
                ClubTypes clubType = selectedShotGroup?.Club != null ? (ClubTypes)selectedShotGroup.Club.ClubType : ClubTypes.Driver;
                string clubName = selectedShotGroup != null ? selectedShotGroup.Club == null ? selectedShotGroup.ClubName : selectedShotGroup.Club.ClubName : "";

                ResetValuesForShot(isPlayerLeftHanded, clubType, clubName); 
                // Face-view ellipses are cleared after the reset so they are rebuilt for the new
                // club.
                _clubFaceView.ResetEllipses();
            }
        }

        //Used only for summary view on results
        private List<PerformanceShot> GetAverageShotsForGroups(List<ShotGroup> shotGroups)
        {
            // Each non-empty group yields one averaged shot whose ShotGroup is set to that group
            // itself, overriding the group copied from its first shot.
            List<PerformanceShot> averageShots = new List<PerformanceShot>();
            for (int i = 0; i < shotGroups.Count; i++)
            {
                ShotGroup shotGroup = shotGroups[i];
                if (shotGroup.Shots.Count > 0)
                {
                    PerformanceShot averageShot = GetAverageShotForClubView(new List<PerformanceShot>(shotGroup.Shots));
                    averageShot.ShotGroup = shotGroup;
                    averageShots.Add(averageShot);
                }
            }
            return averageShots;
        }

        /// <summary>
        /// Applies the report layout: hide list first, then show list, so the show list wins on
        /// overlap.
        /// </summary>
        private void HideObjectsForReport()
        {
            for (int i = 0; i < _gameObjectsToHide.Length; i++)
            {
                _gameObjectsToHide[i].SetActive(false);
            }
            for (int i = 0; i < _gameObjectsToShow.Length; i++)
            {
                _gameObjectsToShow[i].SetActive(true);
            }
        }

        /// <summary>
        /// Passes the top view its four display flags from the club config; ignored once the panel
        /// is used for reports.
        /// </summary>
        private void HandleTopTogglesEvent(ClubConfigDataModel clubConfigDataModel)
        {
            if (_usedForReports) { return; }
            ClubConfig topConfig = clubConfigDataModel.GetClubConfig(string.Empty);
            bool path = topConfig.top.path;
            bool spinAxis = topConfig.top.spinAxis;
            bool faceToTarget = topConfig.top.faceToTarget;
            bool pushPull = topConfig.top.pushPull;
            _clubHeadTopView.HandleToggleSettings(path, spinAxis, faceToTarget, pushPull);
        }

        /// <summary>
        /// Same pattern as the top handler, giving the side view angle of attack, loft, launch
        /// angle and total spin.
        /// </summary>
        private void HandleSideTogglesEvent(ClubConfigDataModel clubConfigDataModel)
        {
            if (_usedForReports) { return; }
            ClubConfig sideConfig = clubConfigDataModel.GetClubConfig(string.Empty);
            bool angleOfAttack = sideConfig.side.angleOfAttack;
            bool loft = sideConfig.side.loft;
            bool launchAngle = sideConfig.side.launchAngle;
            bool totalSpin = sideConfig.side.totalSpin;
            _clubHeadSideView.HandleToggleSettings(angleOfAttack, loft, launchAngle, totalSpin);
        }

        /// <summary>
        /// Ball spin view only takes the spin axis and total spin flags.
        /// </summary>
        private void HandleSpinTogglesEvent(ClubConfigDataModel clubConfigDataModel)
        {
            if (_usedForReports) { return; }
            ClubConfig spinConfig = clubConfigDataModel.GetClubConfig(string.Empty);
            bool spinAxis = spinConfig.spin.spinAxis;
            bool totalSpin = spinConfig.spin.totalSpin;
            _ballSpinView.HandleToggleSettings(spinAxis, totalSpin);
        }

        /// <summary>
        /// Unlike the other three handlers it runs even when _usedForReports is set, and afterwards
        /// reruns PerformShotAnalysis with the new face toggles in place.
        /// </summary>
        private void HandleImpactTogglesEvent(ClubConfigDataModel clubConfigDataModel)
        {
            ClubConfig config = clubConfigDataModel.GetClubConfig(string.Empty);
            bool hImpact = config.face.hImpact;
            bool vImpact = config.face.vImpact;
            bool lie = config.face.lie;
            _clubFaceView.HandleToggleSettings(hImpact, vImpact, lie);
            PerformShotAnalysis();
        }

        /// <summary>
        /// Runs once from Start unless a report setup came first: applies the current club config,
        /// runs the analysis, then points the heatmap at the data system's active group, with
        /// Driver as the type when that group has no Club.
        /// </summary>
        private void Initialize(bool forceAverageShot = false)
        {
            if (_isInitialized) return;
            ClubConfigDataModel clubConfigDataModel = clubConfigComponent.GetClubDataModel();
            HandleToggleEvent(clubConfigDataModel);
            PerformShotAnalysis(forceAverageShot);

            ShotGroup lastShotGroup = _dataSystemFacade.ActiveManager.ActiveShotGroup;
            if (lastShotGroup != null)
            {
                _heatmapController.UpdateClub(lastShotGroup.Club?.ClubType ?? (int)ClubTypes.Driver, lastShotGroup.ClubName);
            }

            // Set after all steps so a later call, or a report setup, returns early.
            _isInitialized = true;
        }

        /// <summary>
        /// Resets the three club views with handedness, type and name, the ball spin view with
        /// handedness only, then points the heatmap at the same club.
        /// </summary>
        private void ResetValuesForShot(bool isPlayerLeftHanded, ClubTypes clubType, string clubName)
        {
            _clubHeadTopView.ResetValuesForShot(isPlayerLeftHanded, clubType, clubName);
            _ballSpinView.ResetValuesForShot(isPlayerLeftHanded);
            _clubHeadSideView.ResetValuesForShot(isPlayerLeftHanded, clubType, clubName);
            _clubFaceView.ResetValuesForShot(isPlayerLeftHanded, clubType, clubName);

            _heatmapController.UpdateClub((int)clubType, clubName);
        }

        /// <summary>
        /// Called from Initialize and on every OnClubViewChanged. Each sub-view is shown per its
        /// flag and moved to its position in OrderedViews among its siblings, so the parent's
        /// layout draws them in that order. Detailed toggles go only to enabled views; hidden ones
        /// keep their last toggle state.
        /// </summary>
        private void HandleToggleEvent(ClubConfigDataModel clubConfigDataModel)
        {
            if (clubConfigDataModel == null) { return; }
            ClubConfig clubConfig = clubConfigDataModel.GetClubConfig(string.Empty);

            _clubHeadTopView.gameObject.SetActive(clubConfig.Top);
            _clubHeadTopView.transform.SetSiblingIndex(clubConfig.OrderedViews.IndexOf(ClubSubView.Top));
            _ballSpinView.gameObject.SetActive(clubConfig.Spin);
            _ballSpinView.transform.SetSiblingIndex(clubConfig.OrderedViews.IndexOf(ClubSubView.Spin));
            _clubHeadSideView.gameObject.SetActive(clubConfig.Side);
            _clubHeadSideView.transform.SetSiblingIndex(clubConfig.OrderedViews.IndexOf(ClubSubView.Side));
            _clubFaceView.gameObject.SetActive(clubConfig.Impact);
            _clubFaceView.transform.SetSiblingIndex(clubConfig.OrderedViews.IndexOf(ClubSubView.Impact));

            if (clubConfig.Top)
            {
                HandleTopTogglesEvent(clubConfigDataModel);
            }
            if (clubConfig.Spin)
            {
                HandleSpinTogglesEvent(clubConfigDataModel);
            }
            if (clubConfig.Side)
            {
                HandleSideTogglesEvent(clubConfigDataModel);
            }
            if (clubConfig.Impact)
            {
                HandleImpactTogglesEvent(clubConfigDataModel);
            }
        }

        private void HandleNormalizationUpdate(bool isOn)
        {
            HandleShotAnalysis();
        }

        /// <summary>
        /// Maps the drag value to the container's bottom offset: RectBottomMin at or below
        /// MinDragBar, zero at or above MaxDragBar, linear in between. E.g. 77.5 gives (77.5 - 55)
        /// / 45 = 0.5 and 470 - 470 * 0.5 = 235; with tiles active the value is forced to 95,
        /// giving 470 - 470 * 40 / 45, about 52.2.
        /// </summary>
        private void OnDragBarPositionChanged(float value)
        {
            float rectBottomMin = RectBottomMin;
            bool isTilesActive = _bdtResizeDataSource.IsTilesActive;
            if (isTilesActive)
            {
                value = AddButtonPosition;
            }

            float newYPos;
            if (value <= MinDragBar)
            {
                newYPos = rectBottomMin;
            }
            else if (value >= MaxDragBar)
            {
                newYPos = 0.0f;
            }
            else
            {
                newYPos = ((0.0f - rectBottomMin) * ((value - MinDragBar) / (MaxDragBar - MinDragBar))) + rectBottomMin;
            }

            // offsetMin returns a Vector2 copy, so it is changed locally and assigned back for the
            // rect to update.
            Vector2 currentPosition = _containerRect.offsetMin;
            currentPosition.y = newYPos;
            _containerRect.offsetMin = currentPosition;
        }
        #endregion
    }
}
