/*
 * Drives the flight view: it sizes render textures from the UI panel, frames an orthographic side
 * camera and top camera around the shot that needs the most room, builds the grid label strings,
 * draws dispersion, standard deviation and average-point lines on the top view, and publishes
 * normalized landing points, marker colors and correction factors through static properties.
 * Renders are triggered by injected data sources, unit and polarity changes, session load events
 * and the flight config event, and each of these ends in OpenFlightView, which throttles, clears,
 * re-reads the saved configuration and then runs the side pass before the top pass.
 * InitializeAsync must run before any render because it sets the origin, creates the ellipse
 * calculator and wires the triggers; OnDestroy removes the event handlers it added. Cameras are
 * not rendered every frame: after each accepted render, RenderCameraTimer renders the top camera
 * and then the side camera on an interval.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UnitDisplay;
using FSXMath;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Components.FlightView
{
    public class FlightViewRender : MonoBehaviour, Zenlanix.Tools.IInitializable
    {
        /// <summary>
        /// Fraction trimmed from the computed panel width and height in GetViewSize, so a width of
        /// 1000 becomes 975.
        /// </summary>
        private const float ViewSizeWidth = 0.025f;
        private const float ViewSizeHeight = 0.025f;
        /// <summary>
        /// Fixed normalized vertical coordinate given to every side-view landing point in
        /// SetBallLanding; only the downrange coordinate varies there.
        /// </summary>
        private const float BallPointVerticalOffset = 0.01f;

        private const float DefaultFirstLabelYards = 10f;
        /// <summary>
        /// Offline scaling defaults used by GetOfflineCorrectionFactor and
        /// DrawTopViewVerticalOffsetLabels: while the largest offline stays within the 30-yard
        /// threshold, offline labels step by 10 yards and the correction factor stays 1.
        /// </summary>
        private const float DefaultOfflineScaleFactor = 1f;
        private const float DefaultOfflineLabelJumpSizeYards = 10f;
        private const float DefaultOfflineSizeThresholdYards = 30f;

        private const int HorizontalLineCount = 4;
        private const int HorizontalSegmentCount = 6;
        private const int VerticalSegmentCount = 5;

        /// <summary>
        /// Sizes of the published label arrays allocated in ClearLabels; the Draw*Labels loops
        /// write exactly these counts, and the top vertical loops skip their middle slot to fill
        /// four.
        /// </summary>
        private const int SideLabelsHorizontalCount = 4;
        private const int SideLabelsVerticalCount = 5;
        private const int TopLabelsHorizontalCount = 4;
        private const int TopLabelsVerticalCount = 4;

        /// <summary>
        /// Default reference x for the lateral search in GetExtremeShotPosition; it equals the x of
        /// BaseOriginPoint.
        /// </summary>
        private const float LowestTopViewXValue = 430f;

        private const string EllipseLineName = "Standard Deviation Ellipse Line";
        private const string DispersionName = "Dispersion Ellipse";
        private const string AverageEndpointName = "Average Endpoint";
        private const string ShaderBaseColorName = "_BaseColor";

        private const string MetersLabel = " m";
        private const string YardsLabel = " yds";

        private const string SideRenderTextureName = "RTT_FV_Side";
        private const string TopRenderTextureName = "RTT_FV_Top";

        private const string FlightViewGuid = SystemGuids.FlightViewString;
        private const string FlightConfigSaveDataModelGuid = SystemGuids.FlightConfig;
        /// <summary>
        /// Layer assigned to every ellipse and average-point line object created under the top-view
        /// line parent.
        /// </summary>
        private const int FlightViewToReportsLayer = 15;

        /// <summary>
        /// Window in milliseconds during which another OpenFlightView call is dropped rather than
        /// queued.
        /// </summary>
        private const int SpamDelayMS = 10;

        /// <summary>
        /// Copied into _originPoint by InitializeAsync; GetOutlierShotForTopView reads this value
        /// directly instead of _originPoint.
        /// </summary>
        private readonly Vector3 BaseOriginPoint = new Vector3(430f, 0f, 245f);

        /// <summary>
        /// Time of the last OpenFlightView call that passed the throttle.
        /// </summary>
        private DateTime _staleTime = DateTime.Now;

        /// <summary>
        /// Holds the camera render interval subscription; RenderCameraTimer clears it before
        /// starting a new interval, which stops the previous one.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Seconds between the top camera render and the side camera render within one render tick.
        /// </summary>
        private float _intervalInBetweenRenders = 0.2f;

        /// <summary>
        /// Seconds between render ticks, and also the delay before OpenFlightView raises
        /// OnViewSizeChangedEvent again.
        /// </summary>
        private float _updateCameraRenderInterval = 0.25f;

        //early return Guard
        private SerialDisposable _getShotGroupForComparisonDisposable = new SerialDisposable();

        //Serialized Fields
        [SerializeField] private GameObject _linePrefab = null;
        [SerializeField] private GameObject _labelPrefab = null;
        [SerializeField] private GameObject _endpointPrefab = null;
        [SerializeField] private GameObject _selectedEndpointPrefab = null;

        //private variables
        private LineRenderingSystem _lineRenderingSystemSide = null;
        private LineRenderingSystem _lineRenderingSystemTop = null;
        private CamerasController _camerasController = null;
        private FlightViewCameraItem _flightViewCameraItem = null;
        private FlightEllipseCalculator _ellipseCalculator = null;
        private SaveLibrary _saveLibrary = null;
        [SerializeField] private RectTransform _defaultViewPanel = null;
        [SerializeField] private Transform _lineParentSideView = null;
        [SerializeField] private Transform _lineParentTopView = null;
        [SerializeField] private Transform _labelParentSideView = null;
        [SerializeField] private Transform _labelParentTopView = null;

        /// <summary>
        /// Groups last shown; rerenders after unit, polarity or session changes reuse them instead
        /// of asking the data source again.
        /// </summary>
        private ShotGroupDataModel.ShotGroupsForComparison _lastShotGroups = null;

        private Vector3 _originPoint = Vector3.zero; //position of where the driver is standing

        [SerializeField] private float _cameraDistance; //distance of camera to flight view start point

        [SerializeField] private float
            _labelsMarginPercentage; // this is the percentage of the potential white space at the ends of the
        // side labels. This prevents the end column from being half truncated

        //Percentages
        [SerializeField] private float _endpointOffsetPercentage;
        [SerializeField] private float _dottedLineWidthPercentage;
        [SerializeField] private float _dottedLineSegmentLengthPercentage;
        [SerializeField] private float _textSizePercentage;
        [SerializeField] private float _tracerEndpointScalePercentage;
        [SerializeField] private float _tracerEndpointScaleSelectedPercentage;
        [SerializeField] private float _bottomOffsetPercentage;
        //Percentages
        [SerializeField] private float _averagePointLengthPercent;

        [SerializeField] private int _minRenderTextureHeight;

        private Zenlanix.UnitDisplay.Polarity _polarity;
        private UnitSystem _unitSystem;

        private float _topViewHorizontalCameraShrinkAmount;
        private float _sideViewHorizontalCameraShrinkAmount;

        /// <summary>
        /// Width and text scale factor: 1 when both views share the panel, 0.5 for a single view.
        /// It reads _savedConfiguration, so it needs a loaded configuration.
        /// </summary>
        private float OrthoMultiplier => _savedConfiguration.FlightViewType == FlightViewType.SideAndTop ? 1f : 0.5f;

        [SerializeField] private
            float _screenPercentageForShots; //this is the percentage of the entire fuller view the shot can occupy. 1 = entire screen 0.25 = 25% of the screen

        /// <summary>
        /// Built by GetConfig from saved data. Being static, it is shared by every instance and
        /// readable by other classes through the public getter.
        /// </summary>
        private static FlightViewRenderConfiguration _savedConfiguration = null;
        public static FlightViewRenderConfiguration SavedConfiguration {
            get => _savedConfiguration;
            private set => _savedConfiguration = value;
        }

        /// <summary>
        /// Set by OpenFlightViewForReports, which copies its display flags from
        /// _savedConfiguration.
        /// </summary>
        private static FlightViewRenderConfiguration _reportConfiguration = null;
        public static FlightViewRenderConfiguration ReportConfiguration {
            get => _reportConfiguration;
            private set => _reportConfiguration = value;
        }

        /// <summary>
        /// Filled by SetFlightConfiguration through FlightViewCameraItem.SetRenderTexture;
        /// single-view layouts only use _topViewTexture.
        /// </summary>
        private static RenderTexture _topViewTexture = null;
        private static RenderTexture _bottomViewTexture = null;
        public static RenderTexture TopViewTexture {
            get => _topViewTexture;
            private set => _topViewTexture = value;
        }
        public static RenderTexture BottomViewTexture {
            get => _bottomViewTexture;
            private set => _bottomViewTexture = value;
        }

        /// <summary>
        /// One marker color per landing slot, reallocated by SetTracers to the current shot count;
        /// slot 0 belongs to the active shot when there is one.
        /// </summary>
        private static Color[] _ballMarkerColor = null;
        public static Color[] BallMarkerColor
        {
            get => _ballMarkerColor;
            private set => _ballMarkerColor = value;
        }


        /// <summary>
        /// Normalized landing points per slot, written by SetBallLanding: x is downrange distance
        /// over the camera's y dimension, and the top-view y is the flipped lateral position.
        /// </summary>
        private static Vector2[] _ballLandingsSide = null;
        private static Vector2[] _ballLandingsTop = null;
        public static Vector2[] BallLandingsSide { 
            get => _ballLandingsSide;
            private set => _ballLandingsSide = value;
        }
        public static Vector2[] BallLandingsTop {
            get => _ballLandingsTop;
            private set => _ballLandingsTop = value;
        }

        /// <summary>
        /// Filled per landing slot by SetBallLanding from GetOfflineCorrectionFactor during the
        /// top-view pass.
        /// </summary>
        private static float[] _topEndpointCorrectionFactors = null;
        public static float[] TopEndpointCorrectionFactors {
            get => _topEndpointCorrectionFactors;
            private set => _topEndpointCorrectionFactors = value;
        }

        private static float[] _sideEndpointCorrectionFactors = null;
        public static float[] SideEndpointCorrectionFactors {
            get => _sideEndpointCorrectionFactors;
            private set => _sideEndpointCorrectionFactors = value;
        }

        /// <summary>
        /// Fraction of the view spanned by the outlier's landing, copied from the shrink amounts by
        /// SetGrassDistance when the active shot has positions.
        /// </summary>
        private static float _sideViewGrassDistance = 0;
        public static float SideViewGrassDistance {
            get => _sideViewGrassDistance;
            private set => _sideViewGrassDistance = value;
        }

        private static float _topViewGrassDistance = 0;
        public static float TopViewGrassDistance {
            get => _topViewGrassDistance;
            private set => _topViewGrassDistance = value;
        }

        /// <summary>
        /// Rebuilt on each render: ClearLabels swaps in new empty arrays and the Draw*Labels
        /// methods fill them, so a reader holding an old array keeps the old labels.
        /// </summary>
        private static string[] _topLabelsHorizontal = null;
        public static string[] TopLabelsHorizontal {
            get => _topLabelsHorizontal;
            private set => _topLabelsHorizontal = value;
        }
        private static string[] _topLabelsVertical = null;
        public static string[] TopLabelsVertical {
            get => _topLabelsVertical;
            private set => _topLabelsVertical = value;
        }
        private static string[] _sideLabelsHorizontal = null;
        public static string[] SideLabelsHorizontal {
            get => _sideLabelsHorizontal;
            private set => _sideLabelsHorizontal = value;
        }
        private static string[] _sideLabelsVertical = null;
        public static string[] SideLabelsVertical {
            get => _sideLabelsVertical;
            private set => _sideLabelsVertical = value;
        }

        /// <summary>
        /// Zenject method injection. The add-shot-group subscription starts here, before
        /// InitializeAsync, and UiManager comes through the coordinator callback rather than as a
        /// parameter, so _uiManager stays null until Injection runs.
        /// </summary>
        [Inject]
        private void Constructor(
            [Inject(Id = FSXInstaller.LineRenderingSystemType.TopView)]
            LineRenderingSystem topLineRenderingSystem,
            [Inject(Id = FSXInstaller.LineRenderingSystemType.SideView)]
            LineRenderingSystem sideLineRenderingSystem,
            CamerasController camerasController,
            SaveLibrary saveLibrary,
            IGenericSessionDataSource sessionDataSource,
            InjectionCoordinator injectionCoordinator,
            DataSystemFacade dataSystemFacade,
            ISessionRepoDataSource sessionRepoDataSource)
        {
            
            _sessionRepoDataSource = sessionRepoDataSource;

            // Each new shot group briefly suppresses view-size and endpoint-removal events; see
            // NewShotGroupCreated.
            _sessionRepoDataSource
                .OnAddShotGroupToSessionObservable
                .Subscribe(NewShotGroupCreated).AddTo(this);

            _lineRenderingSystemTop = topLineRenderingSystem;
            _lineRenderingSystemSide = sideLineRenderingSystem;
            _camerasController = camerasController;
            _saveLibrary = saveLibrary;
            _sessionDataSource = sessionDataSource;
            _dataSystemFacade = dataSystemFacade;

            injectionCoordinator.Inject<UiManager>(Injection);
        }

        private void Injection(UiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private bool _isRendering = false;
        
        private ISessionRepoDataSource _sessionRepoDataSource = null;
        private bool _isBlockInvoke = false;
        private IGenericSessionDataSource _sessionDataSource = null;
        private UiManager _uiManager = null;
        private DataSystemFacade _dataSystemFacade = null;
        
        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        private void OnEnable()
        {
            // Fetched again on every enable; render code calls into this item for cameras, render
            // textures and background colors.
            _flightViewCameraItem = _camerasController.GetCamerasByType<FlightViewCameraItem>();
            _flightViewCameraItem.SetBGColors();
        }

        private int _lastWidthOfPanel = 0;
        private int _lastHeightOfPanel = 0;

        private float _resizeCheckTimer = 0f;

        [SerializeField] private float _resizeCheckInterval;

        /// <summary>
        /// Polls the panel size every _resizeCheckInterval seconds while either line system reports
        /// an active view and a configuration is loaded. The timer resets only when a view is
        /// active, so while hidden it keeps growing and the check runs on the first frame a view
        /// becomes active. SetTracers divides by the height recorded here.
        /// </summary>
        private void Update()
        {
            _resizeCheckTimer += Time.deltaTime;

            if (_resizeCheckTimer >= _resizeCheckInterval)
            {
                if (_lineRenderingSystemSide.IsActiveView() || _lineRenderingSystemTop.IsActiveView())
                {
                    _resizeCheckTimer = 0;
                    if (_savedConfiguration != null)
                    {
                        var viewSize = GetViewSize();

                        // Sizes are compared after rounding to whole units, so changes below one
                        // unit are not recorded.
                        if (Mathf.RoundToInt(viewSize.x) != _lastWidthOfPanel ||
                            Mathf.RoundToInt(viewSize.y) != _lastHeightOfPanel)
                        {
                            _lastWidthOfPanel = Mathf.RoundToInt(viewSize.x);
                            _lastHeightOfPanel = Mathf.RoundToInt(viewSize.y);
                        }
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Removes the handlers InitializeAsync added; the observable subscriptions are tied to
            // this component's lifetime by AddTo.
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= RespondToPolarityChange;

            EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().simpleEvent -= ResetView;

            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;
        }

        /// <summary>
        /// Must run before any render: it sets the origin, creates the ellipse calculator that
        /// rendering and the public ellipse methods use, reads the current unit system, and wires
        /// every trigger that leads to OpenFlightView.
        /// </summary>
        public void InitializeAsync()
        {
            //init
            _originPoint = BaseOriginPoint;
            _ellipseCalculator = new FlightEllipseCalculator();
            _unitSystem = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits;

            //local events
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += RespondToPolarityChange;

            EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().simpleEvent += ResetView;

            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;

            _sessionDataSource.OnShotGroupsForComparisonObservable.Subscribe(OnShotGroupsForComparisonUpdate)
                .AddTo(this);

            // Clearing the views is handled as an update with an empty group list, which redraws
            // labels and only the active shot.
            _sessionDataSource
                .OnClearViewsObservable
                .Subscribe(x => { OnShotGroupsForComparisonUpdate(new ShotGroupDataModel.ShotGroupsForComparison() { ShotGroups = new List<ShotGroup>() }); }).AddTo(this);

            _sessionDataSource
                .OnCompareModeToggleObservable
                .Subscribe(OnCompareModeToggle).AddTo(this);
        }


        /// <summary>
        /// Renders/Rerenders the flight view. Only use after initialization
        /// </summary>
        public void ResetView()
        {
            // While the guard holds a subscription, a reset already under way is left to finish
            // and this call does nothing.
            if (_getShotGroupForComparisonDisposable.Disposable != null)
            {
                return;
            }
            
            
            // Loads the saved configuration and sizes the render textures before any shot data
            // arrives.
            GetConfig();
            SetFlightConfiguration(_savedConfiguration);

            // Takes a single value; a comparison without a ShotGroups list leaves the view as it
            // was and does not update _lastShotGroups.
            _sessionDataSource.OnShotGroupsForComparisonObservable.Take(1).Subscribe(comparison => 
            {
                if (comparison?.ShotGroups == null)
                {
                    return;
                }
                _lastShotGroups = comparison;
                OpenFlightView(_savedConfiguration, _lastShotGroups);
                _getShotGroupForComparisonDisposable.Disposable = null;
            });
        }

        /// <summary>
        /// Alternate method for rendering flight view. Allows passing in data
        /// including shot groups and render texture
        /// Only used by reports as of now.
        /// </summary>
        /// <param name="shotGroupsForComparison"></param>
        public void OpenFlightViewForReports(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            //Create a flightconfig so we can render both sides
            _reportConfiguration = new FlightViewRenderConfiguration();
            // The report always shows both views and copies its display flags from
            // _savedConfiguration, which therefore must already be loaded. IsReporting makes
            // OpenFlightView switch to report background colors; the view and throttle checks in
            // OpenFlightView still apply.
            _reportConfiguration.FlightViewType = FlightViewType.SideAndTop;
            _reportConfiguration.DispersionCircles = _savedConfiguration.DispersionCircles;
            _reportConfiguration.StandardDeviation = _savedConfiguration.StandardDeviation;
            _reportConfiguration.GridLabels = _savedConfiguration.GridLabels;
            _reportConfiguration.IsReporting = true;
            SetFlightConfiguration(_reportConfiguration);
            OpenFlightView(_reportConfiguration, shotGroupsForComparison);
        }

        /// <summary>
        /// Calculate the major and minor radies of an ellipse created by a shot group given the std dev of the group.
        /// The longtitudinal distance and offline distance are the x and y respectively. Should never be used to draw
        /// the standard deviation ellipse on the top view as that ellipse does not have the same major and minor radies.
        /// The standard deviation ellipse in the top view is on a diagonal to the image center.
        /// </summary>
        /// <param name="shotGroup"></param>
        /// <returns>The x and y of the returned Vector2 are major and minor radius values respectively </returns>
        public Vector2 CalculateRadiusesOfEllipse(ShotGroup shotGroup)
        {
            // The origin output is discarded; only the two standard deviations are returned.
            return _ellipseCalculator.GetStandardDeviationsFromShotGroup(shotGroup, out var origin);
        }

        /// <summary>
        /// Calculates the top view ellipses dispersion pattern angle. Does not use the standard deviation ellipse
        /// to calculate the pattern angle as that ellipse is on a diagonal to the image center.
        /// </summary>
        /// <param name="shotGroup"></param>
        /// <returns></returns>
        public float GetPatternAngle(ShotGroup shotGroup)
        {
            // Only the angle from GetDispersionAxis is kept; the axis lengths and the center are
            // dropped.
            _ellipseCalculator.GetDispersionAxis(shotGroup, out Vector3 _, out float angle);
            return angle;
        }

        /// <summary>
        /// Blocks OnViewSizeChangedEvent and OnRemoveEndpointsOnLegacyFlightView for one second
        /// after a group is added. Each call starts its own timer and the first one to fire clears
        /// the flag, so with two groups added half a second apart the block ends half a second
        /// after the second group.
        /// </summary>
        private void NewShotGroupCreated(ShotGroup shotGroup)
        {
            _isBlockInvoke = true;
            Observable.Timer(TimeSpan.FromSeconds(1)).Take(1).Subscribe(_ =>
            {
                _isBlockInvoke = false;
            });
        }

        private void OnCompareModeToggle(bool isCompareModeOn)
        {
            // Turning compare mode off removes the top-view lines at once; turning it on waits for
            // the next render.
            if (isCompareModeOn == false) {
                ClearEllipses();
            }
        }

        private void OnShotGroupsForComparisonUpdate(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            if (shotGroupsForComparison == null)
            {
                return;
            }

            // Updates that arrive while another view is showing are dropped without being stored,
            // so the older groups stay until ResetView or a later update.
            if (_uiManager.CurrentViewGuid != FlightViewGuid)
            {
                return;
            }

            _lastShotGroups = shotGroupsForComparison;
            OpenFlightView(_savedConfiguration, _lastShotGroups);
        }

        private void GetConfig()
        {
            // If the save model is missing or of another type, _savedConfiguration keeps its
            // previous value, which is null before the first successful load. A loaded
            // configuration always uses ShotType.Group.
            var flightConfig = _saveLibrary
                .GetSaveDataModel(FlightConfigSaveDataModelGuid);

            if (flightConfig is FlightConfigDataModel loadedConfig)
            {
                var config = loadedConfig.GetFlightConfig("");
                _savedConfiguration = new FlightViewRenderConfiguration();
                _savedConfiguration.FlightViewType = config.type;
                _savedConfiguration.DispersionCircles = config.dispersionCircles;
                _savedConfiguration.GridLabels = config.gridLines;
                _savedConfiguration.StandardDeviation = config.standardDeviationEllipse;
                _savedConfiguration.StandardDeviationMultiplier = config.standardDeviationMultiplier;
                _savedConfiguration.ShotType = ShotType.Group;
            }
        }

        /// <summary>
        /// Configures the render textures for the flight view
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns> Returns the size of the render textures </returns>
        private Vector2 SetFlightConfiguration(FlightViewRenderConfiguration configuration)
        {
            // A null configuration yields a zero size and leaves the render textures as they are.
            if (configuration == null)
            {
                return Vector3.zero;
            }

            var viewSize = GetViewSize();

            // In the SideAndTop case both textures get the same panel size; single views use only
            // _topViewTexture.
            switch (configuration.FlightViewType)
            {
                case FlightViewType.Side:
                    _flightViewCameraItem.SetRenderTexture(ref _topViewTexture, _flightViewCameraItem.GetSideCamera(),
                        Mathf.RoundToInt(viewSize.x), Mathf.RoundToInt(viewSize.y), SideRenderTextureName);
                    break;
                case FlightViewType.Top:
                    _flightViewCameraItem.SetRenderTexture(ref _topViewTexture, _flightViewCameraItem.GetTopCamera(),
                        Mathf.RoundToInt(viewSize.x), Mathf.RoundToInt(viewSize.y), TopRenderTextureName);
                    break;
                case FlightViewType.SideAndTop:
                    _flightViewCameraItem.SetRenderTexture(ref _topViewTexture, _flightViewCameraItem.GetSideCamera(),
                        Mathf.RoundToInt(viewSize.x), Mathf.RoundToInt(viewSize.y), TopRenderTextureName);
                    _flightViewCameraItem.SetRenderTexture(ref _bottomViewTexture, _flightViewCameraItem.GetTopCamera(),
                        Mathf.RoundToInt(viewSize.x), Mathf.RoundToInt(viewSize.y), SideRenderTextureName);
                    break;
            }

            // Skipped during the one-second block that follows a new shot group.
            if (!_isBlockInvoke)
            {
                EventManager.Instance.Invoke<OnViewSizeChangedEvent>();
            }
            return viewSize;
        }

        /// <summary>
        /// Load the players flight configuration
        /// </summary>
        /// <returns> The render texture size/aspect ratio </returns>
        private Vector2 LoadConfiguration()
        {
            // Same two steps as the start of ResetView, but returning the texture size.
            GetConfig();
            return SetFlightConfiguration(_savedConfiguration);
        }


        private float GetTextLabelSize(float orthographicSize)
        {
            // Example: an orthographic size of 50, a text percentage of 0.02 and a single view
            // (multiplier 0.5) give a size of 0.5.
            return orthographicSize * _textSizePercentage * OrthoMultiplier;
        }

        private Vector3 GetViewSize()
        {
            // An inactive panel yields (1, 1), which keeps the aspect ratio finite in
            // OpenFlightView.
            if (_defaultViewPanel.gameObject.activeInHierarchy == false)
            {
                return Vector3.one;
            }

            // Depends on the hierarchy: the panel's great-grandparent is the area panel, and that
            // panel's parent holds the CanvasScaler.
            RectTransform parentAreaPanel = _defaultViewPanel.transform.parent.parent.parent as RectTransform;
           
            var referenceHeight = parentAreaPanel.parent.GetComponent<CanvasScaler>().referenceResolution.y;

            var actualHeight = Screen.height;
            var screenAspect = (float) Screen.width / actualHeight;

            // Width comes from the canvas reference height times the screen aspect, so it is in
            // canvas units rather than pixels. Example: a reference height of 1080 on a 2560x1440
            // screen gives an aspect of 1.78 and a width of 1920.
            var referenceWidth = referenceHeight * screenAspect;
            
            // Left offset minus right offset: an inset of 100 on each side (offsetMin.x 100,
            // offsetMax.x -100) gives 200, leaving 1720 of 1920.
            var whiteSpaceWidth = parentAreaPanel.offsetMin.x - parentAreaPanel.offsetMax.x;
            var width = referenceWidth - whiteSpaceWidth;
            var height = _defaultViewPanel.rect.height;

            // Both dimensions lose 2.5%, so 1720 x 800 becomes 1677 x 780.
            var reducedWidth = width - (width * ViewSizeWidth);
            var reducedHeight = height - (height * ViewSizeHeight);

            return new Vector2(reducedWidth, reducedHeight);
        }

        private void RespondToPolarityChange(Zenlanix.UnitDisplay.Polarity polarity)
        {
            // Only stored here; the rerender reuses the last groups and the saved configuration.
            _polarity = polarity;
            OpenFlightView(_savedConfiguration, _lastShotGroups);
        }

        private void RespondToUnitChange(UnitSystem unitSystem)
        {
            _unitSystem = unitSystem;
            OpenFlightView(_savedConfiguration, _lastShotGroups);
        }

        private void HandleComparisonOfShotGroups()
        {
            // Session load and unload trigger a redraw only while one of the views is active.
            if (_lineRenderingSystemSide.IsActiveView() || _lineRenderingSystemTop.IsActiveView())
            {
                OpenFlightView(_savedConfiguration, _lastShotGroups);
            }
        }

        private void HandleSessionUnloaded(PerformanceSession session)
        {
            HandleComparisonOfShotGroups();
        }

        private void HandleSessionLoaded(PerformanceSession session)
        {
            HandleComparisonOfShotGroups();
        }
        /// <summary>
        /// Open the flight view, renders the camera with given flight configuration and shot groups
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="shotGroupsForComparison"></param>
        private void OpenFlightView(FlightViewRenderConfiguration configuration,
            ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            // Every render path ends here. It returns unless the flight view is the current UI
            // view, the 10 ms throttle has passed and a saved configuration exists; the
            // configuration check also applies to report renders.
            if (_uiManager.CurrentViewGuid != FlightViewGuid)
            {
                return;
            }
            // A call inside the window is dropped, not deferred, and does not move _staleTime
            // forward.
            if (DateTime.Now - _staleTime < TimeSpan.FromMilliseconds(SpamDelayMS))
                return;
            else
                _staleTime = DateTime.Now;
            
            if (_savedConfiguration == null)
            {
                return;
            }
            
            // Old top-view lines and labels are removed before anything is drawn. GetConfig
            // re-reads the save data, but the switch below still uses the configuration argument
            // for the view type.
            ClearEllipses();
            GetConfig();

            //clear
            ClearLabels();

            var viewSize = GetViewSize();
            // Aspect of the trimmed panel, e.g. 1677 / 780 ≈ 2.15; outlier selection and camera
            // fitting use it.
            var aspect = viewSize.x / viewSize.y;

            switch (configuration.FlightViewType)
            {
                case FlightViewType.Top:
                    OpenTopView(configuration, shotGroupsForComparison, aspect);
                    break;
                case FlightViewType.Side:
                    OpenSideView(configuration, shotGroupsForComparison, aspect);
                    break;
                case FlightViewType.SideAndTop:
                    // The side pass runs before the top pass. Each pass replaces its own landing
                    // arrays, but both reallocate the shared marker color array, so the colors
                    // left afterward are those of the top pass.
                    OpenSideView(configuration, shotGroupsForComparison, aspect);
                    OpenTopView(configuration, shotGroupsForComparison, aspect);
                    break;
                default:
                    Logger.LogError(
                        $"Unhandled view type: {configuration.FlightViewType}");
                    break;
            }

            // Starts the manual camera renders unless a render cycle is still pending.
            RenderCameraTimer();
            
            // The size-changed event is raised again once a render tick has had time to run,
            // unless a new shot group is blocking events.
            Observable
                .Timer(TimeSpan.FromSeconds(_updateCameraRenderInterval))
                .Take(1)
                .Subscribe(_ =>
                {
                    if (!_isBlockInvoke)
                    {
                        EventManager.Instance.Invoke<OnViewSizeChangedEvent>();
                    }
                });

            // Report renders switch to the report background colors after drawing.
            if(configuration != null && configuration.IsReporting == true)
            {
                _flightViewCameraItem.SetReportBGColors();
            }
        }

        /// <summary>
        /// Renders the cameras by hand. Each interval tick renders the top camera, then after
        /// _intervalInBetweenRenders renders the side camera and clears _isRendering. The interval
        /// keeps running until the next accepted call clears _disposables; calls made before the
        /// first tick completes (about 0.45 s with the defaults) return here without restarting it.
        /// </summary>
        private void RenderCameraTimer()
        {
            if (_isRendering)
            {
                return;
            }

            _isRendering = true;
            _disposables.Clear();
                
            Observable
                .Interval(TimeSpan.FromSeconds(_updateCameraRenderInterval))
                .Do(_ =>
                {
                    _flightViewCameraItem.GetTopCamera()?.Render();
                })
                .Delay(TimeSpan.FromSeconds(_intervalInBetweenRenders))
                .Do(_ =>
                {
                    _flightViewCameraItem.GetSideCamera()?.Render();
                })
                .Do(_ =>
                {
                    _isRendering = false;
                }).Subscribe().AddTo(_disposables);
        }
        /// <summary>
        /// Frames the side camera around the shot that needs the most room: the outlier from the
        /// groups, or the active shot when the groups yield none. Its lowest and highest downrange
        /// (z) and height (y) values go to SetSideCamera, which returns the orthographic size and
        /// dimensions used for labels and tracers.
        /// </summary>
        private void OpenSideView(FlightViewRenderConfiguration configuration,
            ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float panelAspectRatio)
        {
            PerformanceShot outlierShot =
                GetOutlierShotForSideView(shotGroupsForComparison, panelAspectRatio, out var stretchingAxis);
            SetShotToSelectedIfNull(panelAspectRatio, true, ref outlierShot, ref stretchingAxis);

            Vector2 lowestXValues = new Vector2(GetExtremeShotPosition(outlierShot, Axis.Horizontal, true, true),
                GetExtremeShotPosition(outlierShot, Axis.Vertical, true, true));
            Vector2 highestXValues = new Vector2(GetExtremeShotPosition(outlierShot, Axis.Horizontal, true),
                GetExtremeShotPosition(outlierShot, Axis.Vertical, true));
            FlightViewCameraItem.CalculatedCameraProperties cameraProperties = _flightViewCameraItem.SetSideCamera(
                outlierShot,
                stretchingAxis, panelAspectRatio, lowestXValues, highestXValues);

            // Records what fraction of the camera's y dimension the outlier's landing covers
            // downrange; a landing 180 units past the origin with a dimension of 300 gives 0.6.
            // Without positions the previous value is kept.
            if (outlierShot?.ProjectilePositions != null && outlierShot.ProjectilePositions.Count > 0)
            {
                var projectilePosition = (Vector3)outlierShot.ProjectilePositions[outlierShot.ProjectilePositions.Count - 1];
                _sideViewHorizontalCameraShrinkAmount = (projectilePosition.z - _originPoint.z) / cameraProperties.CameraDimensions.y;
            }

            // Labels are built before the tracers, and both use the dimensions the camera fit
            // returned.
            SetSideViewBackground(cameraProperties.CameraDimensions);
            SetTracers(shotGroupsForComparison, cameraProperties.OrthographicCameraSize,
                cameraProperties.CameraDimensions, true);
        }

        /// <summary>
        /// Same framing as the side view, but the top camera receives the outlier's lateral x
        /// farthest from the reference and its farthest downrange z. The offline value for labels
        /// prefers the comparison system's largest offline and otherwise uses the active shot's
        /// offline converted to yards, or 0 with no active shot.
        /// </summary>
        private void OpenTopView(FlightViewRenderConfiguration configuration,
            ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float panelAspectRatio)
        {
            PerformanceShot outlierShot =
                GetOutlierShotForTopView(shotGroupsForComparison, panelAspectRatio, out var stretchingAxis);
            SetShotToSelectedIfNull(panelAspectRatio, false, ref outlierShot, ref stretchingAxis);

            Vector2 highestValues = new Vector2(GetExtremeShotPosition(outlierShot, Axis.Vertical, false),
                GetExtremeShotPosition(outlierShot, Axis.Horizontal, false));

            FlightViewCameraItem.CalculatedCameraProperties cameraProperties =
                _flightViewCameraItem.SetTopCamera(outlierShot, stretchingAxis, panelAspectRatio, highestValues);


            float maxOffline;

            float currentShotOffline = 0;

            if (_dataSystemFacade.ActiveManager.ActiveShot != null)
            {
                currentShotOffline = _dataSystemFacade.ActiveManager.ActiveShot.BallData.FlightOfflineDistance_M *
                                     UnitLibrary.YDSConversionValue;
            }
            // A largest offline of exactly 0 is treated as having no comparison data.
            var largestComparisonOffline = (ServiceLocator.Instance.ComparisonSystem as ComparisonSystem).GetLargestOffline();
            if (largestComparisonOffline != 0)
            {
                maxOffline = largestComparisonOffline;
            }
            else
            {
                maxOffline = currentShotOffline;
            }
            
            if (outlierShot?.ProjectilePositions != null && outlierShot.ProjectilePositions.Count > 0)
            {
                // The last projectile position is taken as the landing.
                var projectilePosition = (Vector3) outlierShot.ProjectilePositions[outlierShot.ProjectilePositions.Count - 1];
                _topViewHorizontalCameraShrinkAmount = (projectilePosition.z - _originPoint.z) / cameraProperties.CameraDimensions.y;
            }

            SetTopViewBackground(cameraProperties.CameraDimensions, maxOffline, outlierShot);

            // Ellipses need an outlier, a shot type other than Single and compare mode on; in
            // every other case the top-view lines are cleared.
            if (outlierShot != null && _savedConfiguration.ShotType != ShotType.Single && _sessionDataSource.IsCompareModeOn)
            {
                SetEllipsesTopView(shotGroupsForComparison, cameraProperties.OrthographicCameraSize);
            }
            else
            {
                ClearEllipses();
            }

            SetTracers(shotGroupsForComparison, cameraProperties.OrthographicCameraSize,
                cameraProperties.CameraDimensions, false);
        }

        /// <summary>
        /// Only groups with at least three shots get ellipses. The dispersion ellipse is added
        /// before the standard deviation ellipse, and each returns early when its configuration
        /// flag is off.
        /// </summary>
        private void SetEllipsesTopView(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison,
            float orthographicSize)
        {
            ClearEllipses();

            if (shotGroupsForComparison.ShotGroups == null)
            {
                return;
            }

            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; ++i)
            {
                if (shotGroupsForComparison.ShotGroups[i].Shots.Count > 2)
                {
                    SetDispersionEllipseForGroup(shotGroupsForComparison.ShotGroups[i], orthographicSize);
                    SetStandardDeviationEllipseForGroup(shotGroupsForComparison.ShotGroups[i], orthographicSize);
                }
            }
        }

        private void ClearEllipses()
        {
            // Collects every LineRenderer under the top-view parent, which includes dispersion,
            // standard deviation and average-point lines. Unity's Destroy takes effect at the end
            // of the frame, so these objects still exist for the rest of this call.
            var lineRenderers = _lineParentTopView.GetComponentsInChildren<LineRenderer>();
            for (int i = lineRenderers.Length - 1; i >= 0; --i)
            {
                Destroy(lineRenderers[i].gameObject);
            }
            // Also tells listeners to drop their endpoints, except during the new-group block.
            if (!_isBlockInvoke)
            {
                EventManager.Instance.Invoke<OnRemoveEndpointsOnLegacyFlightView>();
            }
        }

        /// <summary>
        /// Draws the standard deviation ellipse as a dashed line: the scaled deviations set the
        /// radii, the ellipse is sampled at 1000 points, and alternate runs of batchSize points
        /// become separate line objects.
        /// </summary>
        private void SetStandardDeviationEllipseForGroup(ShotGroup shotGroup, float orthographicSize)
        {
            if (!_savedConfiguration.StandardDeviation)
            {
                return;
            }

            //get values for dimensions and rotation
            var stdDevOfGroup =
                _ellipseCalculator.GetStandardDeviationsFromShotGroup(shotGroup, out var center);

            // Scaled by the saved multiplier, so deviations of (4, 6) with a multiplier of 2
            // become (8, 12).
            stdDevOfGroup *= _savedConfiguration.StandardDeviationMultiplier;
            var ellipseRotation = 0f;
            var majorRadius = 0f;
            var minorRadius = 0f;
            // The larger deviation is always passed as the major radius, and when that is x a 90
            // degree rotation is passed with it. For (8, 12) the radii are 12 and 8 with no
            // rotation.
            if (stdDevOfGroup.x > stdDevOfGroup.y)
            {
                majorRadius = stdDevOfGroup.x;
                minorRadius = stdDevOfGroup.y;
                ellipseRotation = 90f;
            }
            else
            {
                majorRadius = stdDevOfGroup.y;
                minorRadius = stdDevOfGroup.x;
            }

            Vector3[] ellipsePointsStandardDeviation =
                _ellipseCalculator.CreateEllipse(majorRadius, minorRadius, center.x, center.z, ellipseRotation, 1000);

            // Dash length scales with the orthographic size and the single-view multiplier.
            var dottedLineLength =
                _dottedLineSegmentLengthPercentage * orthographicSize *
                OrthoMultiplier; //_segmentLength becomes dotted line segment length

            // totalLineLength is the number of dashes that fit along the perimeter. Example: radii
            // of 10 and 5 with a dash length of 1 give xPlus 0.111, a perimeter of about 48.4 and
            // 48 dashes.
            var xPlus = Mathf.Pow(majorRadius - minorRadius, 2) / Mathf.Pow(majorRadius + minorRadius, 2);
            int totalLineLength =
                Mathf.FloorToInt(Mathf.PI * (majorRadius + minorRadius) *
                                 (1 + (3 * xPlus / (10 + Mathf.Sqrt(4 - 3 * xPlus)))) /
                                 dottedLineLength); // Ramanujan's equation for the circumference

            // Points per dash: 999 / 48 = 20.8, floored to 20. An odd size drops by one, and
            // anything below 6 becomes 6.
            int batchSize = Mathf.FloorToInt((float) (ellipsePointsStandardDeviation.Length - 1) / totalLineLength);

            if (batchSize % 2 != 0)
            {
                batchSize -= 1;
            }

            if (batchSize < 6)
            {
                batchSize = 6;
            }

            // draw starts false, so the first batch is a gap, and dashes and gaps then alternate;
            // each skipped batch of points forms the gap between two dashes.
            int counter = 0;
            bool draw = false;
            while (counter < ellipsePointsStandardDeviation.Length - 1)
            {
                if (draw)
                {
                    GameObject line = Instantiate(_linePrefab);
                    line.name = EllipseLineName;
                    line.transform.SetParent(_lineParentTopView);
                    line.layer = FlightViewToReportsLayer;

                    LineRenderer standardDeviationLineRenderer = line.GetComponent<LineRenderer>();

                    standardDeviationLineRenderer.startWidth = orthographicSize * _dottedLineWidthPercentage *
                                                               OrthoMultiplier;
                    standardDeviationLineRenderer.endWidth = orthographicSize * _dottedLineWidthPercentage *
                                                             OrthoMultiplier;

                    standardDeviationLineRenderer.material.SetColor(ShaderBaseColorName,
                        ((Color) shotGroup.Color).linear);


                    // The last dash can run past the end of the point array; the missing points
                    // are counted off and the array is shrunk so the renderer receives only real
                    // points.
                    Vector3[] sectionEllipsePoints = new Vector3[batchSize];
                    int sectionCount = sectionEllipsePoints.Length;
                    for (int i = 0; i < batchSize; i++)
                    {
                        if (counter + i < ellipsePointsStandardDeviation.Length)
                        {
                            sectionEllipsePoints[i] = ellipsePointsStandardDeviation[counter + i];
                        }
                        else
                        {
                            sectionCount--;
                        }
                    }

                    if (sectionCount != sectionEllipsePoints.Length)
                    {
                        Array.Resize(ref sectionEllipsePoints, sectionCount);
                    }

                    standardDeviationLineRenderer.positionCount = sectionCount;
                    standardDeviationLineRenderer.SetPositions(sectionEllipsePoints);
                }

                //increment counter
                counter += batchSize;

                draw = !draw;
            }
        }

        /// <summary>
        /// Draws the dispersion ellipse from GetDispersionAxis as one line of 100 points built
        /// around (0, 0). Placement comes from the object's transform, which is moved to the group
        /// center and turned about the vertical axis by 90 degrees plus the pattern angle.
        /// </summary>
        private void SetDispersionEllipseForGroup(ShotGroup shotGroup, float orthographicSize)
        {
            if (!_savedConfiguration.DispersionCircles)
            {
                return;
            }

            Vector2 dispersionEllipse = _ellipseCalculator.GetDispersionAxis(shotGroup, out var center, out var angle);

            var majorRadius = dispersionEllipse.x;
            var minorRadius = dispersionEllipse.y;

            var dispersionEllipsePoints = _ellipseCalculator.CreateEllipse(majorRadius, minorRadius, 0, 0, 0, 100);

            GameObject dispersionCircleLine = Instantiate(_linePrefab, _lineParentTopView, true);
            dispersionCircleLine.name = DispersionName;
            dispersionCircleLine.layer = FlightViewToReportsLayer;
            dispersionCircleLine.transform.position = center;
            dispersionCircleLine.transform.localEulerAngles = new Vector3(0, 90 + angle, 0);

            LineRenderer dispersionCircleLineRenderer = dispersionCircleLine.GetComponent<LineRenderer>();
            dispersionCircleLineRenderer.startWidth = orthographicSize * _dottedLineWidthPercentage * OrthoMultiplier;
            dispersionCircleLineRenderer.endWidth = orthographicSize * _dottedLineWidthPercentage * OrthoMultiplier;
            dispersionCircleLineRenderer.positionCount = dispersionEllipsePoints.Length;

            dispersionCircleLineRenderer.material.SetColor(ShaderBaseColorName, ((Color) shotGroup.Color).linear);

            dispersionCircleLineRenderer.SetPositions(dispersionEllipsePoints);
        }

        /// <summary>
        /// Fallback when the groups produced no outlier: the active shot becomes the outlier and
        /// the skew check runs on that shot alone. Starting the score at float.MinValue lets that
        /// single check set stretchingAxis. With no active shot, both ref values stay as they were.
        /// </summary>
        private void SetShotToSelectedIfNull(float panelAspectRatio, bool isSideView, ref PerformanceShot outlierShot,
            ref Axis stretchingAxis)
        {
            if (outlierShot == null)
            {
                var activeShot = _dataSystemFacade.GetActiveShot();
                if (activeShot != null)
                {
                    outlierShot = activeShot;
                    var skewRatio = float.MinValue;
                    float lowestXValue;
                    if (isSideView)
                    {
                        lowestXValue = _originPoint.z;
                        CheckShotSkewSideView(outlierShot, panelAspectRatio, lowestXValue, ref skewRatio, ref stretchingAxis,
                            ref outlierShot);
                    }
                    else
                    {
                        var lowestZValue = _originPoint.z;
                        var lowestYValue = _originPoint.x;
                        CheckShotSkewTopView(outlierShot, panelAspectRatio, lowestZValue, lowestYValue, ref skewRatio,
                            ref stretchingAxis, ref outlierShot);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the groups to the view's line rendering system and rebuilds the landing arrays.
        /// The active shot, if any, fills slot 0; in compare mode with the group shot type, the
        /// other group shots follow in group order, and the active shot is skipped so it is not
        /// listed twice.
        /// </summary>
        private void SetTracers(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float orthographicSize,
            Vector2 cameraDimensions, bool isSideView)
        {
            // World units per panel pixel, using the height recorded by Update. Until Update has
            // seen the panel, the current view height is used instead.
            var worldUnitsPerPixel =
                (orthographicSize * 2) / (_lastHeightOfPanel > 0 ? _lastHeightOfPanel : GetViewSize().y); // how much world space per pixel on screen
            var activeShot = _dataSystemFacade.GetActiveShot();

            // shotCount sizes the arrays: 1 for an active shot outside compare mode, and in
            // compare mode the total number of shots across groups. Example: groups of 3 and 4
            // shots give 7; if the active shot is among them it takes slot 0 and the other six
            // fill slots 1 to 6. With an empty group list and an active shot the count stays 1.
            int shotCount = 0;
            if (shotGroupsForComparison.ShotGroups == null ||
                shotGroupsForComparison.ShotGroups.Count == 0)
            {
                if (activeShot != null)
                {
                    shotCount = 1;
                }
            }

            if (_sessionDataSource.IsCompareModeOn)
            {
                //Counts Shot(s) from ShotGroups in the shotGroupsForComparison
                shotGroupsForComparison.ShotGroups?.ForEach(group => { shotCount += group.Shots.Count; });
            }
            else
            {
                if (activeShot != null)
                {
                    shotCount = 1;
                }
            }

            if (isSideView)
            {
                // Example: an orthographic size of 50 and a recorded panel height of 500 give 100
                // / 500 = 0.2 world units per pixel.
                _lineRenderingSystemSide.ReceiveShotsFromFlightView(shotGroupsForComparison,
                    worldUnitsPerPixel);
                _ballLandingsSide = new Vector2[shotCount];
                _sideEndpointCorrectionFactors = new float[shotCount];
            }
            else
            {
                _lineRenderingSystemTop.ReceiveShotsFromFlightView(shotGroupsForComparison,
                    worldUnitsPerPixel);
                _ballLandingsTop = new Vector2[shotCount];
                _topEndpointCorrectionFactors = new float[shotCount];
            }

            // Shared by both passes and reallocated each time, unlike the per-view landing arrays.
            _ballMarkerColor = new Color[shotCount];

            int index = 0;

            if (activeShot != null)
            {
                // Only the active shot sets the published grass distance.
                SetGrassDistance(activeShot, isSideView);

                SetBallLanding(activeShot, cameraDimensions, isSideView, index, activeShot.ShotGroup.Color);
                index++;
            }

            // Without compare mode or groups, only the active shot is placed and no average points
            // are drawn.
            if (shotGroupsForComparison.ShotGroups == null || _sessionDataSource.IsCompareModeOn == false)
            {
                return;
            }

            DrawAveragePoints(shotGroupsForComparison, orthographicSize);
            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; ++i)
            {
                for (int j = 0; j < shotGroupsForComparison.ShotGroups[i].Shots.Count; ++j)
                {
                    bool shotIndexEqualsLastCarry = activeShot == shotGroupsForComparison.ShotGroups[i].Shots[j];
                    // With ShotType.Single, only the active shot is placed.
                    if (_savedConfiguration.ShotType == ShotType.Group && !shotIndexEqualsLastCarry)
                    {
                        var shot = shotGroupsForComparison.ShotGroups[i].Shots[j];
                        SetBallLanding(shot, cameraDimensions, isSideView, index,
                            shotGroupsForComparison.ShotGroups[i].Color);
                        index++;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Publishes the shrink amount computed in OpenSideView or OpenTopView; a shot without
        /// positions leaves the published value unchanged.
        /// </summary>
        private void SetGrassDistance(PerformanceShot shot, bool isSideView)
        {
            if (shot?.ProjectilePositions == null || shot.ProjectilePositions.Count < 1)
            {
                return;
            }

            if (isSideView)
            {
                SideViewGrassDistance = _sideViewHorizontalCameraShrinkAmount;
            }
            else
            {
                TopViewGrassDistance = _topViewHorizontalCameraShrinkAmount;
            }
        }

        /// <summary>
        /// Converts the shot's last projectile position into normalized view coordinates for the
        /// given slot. Shots without positions and indexes past any array are skipped, and those
        /// slots keep their defaults (a zero vector and a fully transparent color).
        /// </summary>
        private void SetBallLanding(PerformanceShot shot, Vector2 cameraDimensions, bool isSideView, int index,
            Color color)
        {
            if (shot?.ProjectilePositions == null || shot.ProjectilePositions.Count < 1 ||
                index >= _ballMarkerColor.Length ||
                (isSideView && index >= _ballLandingsSide.Length) ||
                (!isSideView && index >= _ballLandingsTop.Length))
            {
                return;
            }

            var projectilePosition =
                (Vector3) shot.ProjectilePositions[shot.ProjectilePositions.Count - 1];
            _ballMarkerColor[index] = color;
            Vector2 ballPoint;
            if (isSideView && _ballLandingsSide.Length > index)
            {
                // Side view: x is downrange distance over the camera's y dimension, so a z of
                // origin + 150 with a dimension of 300 gives 0.5.
                ballPoint = new Vector2(
                    (projectilePosition.z - _originPoint.z) / cameraDimensions.y,
                    BallPointVerticalOffset);

                _ballLandingsSide[index] = ballPoint;
            }
            else if (!isSideView && _ballLandingsTop.Length > index)
            {
                // Top view: lateral x is measured from the left edge of a view centred on the
                // origin and then flipped. With an origin x of 430 and a width of 100 the left
                // edge is 380; an x of 430 gives 0.5 and an x of 450 gives 1 - 0.7 = 0.3.
                ballPoint = new Vector2(
                    (projectilePosition.z - _originPoint.z) / cameraDimensions.y,
                    (1f - ((projectilePosition.x - (_originPoint.x - (cameraDimensions.x / 2f))) / cameraDimensions.x))
                );

                _ballLandingsTop[index] = ballPoint;     
                
                // Only the top pass stores a correction factor, one per slot.
                _topEndpointCorrectionFactors[index] =
                    GetOfflineCorrectionFactor(shot);
            }
        }

        private string CorrectTranslation(string inputString)
        {
            // LanguageProcessor.GetString() is case insensitive.
            // Therefore we can end up translating strings that we don't intend to.
            // This splits the strings that we don't want translated from the ones that we do, translates the ones we do, and replaces the ones we don't.
            if (string.IsNullOrEmpty(inputString))
            {
                // Null or empty input logs a warning and yields an empty label.
                Logger.LogWarning("The string for translation is null or empty");
                return string.Empty;
            }

            // Only the first and last space-separated tokens are kept: the first stays
            // untranslated, the last is passed to LanguageProcessor.GetString, and one space joins
            // them.
            List<string> translationArray = inputString.Split(' ').ToList();
            return $"{translationArray.FirstOrDefault()} {LanguageProcessor.GetString(translationArray.LastOrDefault())}";
        }

        private void SetSideViewBackground(Vector2 cameraDimensions)
        {
            DrawSideViewVerticalHeightLabels(cameraDimensions);
            DrawSideViewHorizontalCarryLabels(cameraDimensions);
        }

        private void SetTopViewBackground(Vector2 cameraDimensions, float offlineYards, PerformanceShot outlierShot)
        {
            DrawTopViewVerticalOffsetLabels(offlineYards);
            DrawTopViewHorizontalCarryLabels(cameraDimensions, outlierShot);
        }

        /// <summary>
        /// Five height labels at equal steps of the camera's x dimension divided by six; a
        /// dimension of 60 gives 10, 20, 30, 40 and 50 meters before unit conversion.
        /// </summary>
        private void DrawSideViewVerticalHeightLabels(Vector2 cameraDimensions)
        {
            float labelSize = cameraDimensions.x / (VerticalSegmentCount + 1);
            for (int i = 0; i < SideLabelsVerticalCount; i++)
            {
                float positionX = labelSize * (i + 1);
                var measurementLabel = GetRoundedMeasurementLabel(positionX, _unitSystem);
                var corrected = CorrectTranslation(measurementLabel);

                _sideLabelsVertical[i] = corrected;
            }
        }

        /// <summary>
        /// Four carry labels at steps of the camera's y dimension divided by five; a dimension of
        /// 300 gives 60, 120, 180 and 240.
        /// </summary>
        private void DrawSideViewHorizontalCarryLabels(Vector2 cameraDimensions)
        {
            float labelSize = cameraDimensions.y / (HorizontalSegmentCount - 1);

            for (int i = 0; i < SideLabelsHorizontalCount; i++)
            {
                float positionY = labelSize * (i + 1);
                var measurementLabel = GetRoundedMeasurementLabel(positionY, _unitSystem);

                var corrected = CorrectTranslation(measurementLabel);


                _sideLabelsHorizontal[i] = corrected;
            }
        }

        /// <summary>
        /// Four offline labels fill the published array; the center slot (i == 2) is skipped, so i
        /// maps to i below 2 and to i - 1 above. Each value is in yards divided by
        /// YDSConversionValue, which gives the meters GetRoundedMeasurementLabel expects.
        /// </summary>
        private void DrawTopViewVerticalOffsetLabels(float offlineYards)
        {
            // Within 30 yards either way, the labels are fixed at -20, -10, 10 and 20 yards.
            if (Math.Abs(offlineYards) <= DefaultOfflineSizeThresholdYards)
            {
                //Labels go
                // -20, -10, _, 10, 20
                for (int i = 0; i < TopLabelsVerticalCount + 1; ++i)
                {
                    if (i != 2)
                    {
                        float positionX = (-20 + (i * 10)) / UnitLibrary.YDSConversionValue;
                        var measurementLabel = GetRoundedMeasurementLabel(positionX, _unitSystem);

                        var corrected = CorrectTranslation(measurementLabel);

                        _topLabelsVertical[i < 2 ? i : i - 1] = corrected;
                    }
                }
            }
            else
            {
                // Rounds the offline toward zero to a multiple of 10, takes the magnitude and adds
                // 10. For 47 or -47 this gives 50, and the loop then yields -40, -30, 30 and 40
                // yards.
                var maxOffsetLabelYard = Math.Abs(offlineYards - offlineYards % 10) + 10;

                //Labels go
                // -max, -10, _, 10, max
                for (int i = 0; i < VerticalSegmentCount; ++i)
                {
                    if (i != 2)
                    {
                        var yards = i < 2 ? -maxOffsetLabelYard + ((i + 1) * 10) : maxOffsetLabelYard + ((i - 5) * 10);
                        var step = yards / UnitLibrary.YDSConversionValue;

                        var measurementLabel = GetRoundedMeasurementLabel(step, _unitSystem);
                        var corrected = CorrectTranslation(measurementLabel);

                        _topLabelsVertical[i < 2 ? i : i - 1] = corrected;
                    }
                }
            }
        }

        /// <summary>
        /// With an outlier, carry divided by the shrink amount estimates the distance that spans
        /// the full view, and a fifth of that is the step. Example: a carry of 150 m with a shrink
        /// of 0.6 gives 250 / 5 = 50, so the labels read 50, 100, 150 and 200 m. The shrink amount
        /// is whatever the last top-view pass recorded. Without an outlier, the step is the
        /// camera's y dimension over five.
        /// </summary>
        private void DrawTopViewHorizontalCarryLabels(Vector2 cameraDimensions, PerformanceShot outlierShot)
        {
            float labelSize;
            if (outlierShot != null)
            {
                labelSize = outlierShot.BallData.FlightCarryDistance_M / _topViewHorizontalCameraShrinkAmount /
                            VerticalSegmentCount; //divide horizonatal camera shrink amount by distance from ball to set label size
            }
            else
            {
                labelSize = cameraDimensions.y / VerticalSegmentCount;
            }

            for (int i = 0; i < TopLabelsHorizontalCount; i++)
            {
                float positionY = labelSize * (i + 1);
                var measurementLabel = GetRoundedMeasurementLabel(positionY, _unitSystem);
                var corrected = CorrectTranslation(measurementLabel);
                _topLabelsHorizontal[i] = corrected;
            }
        }

        /// <summary>
        /// For each group of at least three shots, draws a cross of two two-point lines in the
        /// group color at the calculator's average endpoint. Each arm reaches
        /// _averagePointLengthPercent times the orthographic size from the center, so the cross
        /// grows with the camera size.
        /// </summary>
        private void DrawAveragePoints(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float orthographicSize)
        {
            if (shotGroupsForComparison.ShotGroups == null)
            {
                return;
            }

            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; ++i)
            {
                if (shotGroupsForComparison.ShotGroups[i].Shots.Count < 3)
                {
                    continue;
                }

                var averagePoint =
                    _ellipseCalculator.GetAverageEndpoint(shotGroupsForComparison.ShotGroups[i], out var clubPoints);
                // The height is set one unit below _cameraDistance, whatever the calculator
                // returned for y.
                averagePoint.y = _cameraDistance - 1;

                var averagePointCrossLineTopZ = averagePoint -
                                                (Vector3.forward * _averagePointLengthPercent * orthographicSize);
                var averagePointCrossLineBottomZ = averagePoint +
                                                   (Vector3.forward * _averagePointLengthPercent * orthographicSize);
                var averagePointCrossLineLeftX = averagePoint -
                                                 (Vector3.right * _averagePointLengthPercent * orthographicSize);
                var averagePointCrossLineRightX = averagePoint +
                                                  (Vector3.right * _averagePointLengthPercent * orthographicSize);

                var topToBottom = new[] {averagePointCrossLineTopZ, averagePointCrossLineBottomZ};
                var leftToRight = new[] {averagePointCrossLineLeftX, averagePointCrossLineRightX};
                Vector3[][] directions = {topToBottom, leftToRight};
                for (int j = 0; j < 2; ++j)
                {
                    var crossLine = Instantiate(_linePrefab, _lineParentTopView, true);
                    crossLine.name = AverageEndpointName;
                    crossLine.layer = FlightViewToReportsLayer;
                    var lineRenderer = crossLine.GetComponent<LineRenderer>();
                    lineRenderer.startWidth = orthographicSize * _dottedLineWidthPercentage * OrthoMultiplier;
                    lineRenderer.endWidth = orthographicSize * _dottedLineWidthPercentage * OrthoMultiplier;
                    lineRenderer.positionCount = 2;
                    lineRenderer.SetPositions(directions[j]);

                    lineRenderer.material.SetColor(ShaderBaseColorName, ((Color) shotGroupsForComparison.ShotGroups[i].Color)
                        .linear);
                }
            }
        }

        private void ClearLabels()
        {
            // Runs before the Open*View methods because the label methods index into these arrays
            // without allocating them.
            _sideLabelsHorizontal = new string[SideLabelsHorizontalCount];
            _sideLabelsVertical = new string[SideLabelsVerticalCount];
            _topLabelsHorizontal = new string[TopLabelsHorizontalCount];
            _topLabelsVertical = new string[TopLabelsVerticalCount];
        }

        /// <summary>
        /// Finds the shot whose trajectory needs the most room in the side view. Missing or empty
        /// groups give null and Horizontal. With ShotType.Single only the active shot is scored;
        /// otherwise every shot in every group is.
        /// </summary>
        private PerformanceShot GetOutlierShotForSideView(
            ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float panelAspectRatio,
            out Axis stretchingAxis)
        {
            PerformanceShot outlierShot = null;

            if (shotGroupsForComparison.ShotGroups == null ||
                shotGroupsForComparison.ShotGroups.Count == 0)
            {
                stretchingAxis = Axis.Horizontal;
                return null;
            }

            float highestRatio = float.MinValue;

            float lowestZValue = _originPoint.z;

            PerformanceShot activeShot = _dataSystemFacade.GetActiveShot();

            stretchingAxis = Axis.Horizontal;

            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; ++i)
            {
                for (int j = 0; j < shotGroupsForComparison.ShotGroups[i].Shots.Count; ++j)
                {
                    PerformanceShot shotAtCurrentIndex = shotGroupsForComparison.ShotGroups[i].Shots[j];
                    bool shotIndexEqualsLastCarry = activeShot == shotGroupsForComparison.ShotGroups[i].Shots[j];

                    if (_savedConfiguration.ShotType != ShotType.Single || shotIndexEqualsLastCarry)
                        CheckShotSkewSideView(shotAtCurrentIndex, panelAspectRatio, lowestZValue, ref highestRatio,
                            ref stretchingAxis, ref outlierShot);
                }
            }

            return outlierShot;
        }

        /// <summary>
        /// Same selection for the top view, but it measures from BaseOriginPoint directly instead
        /// of _originPoint.
        /// </summary>
        private PerformanceShot GetOutlierShotForTopView(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison,
            float panelAspectRatio, out Axis stretchingAxis)
        {
            PerformanceShot outlierShot = null;

            if (shotGroupsForComparison.ShotGroups == null ||
                shotGroupsForComparison.ShotGroups.Count == 0)
            {
                stretchingAxis = Axis.Horizontal;
                return null;
            }

            PerformanceShot activeShot = _dataSystemFacade.GetActiveShot();
            float highestRatio = float.MinValue;

            // Avoid null
            if (shotGroupsForComparison.ShotGroups?.Count > 0)
            {
                if (shotGroupsForComparison.ShotGroups?[0].Shots.Count > 0)
                {
                    GetExtremeShotPosition(shotGroupsForComparison.ShotGroups[0].Shots[0],
                        Axis.Horizontal, false, true);
                }
            }

            stretchingAxis = Axis.Horizontal;

            for (int i = 0; i < shotGroupsForComparison.ShotGroups.Count; ++i)
            {
                for (int j = 0; j < shotGroupsForComparison.ShotGroups[i].Shots.Count; ++j)
                {
                    PerformanceShot shotAtCurrentIndex = shotGroupsForComparison.ShotGroups[i].Shots[j];
                    bool shotIndexEqualsLastCarry = activeShot == shotGroupsForComparison.ShotGroups[i].Shots[j];

                    if (_savedConfiguration.ShotType != ShotType.Single || shotIndexEqualsLastCarry)
                        CheckShotSkewTopView(shotAtCurrentIndex, panelAspectRatio, BaseOriginPoint.z, BaseOriginPoint.x,
                            ref highestRatio, ref stretchingAxis, ref outlierShot);
                }
            }

            return outlierShot;
        }

        /// <summary>
        /// Compares downrange reach, divided by the panel aspect so it can be weighed against
        /// height, with the peak height; the larger value becomes the shot's score. Example: a
        /// reach of 200 past the origin at aspect 2 gives 100 against a peak of 30, so the axis is
        /// Horizontal. A shot replaces the current outlier only with a strictly higher score, so
        /// ties keep the earlier shot.
        /// </summary>
        private void CheckShotSkewSideView(PerformanceShot shot, float panelAspectRatio, float lowestXValue,
            ref float highestSkew, ref Axis stretchingAxis, ref PerformanceShot outlierShot)
        {
            var z = (GetExtremeShotPosition(shot, Axis.Horizontal, true) - lowestXValue) * ((1 / panelAspectRatio));
            var y = GetExtremeShotPosition(shot, Axis.Vertical, true);
            var highestSkewingLengthInWorldSpace = Mathf.Max(z, y);

            if (highestSkewingLengthInWorldSpace > highestSkew)
            {
                stretchingAxis = (z > y) ? Axis.Horizontal : Axis.Vertical;
                outlierShot = shot;
                highestSkew = highestSkewingLengthInWorldSpace;
            }
        }

        /// <summary>
        /// The top view divides the reach by twice the aspect and compares it with the largest
        /// lateral distance from lowestXValue. Example: a reach of 200 at aspect 2 gives 50, so a
        /// shot landing 60 to one side scores 60 and stretches vertically.
        /// </summary>
        private void CheckShotSkewTopView(PerformanceShot shot, float panelAspectRatio, float lowestZValue,
            float lowestXValue, ref float highestSkew, ref Axis stretchingAxis, ref PerformanceShot outlierShot)
        {
            var z = (GetExtremeShotPosition(shot, Axis.Horizontal, false) - lowestZValue) *
                    (1 / (panelAspectRatio * 2));
            var x = Mathf.Abs(GetExtremeShotPosition(shot, Axis.Vertical, false) - lowestXValue);
            var xInverse = Mathf.Abs(GetExtremeShotPosition(shot, Axis.Vertical, false, true) - lowestXValue);
            var maxX = Mathf.Max(x, xInverse);
            var highestSkewingLengthInWorldSpace = Mathf.Max(z, maxX);

            if (highestSkewingLengthInWorldSpace > highestSkew)
            {
                stretchingAxis = (z > maxX) ? Axis.Horizontal : Axis.Vertical;
                outlierShot = shot;
                highestSkew = highestSkewingLengthInWorldSpace;
            }
        }

        /// <summary>
        /// Scans the projectile positions along one axis: horizontal reads z, and vertical reads y
        /// in the side view and x in the top view. A null shot or an empty list returns
        /// float.MinValue, or float.MaxValue when lowest is set.
        /// </summary>
        private float GetExtremeShotPosition(PerformanceShot shot, Axis axis, bool isSideView,
            bool lowest = false, float startingPos = LowestTopViewXValue)
        {
            float lowestValue = lowest ? float.MaxValue : float.MinValue;
            float offsetFromStartingCompareValue = float.MinValue;
            float offset = float.MinValue;
            for (int i = 0; i < shot?.ProjectilePositions?.Count; ++i)
            {
                float worldPos = 0f;
                if (axis == Axis.Horizontal)
                {
                    worldPos = shot.ProjectilePositions[i].z;
                }
                else if (isSideView)
                {
                    worldPos = shot.ProjectilePositions[i].y;
                }
                else
                {
                    // Top-view lateral branch: keeps the x farthest from startingPos on either
                    // side, whichever way lowest is set.
                    offset = Mathf.Abs(shot.ProjectilePositions[i].x - startingPos);
                    worldPos = shot.ProjectilePositions[i].x;
                    if (offset > offsetFromStartingCompareValue)
                    {
                        lowestValue = worldPos;
                        offsetFromStartingCompareValue = offset;
                    }
                    continue;
                }

                // Compares magnitudes but stores the signed value; positions equal to
                // _originPoint.x are never recorded.
                if ((Mathf.Abs(worldPos) > lowestValue && !lowest) ||
                    (Mathf.Abs(worldPos) < lowestValue && lowest))
                {
                    if (worldPos != _originPoint.x)
                    {
                        lowestValue = worldPos;
                    }
                }
            }

            return lowestValue;
        }

        /// <summary>
        /// Returns 1 when the shot's offline exceeds the current label step, otherwise a shrink
        /// factor. While the largest offline stays within 30 yards, the step is 10 and the factor
        /// is 1. For a largest offline of 47: ceil(1.7) = 2, so the step is 10 + 20 = 30 and the
        /// factor 1 / 3; a shot 35 yards offline returns 1 and a shot 20 yards offline returns
        /// 0.333.
        /// </summary>
        private float GetOfflineCorrectionFactor(PerformanceShot shot)
        {
            float maxOffline;

            float currentShotOffline =
                    shot.BallData.FlightOfflineDistance_M * UnitLibrary.YDSConversionValue;

            maxOffline = (ServiceLocator.Instance.ComparisonSystem as ComparisonSystem).GetLargestOffline();

            var labelSize = DefaultOfflineLabelJumpSizeYards;
            var clampedScaleFactor = DefaultOfflineScaleFactor;

            if (Math.Abs(maxOffline) > DefaultOfflineSizeThresholdYards)
            {
                labelSize = DefaultOfflineLabelJumpSizeYards + 
                            (float)Math.Ceiling((Math.Abs(maxOffline) - 30) / 10) * 10;
                clampedScaleFactor = 1 / (clampedScaleFactor + (float)Math.Ceiling((Math.Abs(maxOffline) - 30) / 10));
            }

            if (Math.Abs(currentShotOffline) > labelSize)
            {
                return 1;
            }

            return clampedScaleFactor;
        }


        /// <summary>
        /// Checks for current system unit and return the rounded labels
        /// </summary>
        /// <param name="measurementValueMeters"></param>
        /// <param name="unitSystem"></param>
        /// <returns></returns>
        private string GetRoundedMeasurementLabel(float measurementValueMeters, UnitSystem unitSystem)
        {
            // Math.Round uses its default round-half-to-even rule, so 2.5 gives 2.
            // UnitSystem.Imperial converts to yards first; every other system is shown in meters.
            string returnString = "";
            switch (unitSystem)
            {
                case UnitSystem.Imperial:
                    returnString = Math.Round(measurementValueMeters * UnitLibrary.YDSConversionValue)
                        .ToString() + LanguageProcessor.GetString(YardsLabel);
                    break;
                default:
                    returnString = Math.Round(measurementValueMeters).ToString() +
                                   LanguageProcessor.GetString(MetersLabel);
                    break;
            }

            return returnString;
        }
    }
}
