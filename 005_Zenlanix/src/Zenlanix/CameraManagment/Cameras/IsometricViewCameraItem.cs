/*
 * Drives one Unity camera that renders a shot from a back, isometric, overhead or side view. It
 * also moves priority among four Cinemachine virtual cameras (idle, look, follow, roll) while a
 * ball is in flight. Flight start, flight end and shot end notifications from FlightSimulation
 * move priority from look to follow to roll and back to idle. View changes and shot-group
 * comparisons end in ConfigureCamera, which sets a culling mask, sizes and places the camera for
 * the current view type, and raises OnCameraConfigured. Renders are deferred through UniRx timers.
 * Initialize resolves the layer masks, virtual cameras and saved settings that the rest of the
 * class reads, and Dispose detaches the handlers it attached.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Zenlanix.CameraManagment.Data;
using Zenlanix.EventSystem;
using Zenlanix.EnvironmentControl;
using Zenlanix.Extensions;
using Zenlanix.Flight;

using Zenlanix.DataStructures.Shot;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Cinemachine;

using Zenlanix.ShotProcessing;
using DataSystem;
using UniRx;
using Zenject;

using Zenlanix.Tools;
using Zenlanix.Repositories;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.CameraManagment.Cameras
{
    /// <summary>
    /// Camera item for the back, isometric, overhead and side shot views. It also switches the chase cameras while the ball is in flight.
    /// </summary>
    public class IsometricViewCameraItem : BaseCameraItem, IShotAnalysis, IIsometricCamera
    {
        /// <summary>
        /// Static, so every instance pushes into and listeners read from the same stream. It emits
        /// each time SwapToIdleCamera hands priority back to the idle virtual camera.
        /// </summary>
        private static Subject<Unit> _onCameraReturnedSubject = new Subject<Unit>();
        public static IObservable<Unit> OnCameraReturnedObservable => _onCameraReturnedSubject.AsObservable();
        /// <summary>
        /// Payload of OnCameraConfigured. The orthographic size is read from the camera after the
        /// view handler has run, and carry is the value the handler received, which may already be
        /// snapped to a zoom level.
        /// </summary>
        public class OnCameraConfiguredEventArgs : EventArgs
        {
            public OnCameraConfiguredEventArgs(UnityEngine.Camera camera, float orthographicSize, IsometricViewType isometricViewType, float carry)
            {
                this.camera = camera;
                this.orthographicSize = orthographicSize;
                this.isometricViewType = isometricViewType;
                this.carry = carry;
            }
            public float orthographicSize;
            public IsometricViewType isometricViewType;
            public float carry;
            public UnityEngine.Camera camera;
        }

        /// <summary>
        /// Created when the item is constructed. Initialize renames it, and the isometric view
        /// moves it to whichever report anchor was chosen.
        /// </summary>
        private GameObject _tempAnchor = new GameObject();
        /// <summary>
        /// Carry used when nothing larger is known, both at Initialize and when every compared shot
        /// has zero carry. It is also the divisor for the overhead field-of-view blend: a size of
        /// 450 reaches the top of that blend.
        /// </summary>
        private const float DefaultMaxCarry = 450f;
        /// <summary>
        /// Scale factor in the focus-distance formula. A value below 1 brings the camera closer
        /// than a view that exactly fits the object.
        /// </summary>
        private const float OffsetDistanceControl = 0.7f;
        /// <summary>
        /// Thresholds for the isometric view: under 50 uses the super-small anchor, under 100 the
        /// small one, under 175 and under 250 the medium one, and anything else the big one.
        /// StrangeCarryValueCalculator uses the 50, 100 and 250 steps.
        /// </summary>
        private const float ViewIsometricCarry1 = 50f; // carry distance 
        private const float ViewIsometricCarry2 = 100f; // carry distance 
        private const float ViewIsometricCarry3 = 175f; // carry distance 
        private const float ViewIsometricCarry4 = 250f; // carry distance 
        /// <summary>
        /// Field of view for each carry band of the isometric view, matched to the thresholds
        /// above. The Start value (40) applies when carry is 250 or more.
        /// </summary>
        private const float ViewIsometricFieldOfView1 = 25f;
        private const float ViewIsometricFieldOfView2 = 27f;
        private const float ViewIsometricFieldOfView3 = 30f;
        private const float ViewIsometricFieldOfView4 = 35f;
        private const float ViewIsometricFieldOfViewStart = 40f;
        /// <summary>
        /// Overhead sizing rounds carry up to the next multiple of this step, and always adds a
        /// step even for exact multiples.
        /// </summary>
        private const float ViewOverheadRoundUpToNearest = 50f;
        private const float ViewOverheadMaxCarryModifier = 0.3f;
        /// <summary>
        /// Subtracted from the overhead camera's z before the shot offset is added.
        /// </summary>
        private const float ViewOverheadDistanceBehindBallToShow = 3f; // always show a little bit behind the ball        
        private const float ViewOverheadFixCamPosY = 100f;
        /// <summary>
        /// The side view's horizontal extent is this value plus the rounded carry plus
        /// ViewSideHorizOrthographicSizeExtra.
        /// </summary>
        private const float ViewSideDistanceBehindBallToShow = 10f; // always show a little bit behind the ball        
        private const float ViewSideRoundUpToNearest = 25f; 
        private const float ViewSideHorizOrthographicSizeExtra = 10f;
        /// <summary>
        /// Applied to half of the shot's z span to move the side camera along x. Without a shot,
        /// 0.4 × carry + 5 is used instead.
        /// </summary>
        private const float ViewSideCamPosXShotCoof = 1.3f;
        private const float ViewSideCamPosXCoof = 0.4f; // position on x axis offset to tee marker        
        private const float ViewSideCamPosXExtra = 5f; // position on x axis offset to tee marker        
        /// <summary>
        /// Floor for the side camera's height. When the vertical size passes ViewSideMaxCamSize,
        /// the height is also lowered by ViewSideMaxCamSizeDelta.
        /// </summary>
        private const float ViewSideMinY = 20f;
        private const float ViewSideMaxCamSize = 100f;
        private const float ViewSideMaxCamSizeDelta = 20f;
        /// <summary>
        /// World-space box that the side camera position is clamped into on x and z.
        /// </summary>
        private const float ViewSideMinX = 473f; // min position on x axis needed                
        private const float ViewSideMaxX = 620f; // max position on x axis needed                
        private const float ViewSideMaxZ = 472f; // max position on z axis needed                
        private const float ViewSideMinZ = 283f; // min position on z axis needed                                
        private const float ViewSideGeneratingReportFov = 80f;
        /// <summary>
        /// Back-view z is interpolated from 216 at ball height 0 toward 160 at height 50. The value
        /// is not clamped, so a 60 m apex gives 216 − 56 × 1.2 = 148.8.
        /// </summary>
        private const float ViewBackCamPosMinZ = 216f;
        private const float ViewBackCamPosMaxZ = 160f;
        private const float ViewBackCamHeightMax = 50f;
        private const float ViewBackCamPosYStart = 4f; // camera height move it here
        private const float ViewBackCamPosXStart = 430f; // back view cam x position
        /// <summary>
        /// Field of view for the back view, both for immediate report placement and for tweened
        /// placement.
        /// </summary>
        private const float ViewBackCamStartFov = 60f; // start fov
        private const float CameraStartPositionZ = 230f;
        private const float CameraStartCoof = 0.65f;
        private const float CameraFovCoof = 5f;
        private const float OrthTweenFovCoof = 1.8f;

        /// <summary>
        /// Multiplies the extent chosen in UpdateCameraMove before it becomes a focus distance. For
        /// example, an extent of 80 becomes 100.
        /// </summary>
        private const float CameraOffsetCoof = 1.25f;

        private const float ImperialScaleValue = 0.9144f;
        private const float MetricScaleValue = 1f;
        /// <summary>
        /// Lowest y the back view may be placed at in LimitPositionByViewType.
        /// </summary>
        const float MinimumCameraPositionY = 1f;

        /// <summary>
        /// Default delay for Render. It is also the duration of the side view's extra DORotate and
        /// the pause before ToggleCamera clears its handle.
        /// </summary>
        private const float CameraResetTime = 0.1f;

        /// <summary>
        /// Added to the side camera's x after the bounds-based position is computed in
        /// UpdateCameraMove. The Y value replaces the side camera's height in
        /// LimitViewTypeSidePosition and in report placement.
        /// </summary>
        private const float SideViewOffsetX = 50f;
        private const float SideViewOffsetY = 7.50f;
        /// <summary>
        /// Extra z added to the overhead camera only when a report is being generated.
        /// </summary>
        private const float ReportsOverheadCamOffsetZ = 50f;

       
        /// <summary>
        /// Each field holds a one-bit culling mask built in Initialize from the layer name below.
        /// The fields are then OR-ed together per view and mode in SetCameraLayerMask.
        /// </summary>
        private int _dispersionCircleOverlayLayer;
        private int _distanceOverlayLayer;
        private int _curveOverlayLayer;
        private int _apexGridOverlayLayer;
        private int _offlineOverlayLayer;
        private int _ballTracerLineLayer;
        private int _isometricViewSideLayer;
        private int _defaultLayer;
        private int _hittingViewLayer;
        private int _geometryLayer;
        private int _receiveLightLayer;
        private int _display1Layer;
        private const string AnchorName = "TempCameraAnchor";
        private const string IsometricViewSideLayerName = "IsometricViewSide";
        private const string ImperialSuffix = "yds";
        private const string DefaultLayerName = "Default";
        private const string HittingViewLayerName = "HittingView";
        private const string GeometryLayerName = "Geometry";
        private const string ReceiveLightLayerName = "ReceiveLight";
        private const string Display1LayerName = "Display1";
        private const string DispersionOverlayLayerName = "DispersionOverlayLayer";
        private const string DistanceOverlayLayerName = "DistanceOverlayLayer";
        private const string CurveOverlayLayerName = "CurveOverlayLayer";
        private const string ApexGridLayerName = "ApexGridOverlayLayer";
        private const string OfflineOverlayLayerName = "OfflineOverlayLayer";
        private const string BallTracerLineLayerName = "BallTracerLine";
        /// <summary>
        /// Speed below which BallHasStoppedRolling treats the projectile rigidbody as stopped.
        /// </summary>
        private const float MagnitudeForBallLanding = 0.1f;
        /// <summary>
        /// MinCarryLimit and MidCarryLimit bound the first two isometric bands. The Value constants
        /// are what StrangeCarryValueCalculator returns for each carry band.
        /// </summary>
        private const int MaxCarryLimit = 250;
        private const int MinCarryLimit = 50;
        private const int MidCarryLimit = 100;
        private const int DefaultCarryValue = 110;
        private const int MinCarryValue = 20;
        private const int MidCarryValue = 35;
        private const int MaxCarryValue = 70;
        /// <summary>
        /// MaxFov is the upper end of the overhead field-of-view blend.
        /// </summary>
        private const int MinFov = 35;
        private const int MaxFov = 120;
        private const int DiameterScaler = 2;
        private const int BallLandingDelaySecs = 5;
        /// <summary>
        /// Cinemachine makes the highest-priority active virtual camera live. Each Swap method
        /// therefore raises exactly one camera to 11 and drops the other three to 10.
        /// </summary>
        private const int CameraDisabledPriority = 10;
        private const int CameraEnabledPriority = 11;

        /// <summary>
        /// Exposes the look virtual camera assigned in Initialize.
        /// </summary>
        public Cinemachine.CinemachineVirtualCamera VirtualCameraLook
        {
            get
            {
                return _virtualCameraLook;
            }              
        }
        public Cinemachine.CinemachineVirtualCamera VirtualCameraIdle
        {
            get
            {
                return _virtualCameraIdle;
            }
        }

        /// <summary>
        /// Settable from outside, but its getter is private.
        /// </summary>
        public bool IsRecovering
        {
            private get
            {
                return _isRecovering;
            }
            set
            {
                _isRecovering = value;
            }
        }

        /// <summary>
        /// Backs the same field that SetChaseFeature writes from the OnActivateChaseForMainScreen
        /// event. When false, flights stay on the look camera and never move to follow or roll, and
        /// BlockRenderWhileShowChaseCamera keeps rendering the main camera.
        /// </summary>
        public bool IsChaseCamEnabledForDisplay1
        {
            private get
            {
                return _isChaseCamEnabledForDisplay1;
            }
            set
            {
                _isChaseCamEnabledForDisplay1 = value;
            }
        }
        /// <summary>
        /// Only BlockRenderWhileShowChaseCamera writes this. SetCameraType and the delayed render
        /// read it to skip work while a flight is shown by the chase cameras.
        /// </summary>
        public bool IsOnFlight
        {
            get
            {
                return _isOnFlight;
            }
            private set
            {
                _isOnFlight = value;
            }
        }
        /// <summary>
        /// Set by the tween paths. Only SetCameraPositions clears it, when a position is applied
        /// immediately.
        /// </summary>
        public bool IsTweeningCamera
        {
            get
            {
                return _isTweeningCamera;
            }
            private set 
            {
                _isTweeningCamera = value;
            }
        }
        /// <summary>
        /// Gates the target-mode block in ConfigureCamera. Defaults to on.
        /// </summary>
        public bool TargetModeIsOn
        {
            private get
            {
                return _targetModeIsOn;
            }
            set
            {
                _targetModeIsOn = value;
            }
        }

        //chase camera
        private Cinemachine.CinemachineVirtualCamera _virtualCameraLook;
        /// <summary>
        /// Follow is fetched as the air-follow camera and roll as the ground-follow camera.
        /// Initialize reparents them next to the main camera.
        /// </summary>
        private Cinemachine.CinemachineVirtualCamera _virtualCameraFollow;
        private Cinemachine.CinemachineVirtualCamera _virtualCameraIdle;
        private Cinemachine.CinemachineVirtualCamera _virtualCameraRoll;
        /// <summary>
        /// Handle of the first ToggleCamera coroutine started by EnableCameraUntil. It is cleared
        /// when that coroutine reaches its end.
        /// </summary>
        private Coroutine _cameraRenderCoroutine;
        private DisplaySettingsController _displaySettingsController;
        /// <summary>
        /// Taken from the transform sent with OnFlightSimulatorInit. BallHasStoppedRolling reads
        /// its velocity.
        /// </summary>
        private Rigidbody _physicsProjectileRigidbody;
        private EnvironmentController _environmentController = null;

        //chase camera
        private IsoConfig _isoConfig = null;
        /// <summary>
        /// Loaded in Initialize or SetSaveDataModel. SelectNext/PreviousCameraType write the chosen
        /// angle into the config and save it as JSON.
        /// </summary>
        private IsoConfigDataModel _isoConfigDataModel = null;
        private SettingsDataModel _settingsDataModel = null;
        /// <summary>
        /// Transform sent by OnFlightSimulatorInit. The look, follow and roll cameras all aim at
        /// it.
        /// </summary>
        private Transform _isoCinemachineTarget;
        private Transform _lookChaseTarget;
        /// <summary>
        /// Holds the three FlightSimulation subscriptions made in the injected constructor. Dispose
        /// ends them.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Kept so that a new placement can kill the running tweens before starting others. Without
        /// that, two tweens would fight over the same transform.
        /// </summary>
        private TweenerCore<Vector3, Vector3, VectorOptions> _moveTween;
        private TweenerCore<Quaternion, Vector3, QuaternionOptions> _rotateTween;
        private TweenerCore<float, float, FloatOptions> _viewTween;
        private TweenerCore<float, float, FloatOptions> _orthTween;

        /// <summary>
        /// Base point for every view calculation. Each use copies this struct into a local before
        /// modifying it.
        /// </summary>
        private Vector3 _cameraBallTargetStartPos = new Vector3(ViewBackCamPosXStart, 0f, 245f);
        private Vector3 _desiredBackCameraRotation = new Vector3(-2, 0f, 0f);
        private Vector3 _desiredOverheadCameraRotation = new Vector3(90f, -90f, 0f);
        /// <summary>
        /// Fixed position used by the back view. SetSfeCameraPosition and UpdateCameraMove both
        /// place the camera exactly here.
        /// </summary>
        private Vector3 _sfeComparePosition = new Vector3(ViewBackCamPosXStart, 0, 245f);
        /// <summary>
        /// Fixed rotation for the side view. Both the tween target and LimitPositionByViewType
        /// force it.
        /// </summary>
        private readonly Vector3 _sideViewRotation = new Vector3(-10, -90, 0);

        /// <summary>
        /// Starts as Back. SetSaveDataModel replaces it with the saved angle, and the Select
        /// methods cycle it.
        /// </summary>
        private IsometricViewType _currentViewType = IsometricViewType.Back;
        private bool _overShot = false;
        private bool _isUsingZoomLevels = false;
        private bool _isRecovering = false;
        private bool _isChaseCamEnabledForDisplay1 = false;
        private bool _isOnFlight = false;
        private bool _isTweeningCamera = false;
        /// <summary>
        /// Shot of the latest flight start. The flight-end and shot-end handlers compare Guid
        /// against it, and the delayed follow switch compares the reference.
        /// </summary>
        private IShot _currentShot = null;
        private bool _ballRecentlyLanded = false;
        private bool _hasStartedFollowCam = false;
        private bool _isBallRolling = false;
        /// <summary>
        /// Last carry passed to ConfigureCamera or computed for a comparison. SetCameraType
        /// reconfigures with it when only the view changes.
        /// </summary>
        private float _lastCarryValue = 0f;
        
        private bool _onGround = true;
        private bool _isInChaseMode = false;
        /// <summary>
        /// Chooses between the timed and zero-time branches in the view handlers. UpdateCameraMove
        /// then sets its own time to 0 before creating the tweens.
        /// </summary>
        private bool _isUsingTweening = true;
        private bool _isForceUpdate = true;
        private bool _targetModeIsOn = true;

        /// <summary>
        /// When true, the next deferred render first shows the environment and renders at once. The
        /// flag is cleared after the delayed render.
        /// </summary>
        public bool IsUpdateView = false;
        /// <summary>
        /// Near clip plane captured from the camera. UpdateCameraMove tweens back to it on every
        /// placement.
        /// </summary>
        private float _nearClipPlaneStart;
        // zoom levels
        private float[] _isometricZoomLevels = new float[] { 100, 150, 200, 300 };
        /// <summary>
        /// Zoom-level tables for the isometric, side and overhead views, each in ascending order.
        /// GetMaxCarryLevelFromZoom returns the first entry that is at least the carry.
        /// </summary>
        private float[] _sideZoomLevels = new float[] { 81, 100, 150, 200, 300 };
        private float[] _topZoomLevels = new float[] { 81, 100, 150, 200, 300 };
        private IIsometricViewCameraItemDataSource _dataSource;
        private IsometricViewOverlayComponent _isometricViewOverlayComponent;
        private DataSystemFacade _dataSystemFacade;
        private IGenericSessionDataSource _sessionDataSource;
        

        /// <summary>
        /// Injection constructor: it stores the services, asks for the overlay component, and
        /// subscribes to flight events. It does not assign _camera or call Initialize.
        /// </summary>
        [Inject]
        public IsometricViewCameraItem(DisplaySettingsController displaySettingsController, EnvironmentController environmentController, IIsometricViewCameraItemDataSource dataSource, InjectionCoordinator injectionCoordinator, DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource )
        {
            _displaySettingsController = displaySettingsController;
            _environmentController = environmentController;
            _dataSource = dataSource;
            _dataSystemFacade = dataSystemFacade;
            _sessionDataSource = sessionDataSource; 

            // The overlay component arrives later through the Injection callback, so it may still
            // be null right after construction.
            injectionCoordinator.Inject<IsometricViewOverlayComponent>(Injection);

            // Flight start, flight end and shot end drive the look → follow → roll → idle sequence
            // of the virtual cameras.
            FlightSimulation.OnFlightStartedObservable.Subscribe(OnFlightStart).AddTo(_disposables);
        
            FlightSimulation.OnFlightEndedObservable.Subscribe(OnFlightEnd).AddTo(_disposables);
            FlightSimulation.OnShotEndedObservable.Subscribe(OnShotEnd).AddTo(_disposables);
        
        }
        
        private void Injection(IsometricViewOverlayComponent isometricViewOverlayComponent)
        {
            _isometricViewOverlayComponent = isometricViewOverlayComponent;
        }
               
        /// <summary>
        /// Camera constructor: it captures the camera's near clip plane and target texture, then
        /// runs Initialize. A null camera is only logged, which leaves the item uninitialized.
        /// </summary>
        public IsometricViewCameraItem(UnityEngine.Camera cameraObject)
        {
            if (cameraObject != null)
            {
                _camera = cameraObject;
                _nearClipPlaneStart = _camera.nearClipPlane;
                _renderTexture = _camera.targetTexture;

                Initialize();
            }
            else
            {
                Logger.LogError("Camera is null in IsometricViewCameraItem");
            }
        }

        public override void Initialize()
        {
            // NameToLayer returns −1 for an undefined name. C# masks the shift count to five bits,
            // so 1 << −1 becomes the sign bit rather than zero.
            _dispersionCircleOverlayLayer = 1 << LayerMask.NameToLayer(DispersionOverlayLayerName);
            _distanceOverlayLayer = 1 << LayerMask.NameToLayer(DistanceOverlayLayerName);
            _curveOverlayLayer = 1 << LayerMask.NameToLayer(CurveOverlayLayerName);
            _offlineOverlayLayer = 1 << LayerMask.NameToLayer(OfflineOverlayLayerName);
            _apexGridOverlayLayer = 1 << LayerMask.NameToLayer(ApexGridLayerName);
            _ballTracerLineLayer = 1 << LayerMask.NameToLayer(BallTracerLineLayerName);
            _defaultLayer = 1 << LayerMask.NameToLayer(DefaultLayerName);
            _isometricViewSideLayer = 1 << LayerMask.NameToLayer(IsometricViewSideLayerName);
            _hittingViewLayer = 1 << LayerMask.NameToLayer(HittingViewLayerName);
            _geometryLayer = 1 << LayerMask.NameToLayer(GeometryLayerName);
            _receiveLightLayer = 1 << LayerMask.NameToLayer(ReceiveLightLayerName);
            _display1Layer = 1 << LayerMask.NameToLayer(Display1LayerName);

            // Initialize expects this component on the camera. Its four getters supply the virtual
            // cameras used by every Swap method.
            ChaseCameraVirtualCameraData chaseCameraVirtualCameraData = _camera.GetComponent<ChaseCameraVirtualCameraData>();

            // Uses the current view type, still Back here, to choose the culling mask.
            SetCameraLayerMask(CameraMask.Default);

            _virtualCameraIdle = chaseCameraVirtualCameraData.GetIdleCamera();
            _virtualCameraLook = chaseCameraVirtualCameraData.GetLookCamera();
            _virtualCameraFollow = chaseCameraVirtualCameraData.GetAirFollowCamera();
            _virtualCameraRoll = chaseCameraVirtualCameraData.GetGroundFollowCamera();

            // The four virtual cameras are moved under the main camera's parent, so they share its
            // transform hierarchy.
            Transform parent = _camera.transform.parent;
            _virtualCameraIdle.transform.SetParent(parent);
            _virtualCameraLook.transform.SetParent(parent);
            _virtualCameraFollow.transform.SetParent(parent);
            _virtualCameraRoll.transform.SetParent(parent);

            // Only the idle camera's priority is set here; the other three keep whatever priority
            // they already had.
            _virtualCameraIdle.Priority = CameraEnabledPriority;

            _nearClipPlaneStart = _camera.nearClipPlane;
            _renderTexture = _camera.targetTexture;

            _tempAnchor.name = AnchorName;

            SetBackgroundColorToWhite();

            // The settings model is needed later by ToggleCamera, which reads
            // chaseCameraForMainScreen.
            SaveDataModel isoConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

            if (isoConfigDataModel != null)
            {
                _isoConfigDataModel = isoConfigDataModel as IsoConfigDataModel;
                // The saved angle is not applied here: the view is forced to Back.
                // SetSaveDataModel, by contrast, adopts the saved angle.
                _isoConfig = _isoConfigDataModel.GetIsoConfig("");
                _currentViewType = IsometricViewType.Back;
            }
            // Returns immediately if no cameras controller is assigned, since ConfigureCamera
            // checks for that first.
            ConfigureCamera(DefaultMaxCarry);
            // Dispose removes the same six handlers, so the two lists must stay in step.
            EventManager.Instance.GetEvent<SetSfeCameraPositionEvent>().simpleEvent += SetSfeCameraPosition;
            EventManager.Instance.GetEvent<OnFlightSimulatorInit>().objectEvent += SetRigidBodyTarget;
            EventManager.Instance.GetEvent<OnFlightSimulatorInit>().gameObjectEvent += SetLookFollowTarget;
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent += SetChaseFeature;
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += SetCameraCompareMode;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += ReturnToIdleCamera;
            _camera.Reset();
        }

        public override void Dispose()
        {
            EventManager.Instance.GetEvent<SetSfeCameraPositionEvent>().simpleEvent -= SetSfeCameraPosition;
            EventManager.Instance.GetEvent<OnFlightSimulatorInit>().objectEvent -= SetRigidBodyTarget;
            EventManager.Instance.GetEvent<OnFlightSimulatorInit>().gameObjectEvent -= SetLookFollowTarget;
            EventManager.Instance.GetEvent<OnActivateChaseForMainScreen>().boolEvent -= SetChaseFeature;
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= SetCameraCompareMode;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= ReturnToIdleCamera;
            
            _disposables?.Dispose();
        }
        /// <summary>
        /// With chase enabled and a non-back view, the main camera is disabled during flight and
        /// rendered once otherwise. In the back view only the flight flag is recorded. With chase
        /// disabled, the flag is cleared and the camera renders.
        /// </summary>
        public void BlockRenderWhileShowChaseCamera(bool isOnFlight)
        {
            if (_isChaseCamEnabledForDisplay1)
            {
                _isOnFlight = isOnFlight;

                if (_currentViewType != IsometricViewType.Back)
                {
                    if (isOnFlight == true)
                    {
                        _camera.enabled = false;
                    }
                    else
                    {
                        _camera.Render();
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                _isOnFlight = false;
                _camera.Render();
            }         
        }

        /// <summary>
        /// If a previous shot was still in chase mode, priority is first returned to idle, which
        /// also emits the returned-camera notification. The look camera then always takes over. The
        /// follow camera is scheduled only when chase is enabled.
        /// </summary>
        private void OnFlightStart(IShot model)
        {
            if(_currentShot != null && _isInChaseMode)            
                SwapToIdleCamera();            

            _isInChaseMode = true;
            _onGround = false;
            _hasStartedFollowCam = false;
            _isBallRolling = false;
            _currentShot = model;
            SwapToLookCamera();
            if(!_isChaseCamEnabledForDisplay1 )
                return;
            
            // Half a second later the follow camera starts, but only if no newer flight has
            // replaced _currentShot in the meantime.
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ => {
                if (model != _currentShot)                
                    return;                
                StartFollowCamera();
            });
        }
        private void StartFollowCamera()
        {
            SwapToFollowCamera();
            _hasStartedFollowCam = true;
        }
        /// <summary>
        /// Expects OnFlightStart to have set _currentShot. Notifications for any other shot Guid
        /// are ignored.
        /// </summary>
        private void OnFlightEnd(IShot model)
        {
            if (model.Guid != _currentShot.Guid)
                return;

            _onGround = true;  
            _isBallRolling = true;
            if(!_isChaseCamEnabledForDisplay1)
                return;

            this.SwapToRollCamera();
        }

        /// <summary>
        /// The rolling flag is cleared before the Guid check, so any shot's end clears it. Only the
        /// current shot schedules the return to idle, 500 ms later and regardless of the chase
        /// setting.
        /// </summary>
        private void OnShotEnd(IShot model)
        {
            _isBallRolling = false;

            if (model.Guid != _currentShot.Guid)
                return;

            Observable.Timer(TimeSpan.FromMilliseconds(500)).Subscribe(_ => SwapToIdleCamera());
        }

        /// <summary>
        /// Switches the camera's output between the report texture and the normal isometric texture
        /// held by the controller's camera data.
        /// </summary>
        public void SwitchReportRenderTexture(bool isReportTexture)
        {            
            if (isReportTexture)
            {                
                _camera.targetTexture = _camerasController.IsometricCametaData.ReportsRenderTexture;
            } else
            {
                _camera.targetTexture = _camerasController.IsometricCametaData.IsometricRenderTexture;
            }
        }       

        /// <summary>
        /// Skipped in the menu state. Otherwise it finds the largest carry across all groups, with
        /// empty groups and shots without ball data counting as 0. The selected shot may raise that
        /// value. The result is stored for the next view change, and a render is queued with no
        /// delay.
        /// </summary>
        public override void HandleComparisonOfShotGroups(Zenlanix.DataStructures.Shot.ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            if(ServiceLocator.Instance.AppWorkflowManager != null && ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.AppMenuState>())
                return;

            float maxCarry = 0f;
            if (shotGroupsForComparison.ShotGroups.Count > 0)
            {
                // Max throws on an empty sequence, which is why the Count checks guard both the
                // outer and the inner Max.
                maxCarry = shotGroupsForComparison.ShotGroups.Max(group =>                    
                    group.Shots.Count > 0 ? group.Shots.Max(shot => shot.BallData != null ? shot.BallData.FlightCarryDistance_M : 0) : 0                    
                );

                var maxHeight = shotGroupsForComparison.ShotGroups.Max(group => 
                    group.Shots.Count > 0 ? group.Shots.Max(shot => shot.BallData != null ? shot.BallData.FlightMaxHeight_M : 0) : 0
                );
                
                var enabledTargetModeGroups = shotGroupsForComparison.ShotGroups.Where(group => group.IsTargetMode).ToList();
                if (enabledTargetModeGroups.Count > 0)
                {
                    enabledTargetModeGroups.ForEach(group =>
                    {
                        if (LineRenderingSystem.GeneratingReport)
                        {
                            if (shotGroupsForComparison.ShotGroups.Count == 1)
                            {
                                var shot = group.Shots[0];
                                var currentGroupScale = group.Name.Contains(ImperialSuffix) ? ImperialScaleValue : MetricScaleValue;
                                var targetRadius = shot.TargetRadius;                                
                                var greenPosition = ServiceLocator.Instance.TargetModeManager.TargetModeGreenController.GreenPosition;
                            }
                        }
                        else
                        {
                            var selectedShot = shotGroupsForComparison.SelectedShot;
                        }
                    });
                }

            }

            // SelectedShot.Shot may be null, but a non-null shot is expected to carry BallData.
            var activeShot = shotGroupsForComparison.SelectedShot.Shot;
            if (activeShot != null && activeShot.BallData.FlightCarryDistance_M > maxCarry)
            {
                maxCarry = shotGroupsForComparison.SelectedShot.Shot.BallData.FlightCarryDistance_M;
                var maxHeightShotGroup = shotGroupsForComparison.SelectedShot.Shot.BallData.FlightMaxHeight_M;            
            }

            // If every carry was zero, for example a comparison with no shots, the default of 450
            // is used.
            maxCarry = maxCarry == 0 ? DefaultMaxCarry : maxCarry;
            _lastCarryValue = maxCarry;

            Render(0f);           
        }
        

        /// <summary>
        /// Back returns 30 at once. Other views take the largest carry over every shot in every
        /// group, enabled or not, and the selected shot, then map it. For example, a 120 m maximum
        /// with zoom levels off maps to 70.
        /// </summary>
        public float GetOrthographicSize(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            float maxCarry = 0;

            if (_currentViewType == IsometricViewType.Back)
            {
                return ViewIsometricFieldOfView3;
            }

            for (int index = 0; index < shotGroupsForComparison.ShotGroups.Count; index++)
            {
                ShotGroup shotGroup = shotGroupsForComparison.ShotGroups[index];
                for (int indexShot = 0; indexShot < shotGroup.Shots.Count; indexShot++)
                {
                    if (shotGroup.Shots[indexShot].BallData.FlightCarryDistance_M > maxCarry)
                    {
                        maxCarry = shotGroup.Shots[indexShot].BallData.FlightCarryDistance_M;
                    }
                }
            }

            var activeShot = shotGroupsForComparison.SelectedShot.Shot;

            if (activeShot != null && activeShot.BallData.FlightCarryDistance_M > maxCarry)
            {
                maxCarry = shotGroupsForComparison.SelectedShot.Shot.BallData.FlightCarryDistance_M;
            }

            return CalculateOrthographicSize(maxCarry);
        }

        /// <summary>
        /// Sets the view and reconfigures the camera using the last known carry.
        /// </summary>
        public void SetCamera(IsometricViewType type)
        {
            _currentViewType = type;
            SetCameraType(_currentViewType);
        }

        /// <summary>
        /// Renders after the delay. It does not recompute the camera placement.
        /// </summary>
        public override void Render(float delay = CameraResetTime)
        {
            DelayRenderCameraWithObservable(delay);
        }

        /// <summary>
        /// When a ToggleCamera coroutine is already tracked, another one is started without
        /// replacing the handle. Each runs until its own condition is met.
        /// </summary>
        public void EnableCameraUntil(Func<bool> checkFlight)
        {
            if (_cameraRenderCoroutine != null)
            {
                _camerasController.IsometricCametaData.StartCoroutine(ToggleCamera(checkFlight));
            }
            else
            {
                _cameraRenderCoroutine = _camerasController.IsometricCametaData.StartCoroutine(ToggleCamera(checkFlight));
            }
        }

        /// <summary>
        /// A unit change only needs a new frame, so the camera placement is left as it is.
        /// </summary>
        public override void RespondToUnitChange(UnitSystem system)
        {
            Render();
        }

        public IsometricViewType GetCameraType()
        {
            return _currentViewType;
        }

        /// <summary>
        /// Cycles through the view types in enum order and wraps from the last one before Num back
        /// to Back. If no config was loaded yet, the saved angle is loaded first, and the step
        /// starts from there. The choice is saved as JSON.
        /// </summary>
        public void SelectNextCameraType()
        {
            if (_isoConfigDataModel == null)
            {
                SetSaveDataModel();
            }

            int newCameraTypeValue = ((int)_currentViewType) + 1;

            if (newCameraTypeValue >= (int)IsometricViewType.Num)
            {
                newCameraTypeValue = (int)IsometricViewType.Back;
            }

            _currentViewType = (IsometricViewType)newCameraTypeValue;

            SetCameraType(_currentViewType);
            _isoConfig.angle = _currentViewType;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_isoConfigDataModel);

            OnIsoCameraChanged?.Invoke(this, _currentViewType);
        }

        /// <summary>
        /// Steps backward and wraps from Back to Side. The new choice is saved the same way but is
        /// not raised again here.
        /// </summary>
        public void SelectPreviousCameraType()
        {
            if (_isoConfigDataModel == null)
            {
                SetSaveDataModel();
            }
            int newCameraTypeValue = ((int)_currentViewType) - 1;

            // The test means "went below Back".
            if (newCameraTypeValue <= (int)IsometricViewType.Back - 1)
            {
                newCameraTypeValue = (int)IsometricViewType.Side;
            }

            _currentViewType = (IsometricViewType)newCameraTypeValue;

            SetCameraType(_currentViewType);
            _isoConfig.angle = _currentViewType;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_isoConfigDataModel);
        }
           

        /// <summary>
        /// Default and CompareMode produce the same layer sets for each view. Isometric shows all
        /// five overlays, Overhead all but the apex grid, Side only the apex grid, and Back none.
        /// ReportMode drops the geometry layer, adds the side-report layer, and omits the curve and
        /// offline overlays.
        /// </summary>
        private void SetCameraLayerMask(CameraMask mask, bool isDTL = false)
        {
            switch (mask)
            {
                case CameraMask.Default:
                    switch (_currentViewType)
                    {
                        case IsometricViewType.Back:
                            _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _ballTracerLineLayer | _display1Layer;
                            break;
                        case IsometricViewType.Isometric:
                            _camera.cullingMask =
                                _defaultLayer |
                                _receiveLightLayer |
                                _hittingViewLayer |
                                _geometryLayer |
                                _ballTracerLineLayer |
                                _display1Layer |
                                _dispersionCircleOverlayLayer |
                                _distanceOverlayLayer |
                                _curveOverlayLayer |
                                _offlineOverlayLayer |
                                _apexGridOverlayLayer;
                            break;
                        case IsometricViewType.Overhead:
                            _camera.cullingMask =
                                _defaultLayer |
                                _receiveLightLayer |
                                _hittingViewLayer |
                                _geometryLayer |
                                _ballTracerLineLayer |
                                _display1Layer |
                                _dispersionCircleOverlayLayer |
                                _distanceOverlayLayer |
                                _curveOverlayLayer |
                                _offlineOverlayLayer;
                            break;
                        case IsometricViewType.Side:
                            _camera.cullingMask =
                                _defaultLayer |
                                _receiveLightLayer |
                                _hittingViewLayer |
                                _geometryLayer |
                                _apexGridOverlayLayer |
                                _ballTracerLineLayer |
                                _display1Layer;
                            break;
                        default:
                            this.Log($"There is no switch handler for {mask}".AsWarning());
                            break;
                    }
                    break;
                case CameraMask.CompareMode:
                    switch (_currentViewType)
                    {
                        case IsometricViewType.Back:
                            _camera.cullingMask = _ballTracerLineLayer | _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _display1Layer;
                            break;
                        case IsometricViewType.Isometric:
                            _camera.cullingMask = _ballTracerLineLayer | _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _display1Layer |
                                _dispersionCircleOverlayLayer | _distanceOverlayLayer | _curveOverlayLayer | _offlineOverlayLayer | _apexGridOverlayLayer;
                            break;
                        case IsometricViewType.Overhead:
                            _camera.cullingMask = _ballTracerLineLayer | _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _display1Layer |
                                _dispersionCircleOverlayLayer | _distanceOverlayLayer | _curveOverlayLayer | _offlineOverlayLayer;
                            break;
                        case IsometricViewType.Side:
                            _camera.cullingMask = _ballTracerLineLayer | _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _display1Layer | _apexGridOverlayLayer;
                            break;
                        default:
                            this.Log($"There is no switch handler for {mask}".AsWarning());
                            break;
                    }
                    break;
              
                case CameraMask.ReportMode:
                    switch (_currentViewType)
                    {                        
                        case IsometricViewType.Back:
                            _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _ballTracerLineLayer | _isometricViewSideLayer | _display1Layer;
                            break;
                        case IsometricViewType.Isometric:
                            _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _ballTracerLineLayer | _distanceOverlayLayer | _dispersionCircleOverlayLayer | _apexGridOverlayLayer | _isometricViewSideLayer | _display1Layer;
                            break;
                        case IsometricViewType.Overhead:
                            _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _ballTracerLineLayer | _distanceOverlayLayer | _dispersionCircleOverlayLayer | _isometricViewSideLayer | _display1Layer;
                            break;
                        case IsometricViewType.Side:
                            _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _ballTracerLineLayer | _isometricViewSideLayer | _apexGridOverlayLayer | _display1Layer;
                            break;
                        default:
                            this.Log($"There is no switch handler for {mask}".AsWarning());
                            break;
                    }
                    break;
                default:
                    this.Log($"There is no switch handler for {mask}".AsWarning());
                    break;
            }
        }

        /// <summary>
        /// Reloads both models and adopts the saved angle as the current view. It expects the iso
        /// config model to exist, since its config is read without a null check.
        /// </summary>
        private void SetSaveDataModel()
        {
            SaveDataModel isoConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);

            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

            _isoConfigDataModel = isoConfigDataModel as IsoConfigDataModel;
            _isoConfig = _isoConfigDataModel.GetIsoConfig("");
            _currentViewType = _isoConfig.angle;
        }

        /// <summary>
        /// Acts only in the back view: it restores the default mask and puts the camera at the
        /// fixed back position.
        /// </summary>
        private void SetSfeCameraPosition()
        {
            if (_currentViewType == IsometricViewType.Back)
            {
                SetCameraLayerMask(CameraMask.Default);
                _camera.transform.position = _sfeComparePosition;
            }
        }

        /// <summary>
        /// With zoom levels on, the carry is snapped up to a zoom level before banding, so 120 in
        /// the isometric view becomes 150 and then maps to 70.
        /// </summary>
        private float CalculateOrthographicSize(float value)
        {
            if (_isUsingZoomLevels)
            {
                value = GetMaxCarryLevelFromZoom(value);
            }

            return StrangeCarryValueCalculator(value);
        }

        /// <summary>
        /// Bands: under 50 gives 20, 50 to under 100 gives 35, 100 to under 250 gives 70, and 250
        /// or more gives 110. For example, 175 falls in the third band and returns 70.
        /// </summary>
        private float StrangeCarryValueCalculator(float value)
        {
            if (value >= ViewIsometricCarry4)
            {
                return DefaultCarryValue;
            }
            if (value < ViewIsometricCarry1)
            {
                return MinCarryValue;
            }
            if (value < ViewIsometricCarry2)
            {
                return MidCarryValue;
            }
            if (value < ViewIsometricCarry4)
            {
                return MaxCarryValue;
            }

            return DefaultCarryValue;
        }

        /// <summary>
        /// Sets the camera position, rotation and FOV immediately, without a tween.
        /// </summary>
        /// <param name="position"> position that will be instantaneously applied to the camera</param>
        /// <param name="rotation"> rotation that will be instantaneously applied to the camera</param>
        /// <param name="fieldOfView"> fov that will be instantaneously applied to the camera</param>
        private void SetCameraPositions(Vector3 position, Vector3 rotation, float fieldOfView)
        {
            // Kills any running tweens first, so they cannot move the camera away from the values
            // set immediately below.
            _moveTween?.Kill();
            _rotateTween?.Kill();
            _viewTween?.Kill();
            _orthTween?.Kill();
            _camera.transform.position = position;
            _camera.transform.rotation = Quaternion.Euler(rotation);
            IsTweeningCamera = false;
            _camera.fieldOfView = fieldOfView;
            // The same number becomes the orthographic size, so whichever projection is active
            // receives it.
            _camera.orthographicSize = fieldOfView;
            _camera.enabled = true;
        }

        /// <summary>
        /// During a chase flight the chase coroutines are stopped and the isometric camera is
        /// disabled through events before reconfiguring. The configuration reuses the last carry.
        /// </summary>
        private void SetCameraType(IsometricViewType eType)
        {
            _currentViewType = eType;

            if (_isOnFlight)
            {
                _isForceUpdate = true;
                EventManager.Instance.Invoke<StopAllChaseCameraCoroutinesEvent>();
                EventManager.Instance.InvokeBool<EnableDisableIsometricCameraEvent>(false);
            }

            ConfigureCamera(_lastCarryValue);
            OnIsoCameraChanged?.Invoke(this, eType);
        }

        /// <summary>
        /// Does nothing without a cameras controller. Otherwise it announces the view, stores the
        /// raw carry, applies a default mask, snaps the carry to a zoom level if enabled, and
        /// dispatches to the view handler. Afterwards it restores the white background and raises
        /// OnCameraConfigured.
        /// </summary>
        private void ConfigureCamera(float maxCarry)
        {
            if(_camerasController == null)
            {
                return;
            }

            EventManager.Instance.GetEvent<OnChangeViewFromBackView>().InvokeInt((int)_currentViewType);

            _lastCarryValue = maxCarry;

            SetCameraLayerMask(CameraMask.Default, true);

            var activeShot = _dataSystemFacade.GetActiveShot();

            // This target-mode block runs only with fewer than two compared groups.
            if (_targetModeIsOn && ServiceLocator.Instance.TargetModeManager != null && _sessionDataSource.GetShotGroupsForComparison().ShotGroups.Count < 2)
            {
                Vector3 greenPosition = ServiceLocator.Instance.TargetModeManager.TargetModeGreenController.GreenPosition;
                var greenCarry = Mathf.Abs(_cameraBallTargetStartPos.z - greenPosition.z);

                var activeShotGroup = _dataSystemFacade.GetActiveShotGroup();

                // The over-shot flag is reset only when there is no active shot and the comparison
                // holds no shots.
                if (activeShot == null)
                {
                    if (_sessionDataSource.GetShotGroupsForComparison().ShotCount == 0)
                    {
                        _overShot = false;
                    }
                }
                else
                {
                    if (activeShot.BallData.FlightCarryDistance_M == maxCarry)
                    {
                        var lastPosition = activeShot.ProjectilePositions.Last();
                    }
                }
            }

            // Snapping happens after _lastCarryValue was stored, so later reconfigurations start
            // again from the raw carry.
            if (_isUsingZoomLevels)
            {
                maxCarry = GetMaxCarryLevelFromZoom(maxCarry);
            }
            
            switch (_currentViewType)
            {
                case IsometricViewType.Isometric:
                    HandleIsometricViewMovement(activeShot, maxCarry);
                    break;
                case IsometricViewType.Overhead:
                    HandleOverheadViewMovement(activeShot, maxCarry);
                    break;
                case IsometricViewType.Side:
                    HandleSideViewMovement(activeShot, maxCarry);
                    break;
                case IsometricViewType.Back:
                    HandleBackViewMovement(activeShot);
                    break;
                default:
                    // A view type outside the four handled values is rejected with an exception.
                    throw new ArgumentOutOfRangeException("_currentViewType was out of range of valid values: " + _currentViewType.ToString());
            }
            SetBackgroundColorToWhite();
            // The orthographic size is whatever the handler left on the camera. Only the side
            // handler and SetCameraPositions write it.
            OnCameraConfiguredEventArgs args = new OnCameraConfiguredEventArgs(_camera, _camera.orthographicSize, _currentViewType, maxCarry);
            OnCameraConfigured?.Invoke(this, args);
        }

        /// <summary>
        /// Picks a field of view and a report anchor from the carry band. For example, 120 m gives
        /// 30° and the medium anchor, 200 m gives 35° and the medium anchor, and 250 m or more
        /// keeps 40° and the big anchor.
        /// </summary>
        private void HandleIsometricViewMovement(PerformanceShot shot, float maxCarry)
        {
            EventManager.Instance.GetEvent<OnSetIsometricView>().InvokeBool(false);            
            EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().InvokeBool(false);

            var fov = ViewIsometricFieldOfViewStart;

            Transform camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorBig;
            camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorBig;
            if (maxCarry < MinCarryLimit)
            {
                fov = ViewIsometricFieldOfView1;
                camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorSuperSmall;
            }
            else if (maxCarry < MidCarryLimit)
            {
                fov = ViewIsometricFieldOfView2;
                camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorSmall;
            }
            else if (maxCarry < ViewIsometricCarry3)
            {
                fov = ViewIsometricFieldOfView3;
                camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorMedium;
            }
            else if (maxCarry < ViewIsometricCarry4)
            {
                fov = ViewIsometricFieldOfView4;
                camAnchor = _camerasController.IsometricCametaData.IsometricCamReportGenerationAnchorMedium;
            }

            // The isometric view always renders with perspective.
            _camera.orthographic = false;
            if (_dataSource.CompareModeEnabled)
            {
                SetCameraLayerMask(CameraMask.CompareMode);
            }
            else
            {
                SetCameraLayerMask(CameraMask.Default);
            }

            _tempAnchor.transform.position = camAnchor.position;
            // Report generation places the camera on the anchor at once, using the report mask.
            // Otherwise the move is tweened, and its final position comes from UpdateCameraMove's
            // bounds calculation.
            if (LineRenderingSystem.GeneratingReport)
            {
                SetCameraLayerMask(CameraMask.ReportMode);
                SetCameraPositions(camAnchor.position, camAnchor.eulerAngles, fov);
            }
            else
            {
                if (_isUsingTweening)
                {
                    TweenCamera(shot, camAnchor.position, camAnchor.eulerAngles, fov, 2f);
                }
                else
                {
                    _camera.fieldOfView = fov;
                    TweenCamera(shot, camAnchor.position, camAnchor.eulerAngles, fov, 0f);
                }

            }
        }

        /// <summary>
        /// Rounds carry up to the next 50 step; 120 gives 150, and 100 also gives 150. The camera
        /// sits at y 100, 3 units behind the start, and then moves forward by half the shot's z
        /// span, or by 0.3 × size when there is no shot. The field of view blends from 35 toward
        /// 120 by size/450, so size 150 gives about 63.3°.
        /// </summary>
        private void HandleOverheadViewMovement(PerformanceShot shot, float maxCarry)
        {
            EventManager.Instance.GetEvent<OnSetIsometricView>().InvokeBool(true);                        
            EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().InvokeBool(false);
            
            var roundUpToNearest = ViewOverheadRoundUpToNearest;
            var orthographicSize = (1 + (int)(maxCarry / roundUpToNearest)) * roundUpToNearest;

            if(_isUsingZoomLevels)
            {
                orthographicSize = maxCarry;
            }

            var cameraPos = _cameraBallTargetStartPos;
            var maxCarryModifier = ViewOverheadMaxCarryModifier;
            var cameraZOffset = ViewOverheadDistanceBehindBallToShow;
            cameraPos.z -= cameraZOffset;// show a bit behind the ball
            // During report generation the projection flag is left as it is.
            if (!LineRenderingSystem.GeneratingReport)
            {
                _camera.orthographic = false;
            }

            cameraPos.y = ViewOverheadFixCamPosY;            
            
            // ProjectilePositions is read only when the shot exists and has a position list.
            if (shot?.ProjectilePositions != null)
            {
                var firstShotPosition = (Vector3)shot.ProjectilePositions.FirstOrDefault();
                var lastPosition = (Vector3)shot.ProjectilePositions.LastOrDefault();

            cameraPos.z += (lastPosition.z - firstShotPosition.z) / 2f;
        }
            else
            {
                cameraPos.z += maxCarryModifier * orthographicSize;
            }

            var carry = orthographicSize / DefaultMaxCarry;
            // Mathf.Lerp clamps its factor, so sizes above 450 stop at 120°.
            var fov = Mathf.Lerp(ViewIsometricFieldOfView4, MaxFov, carry);

            // The report path returns early, so the compare/default mask below does not replace
            // the report mask.
            if (LineRenderingSystem.GeneratingReport)
            {
                cameraPos.z += ReportsOverheadCamOffsetZ;
                SetCameraLayerMask(CameraMask.ReportMode, true);
                SetCameraPositions(cameraPos, _desiredOverheadCameraRotation, fov);
                return;
            }
            else
            {
                if (_isUsingTweening)
                {
                    _camera.fieldOfView = fov;
                    TweenCamera(shot, cameraPos, _desiredOverheadCameraRotation, fov, 1f);
                }
                else
                {
                    _camera.fieldOfView = fov;
                    TweenCamera(shot, cameraPos, _desiredOverheadCameraRotation, fov, 0);
                }

            }

            if (_dataSource.CompareModeEnabled)
            {
                SetCameraLayerMask(CameraMask.CompareMode);
            }
            else
            {
                SetCameraLayerMask(CameraMask.Default);
            }
        }

        /// <summary>
        /// Rounds carry up to the next 25 step. The vertical size is then half of (10 + rounded
        /// size + 10) divided by the aspect ratio. For example, 120 m gives 125 and a width of 145;
        /// at 16:9 the vertical size is about 40.8 and the height about 35.8.
        /// </summary>
        private void HandleSideViewMovement(PerformanceShot shot, float maxCarry)
        {
            EventManager.Instance.GetEvent<OnSetIsometricView>().InvokeBool(false);
            EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().InvokeBool(false);
            
            var camZOffset = ViewSideDistanceBehindBallToShow;
            var roundUpToNearest = ViewSideRoundUpToNearest;
            var orthographicSize = (1 + (int)(maxCarry / roundUpToNearest)) * roundUpToNearest;
            if (_isUsingZoomLevels)
            {
                orthographicSize = maxCarry;
            }

            var cameraSize = camZOffset + orthographicSize + ViewSideHorizOrthographicSizeExtra;
            var cameraSizeVertical = 0.5f * cameraSize / _camera.aspect;

            // Written even though the projection is set to perspective next, and ConfigureCamera
            // later reports this value in OnCameraConfigured.
            _camera.orthographicSize = cameraSizeVertical;
            _camera.orthographic = false;
            Vector3 cameraPos = _cameraBallTargetStartPos;
            
            // With a shot, x moves by 1.3 × half its z span. Without one it moves by 0.4 × carry +
            // 5, so 120 m gives 430 + 48 + 5 = 483.
            if (shot?.ProjectilePositions != null)
            {
                var firstShotPosition = (Vector3)shot.ProjectilePositions.FirstOrDefault();
                var lastPosition = (Vector3)shot.ProjectilePositions.LastOrDefault();

                cameraPos.x += (lastPosition.z - firstShotPosition.z) / 2f * ViewSideCamPosXShotCoof;
            }
            else
            {
                cameraPos.x += ViewSideCamPosXCoof * maxCarry;
                cameraPos.x += ViewSideCamPosXExtra;
            }

            // Height starts at the vertical size minus 5 and never goes below 20.
            cameraPos.y = cameraSizeVertical - ViewSideCamPosXExtra;

            cameraPos.y = Mathf.Clamp(cameraPos.y, ViewSideMinY, float.MaxValue);
            if (cameraSizeVertical > ViewSideMaxCamSize)
            {
                cameraPos.y -= ViewSideMaxCamSizeDelta;
            }

            // The final clamps keep x in 473–620 and z in 283–472. For example, a start z of 245
            // plus 0.5 × 125 gives 307.5, which is inside that range.
            cameraPos.x = Mathf.Clamp(cameraPos.x, ViewSideMinX, ViewSideMaxX);            
            cameraPos.z += 0.5f * orthographicSize;
            cameraPos.z = Mathf.Clamp(cameraPos.z, ViewSideMinZ, ViewSideMaxZ);

            // Reports use a fixed low height, an 80° field of view and immediate placement.
            if (LineRenderingSystem.GeneratingReport)
            {
                cameraPos.y = SideViewOffsetY;
                SetCameraLayerMask(CameraMask.ReportMode);
                SetCameraPositions(cameraPos, _sideViewRotation, ViewSideGeneratingReportFov);
            }
            else
            {
                if (_isUsingTweening)
                {                  
                    TweenCamera(shot, cameraPos, _sideViewRotation, 120, 2f);
                }
                else
                {
                    _camera.fieldOfView = 120;
                    TweenCamera(shot, cameraPos, _sideViewRotation, 120, 0f);
                }
            }         
            // Applied right after the tween starts, so the side rotation holds from the first
            // frame.
            _camera.transform.rotation = Quaternion.Euler(_sideViewRotation);

            if (LineRenderingSystem.GeneratingReport)
                return;
            
            if (_dataSource.CompareModeEnabled)
            {
                SetCameraLayerMask(CameraMask.CompareMode);
            }
            else
            {
                SetCameraLayerMask(CameraMask.Default);
            }
        }        
        
        /// <summary>
        /// Without a shot, the height defaults to 50, which puts z at 160. A 25 m apex gives 216 +
        /// (160 − 216) × 0.5 = 188. Here x is fixed at 430 and y at 4.
        /// </summary>
        private void HandleBackViewMovement(PerformanceShot shot)
        {
            EventManager.Instance.GetEvent<OnSetIsometricView>().InvokeBool(false);
            EventManager.Instance.GetEvent<OnSetViewportPositionEvent>().Invoke();
                        
            Vector3 cameraPos = _cameraBallTargetStartPos;
            float ballHeight = ViewBackCamHeightMax;
            if (shot != null)
            {
                ballHeight = shot.BallData.FlightMaxHeight_M;
            }

            var backCamPosYStart = ViewBackCamPosYStart;
            cameraPos.y = backCamPosYStart;

            var backCamPosZMax = ViewBackCamPosMaxZ;
            var backCamHeightMax = ViewBackCamHeightMax;
            cameraPos.z = ViewBackCamPosMinZ + (backCamPosZMax - ViewBackCamPosMinZ) * (ballHeight / backCamHeightMax);

            var backCamPosXStart = ViewBackCamPosXStart;
            cameraPos.x = backCamPosXStart;

            var backCamStartFov = ViewBackCamStartFov;

            if (LineRenderingSystem.GeneratingReport)
            {
                SetCameraLayerMask(CameraMask.ReportMode, true);
                SetCameraPositions(cameraPos, _desiredBackCameraRotation, backCamStartFov);
            }
            else
            {
                if (_isUsingTweening)
                {
                    
                    TweenCamera(shot, cameraPos, _desiredBackCameraRotation, backCamStartFov, 2f);
                }
                else
                {
                    _camera.fieldOfView = ViewBackCamStartFov;
                    TweenCamera(shot, cameraPos, _desiredBackCameraRotation, backCamStartFov, 0);
                }
            }

            // Set after placement in both paths, so the back view always ends in perspective.
            _camera.orthographic = false;

            if (LineRenderingSystem.GeneratingReport)
                return;
            
            if (_dataSource.CompareModeEnabled)
            {
                SetCameraLayerMask(CameraMask.CompareMode, true);
            }
            else
            {
                SetCameraLayerMask(CameraMask.Default, true);
            }
        }
       
        /// <summary>
        /// Only the field of view and rotation are passed on. UpdateCameraMove decides the position
        /// from the shot bounds and the rotation.
        /// </summary>
        private void TweenCamera(PerformanceShot shot, Vector3 position, Vector3 rotation, float fieldOfView, float time)
        {
            _camera.fieldOfView = fieldOfView;
            TweenCameraPC(shot, rotation, time);            
        }

        /// <summary>
        /// Clears every running tween before a new placement starts, then marks the camera as
        /// tweening.
        /// </summary>
        private void TweenCameraPC(PerformanceShot shot, Vector3 rotation, float time)
        {
            _moveTween?.Kill();
            _rotateTween?.Kill();
            _viewTween?.Kill();
            _orthTween?.Kill();

            _camera.enabled = true;
            IsTweeningCamera = true;
            UpdateCameraMove(shot, Quaternion.Euler(rotation), time);
        }

        /// <summary>
        /// Builds the bounds to frame: in compare mode it starts with the largest bound among the
        /// session's enabled groups, then takes the shot's bound if that is larger. If it still has
        /// the default Bounds, the view-limitation bounds are used. Each view then adjusts the
        /// center and extent before the position is derived.
        /// </summary>
        private void UpdateCameraMove(PerformanceShot shot, Quaternion cameraAngle, float time = 1f)
        {
            _moveTween?.Kill();
            _camera.enabled = true;
            IsTweeningCamera = true;
            Vector3 position = Vector3.zero;
            Bounds objectBounds = new Bounds();
            float nearClipPlane = _nearClipPlaneStart;
            float maxExtend = 0;

            var compareMode = EventManager.Instance.GetEvent<OnToggleTracersEvent>().CompareMode;

            if (compareMode)
            {
                var activeSession = _dataSystemFacade.GetActiveSession();
                if (activeSession != null)
                    objectBounds = CreateBoundsOfView(activeSession.ShotGroups);
            }

            if (shot != null)
            {
                if (shot?.ProjectilePositions != null)
                    objectBounds = GetBiggestBound(CreateBoundsOfView(shot), objectBounds);
            }

            // A default-constructed Bounds has a zero center and size, so equality with it means
            // nothing was found to frame.
            if (objectBounds == new Bounds())
                objectBounds = _displaySettingsController.CameraViewLimitationBounds.GetViewLimitationBounds();

                var width = objectBounds.size.x;
                var height = objectBounds.size.y;
                var length = objectBounds.size.z;

            switch (_currentViewType)
                {
                    // The back view activates the virtual cameras. Every other view deactivates
                    // them, so Cinemachine cannot steer the main camera away from these tweens.
                    case IsometricViewType.Back:
                    _camera.transform.position = _sfeComparePosition;
                    ToggleAllVirtualCameras(true);
                    maxExtend = Mathf.Max(Mathf.Abs(width), Mathf.Abs(height));
                    objectBounds.center = new Vector3(ViewBackCamPosXStart, objectBounds.center.y - (height / 3f), objectBounds.center.z - (length / 2f));
                    break;
                case IsometricViewType.Isometric:
                    ToggleAllVirtualCameras(false);
                    maxExtend = Mathf.Max(length, height);
                    objectBounds.center = new Vector3(objectBounds.center.x, objectBounds.center.y - (height / 3f), objectBounds.center.z);
                    break;
                // The overhead view leaves the extent at 0, so the focus distance is 0 and the
                // position starts at the bounds center before the fixed offset is added.
                case IsometricViewType.Overhead:
                        ToggleAllVirtualCameras(false);            
                        break;
                    case IsometricViewType.Side:
                        ToggleAllVirtualCameras(false);
                        _camera.transform.DORotate(_sideViewRotation, CameraResetTime);
                        maxExtend = Mathf.Max(length, height);
                        break;
                    default:
                        Logger.LogError($"Unsupported camera side: {_currentViewType}");
                        break;
                }
                maxExtend *= CameraOffsetCoof;                
                // Time is forced to 0 here, so the tweens below complete without any visible
                // motion, whatever duration the caller passed.
                time = 0;
            // For example, an extent of 80 × 1.25 = 100 at a 60° field of view gives 0.7 × 100 /
            // (2 × 0.577) ≈ 60.6.
            float focusDistance = CameraFocusDistance(maxExtend, OffsetDistanceControl);

            position = CameraPositionFromDistance(objectBounds.center, focusDistance, cameraAngle);
            position = LimitPositionByViewType(_currentViewType, position, focusDistance, objectBounds, ref cameraAngle);

            if (_currentViewType == IsometricViewType.Overhead)
                    position += new Vector3(0, 110f, 50);
            // In the back view the rotation was aimed from the bounds-derived point, while the
            // position is now replaced by the fixed back position.
            if (_currentViewType == IsometricViewType.Back)
                position = _sfeComparePosition;
            if (_currentViewType == IsometricViewType.Side)
                position += new Vector3(SideViewOffsetX, 0, 0);

            _moveTween = _camera.transform.DOMove(position, time);
            _rotateTween = _camera.transform.DORotate(cameraAngle.eulerAngles, time);
            // Every placement returns the near clip plane to the value captured at construction.
            _camera.DONearClipPlane(nearClipPlane, time);
        }

        /// <summary>
        /// Needs the rigidbody from OnFlightSimulatorInit. It reports stopped only when speed is at
        /// most 0.1 and the recently-landed flag is off.
        /// </summary>
        private bool BallHasStoppedRolling()
        {
            if (_physicsProjectileRigidbody.velocity.magnitude > MagnitudeForBallLanding || _ballRecentlyLanded)            
                return false;

            return true;
        }

        /// <summary>
        /// Waits one second on the main thread before handing priority back to idle, for example
        /// after a session ends.
        /// </summary>
        private void ReturnToIdleCamera()
        {
            Observable.Timer(TimeSpan.FromSeconds(1)).ObserveOnMainThread().Subscribe(_ => SwapToIdleCamera());
        }
        /// <summary>
        /// Also leaves chase mode and notifies OnCameraReturnedObservable subscribers.
        /// </summary>
        private void SwapToIdleCamera()
        {
            _isInChaseMode = false;
            _hasStartedFollowCam = false;
            _virtualCameraIdle.Priority = CameraEnabledPriority;
            _virtualCameraRoll.Priority = CameraDisabledPriority;
            _virtualCameraFollow.Priority = CameraDisabledPriority;
            _virtualCameraLook.Priority = CameraDisabledPriority;
            _onCameraReturnedSubject.OnNext(Unit.Default);
        }
        private void SwapToLookCamera()
        {
            // SetCameraCompareMode clears LookAt, so the look camera is re-aimed at the flight
            // target when it takes over.
            if (_virtualCameraLook.LookAt == null)
            {
                _virtualCameraLook.LookAt = _isoCinemachineTarget;
            }
            _virtualCameraLook.Priority = CameraEnabledPriority;
            _virtualCameraRoll.Priority = CameraDisabledPriority;
            _virtualCameraIdle.Priority = CameraDisabledPriority;
            _virtualCameraFollow.Priority = CameraDisabledPriority;         
        }
        private void SwapToFollowCamera()
        {            
            _virtualCameraFollow.Priority = CameraEnabledPriority;            
            _virtualCameraRoll.Priority = CameraDisabledPriority;
            _virtualCameraIdle.Priority = CameraDisabledPriority;
            _virtualCameraLook.Priority = CameraDisabledPriority;            
        }
        private void SwapToRollCamera()
        {
            _virtualCameraRoll.Priority = CameraEnabledPriority;
            _virtualCameraLook.Priority = CameraDisabledPriority;
            _virtualCameraIdle.Priority = CameraDisabledPriority;
            _virtualCameraFollow.Priority = CameraDisabledPriority;
        }    
        
        private IEnumerator IsDoneRolling()
        {            
            yield return new WaitUntil(BallHasStoppedRolling);
            ReturnToIdleCamera();
        }
        
        /// <summary>
        /// Turns the four virtual camera GameObjects on or off together. UpdateCameraMove turns
        /// them on only for the back view.
        /// </summary>
        private void ToggleAllVirtualCameras(bool turnOn)
        {
            _virtualCameraLook.gameObject.SetActive(turnOn);
            _virtualCameraFollow.gameObject.SetActive(turnOn);
            _virtualCameraIdle.gameObject.SetActive(turnOn);
            _virtualCameraRoll.gameObject.SetActive(turnOn);
            if (turnOn == false)
            {                
                _virtualCameraFollow.StopCoroutine(IsDoneRolling());
            }
        }
        /// <summary>
        /// Expects the event object to be a Transform whose GameObject carries a Rigidbody.
        /// </summary>
        private void SetRigidBodyTarget(object target)
        {
            Transform targetTransform = target as Transform;
            _physicsProjectileRigidbody = targetTransform.gameObject.GetComponent<Rigidbody>();            
        }

        /// <summary>
        /// Follow and roll both follow and aim at the target; the look camera only aims at it.
        /// </summary>
        private void SetLookFollowTarget(GameObject lookFollowTarget)
        {
            _isoCinemachineTarget = lookFollowTarget.transform;
            
            _virtualCameraFollow.Follow = _isoCinemachineTarget;
            _virtualCameraFollow.LookAt = _isoCinemachineTarget;

            _virtualCameraLook.LookAt = _isoCinemachineTarget;

            _virtualCameraRoll.Follow = _isoCinemachineTarget;
            _virtualCameraRoll.LookAt = _isoCinemachineTarget;            
        }

        private void SetChaseFeature(bool isChaseCamOn)
        {
            _isChaseCamEnabledForDisplay1 = isChaseCamOn;
        }

        /// <summary>
        /// Steps back from the target along the view direction. With no rotation and a distance of
        /// 10, the result is the target minus (0, 0, 10).
        /// </summary>
        private Vector3 CameraPositionFromDistance(Vector3 lookOn, float distance, Quaternion angle)
        {
            return lookOn - distance * (angle * Vector3.forward);
        }

        /// <summary>
        /// Back raises y to at least 1 and re-aims the rotation at the bounds center. Side clamps
        /// the height through LimitViewTypeSidePosition and forces the fixed side rotation.
        /// Isometric and overhead pass through unchanged.
        /// </summary>
        private Vector3 LimitPositionByViewType(IsometricViewType isometricViewType, Vector3 position, float minDistance, Bounds objectBounds, ref Quaternion cameraAngle)
        {
            var calculatedAngle = Vector3.zero;

            switch (isometricViewType)
            {
                case IsometricViewType.Back:
                    if (position.y < MinimumCameraPositionY)
                    {
                        position.y = MinimumCameraPositionY;
                    }
                    calculatedAngle = (objectBounds.center - position).normalized;
                    cameraAngle = Quaternion.LookRotation(calculatedAngle);

                    return position;

                case IsometricViewType.Isometric:
                    return position;
                case IsometricViewType.Overhead:
                    return position;
                case IsometricViewType.Side:
                    Bounds viewLimitationBounds = _displaySettingsController.CameraViewLimitationBounds.GetViewLimitationBounds();
                    var clampedCameraPosition = LimitViewTypeSidePosition(position, minDistance, viewLimitationBounds);
                    calculatedAngle = (objectBounds.center - clampedCameraPosition).normalized;

                    cameraAngle = Quaternion.Euler(_sideViewRotation);
                    return clampedCameraPosition;
                default:
                    Logger.LogError($"Wrong camera side: {isometricViewType}");
                    return position;
            }
        }

        /// <summary>
        /// The frustum height at the given distance is 2d·tan(fov/2); 60 at 60° gives about 69.3.
        /// Trimming half of it from each end keeps the view inside the limitation bounds
        /// vertically. In the side view, y is then replaced by SideViewOffsetY.
        /// </summary>
        private Vector3 LimitViewTypeSidePosition(Vector3 position, float minDistance, Bounds viewLimitationBounds)
        {
            var verticalFov = 2.0f * minDistance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

            var upperLimitY = viewLimitationBounds.center.y + viewLimitationBounds.size.y / 2 - verticalFov / 2;
            var bottomLimitY = viewLimitationBounds.center.y - viewLimitationBounds.size.y / 2 + verticalFov / 2;

            position.y = Mathf.Clamp(position.y, bottomLimitY, upperLimitY);

            if (_currentViewType == IsometricViewType.Side)
            {
                position.y = SideViewOffsetY;
            }

            return position;
        }

        /// <summary>
        /// Same vertical clamp as the side variant, without the fixed-height override.
        /// </summary>
        private Vector3 LimitViewTypeBackPosition(Vector3 position, float minDistance, Bounds viewLimitationBounds)
        {
            var verticalFov = 2.0f * minDistance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);            

            var upperLimitY = viewLimitationBounds.center.y + viewLimitationBounds.size.y / 2 - verticalFov / 2;
            var bottomLimitY = viewLimitationBounds.center.y - viewLimitationBounds.size.y / 2 + verticalFov / 2;

            position.y = Mathf.Clamp(position.y, bottomLimitY, upperLimitY);
            return position;
        }

        /// <summary>
        /// Replaces an empty bound with the active shot's bound, or with the view-limitation bounds
        /// when there is no active shot.
        /// </summary>
        private Bounds CheckBoundsCompareMode(Bounds bounds)
        {
            if (bounds == new Bounds())
            {
                var activeShot = _dataSystemFacade.GetActiveShot();

                if (activeShot != null)
                    bounds = CreateBoundsOfView(activeShot);
                else
                    bounds = _displaySettingsController.CameraViewLimitationBounds.GetViewLimitationBounds();
            }

            return bounds;
        }

        /// <summary>
        /// Keeps the single largest bound among enabled shots in enabled groups rather than a union
        /// of them all.
        /// </summary>
        private Bounds CreateBoundsOfView(ObservableCollection<ShotGroup> sessionShotGroups)
        {
            Bounds bounds = new Bounds();

            for (int i = 0; i < sessionShotGroups.Count; i++)
            {
                if (sessionShotGroups[i].Enabled)
                {
                    var shots = sessionShotGroups[i].Shots;

                    for (int j = 0; j < shots.Count; j++)
                    {
                        Bounds tempBounds = CreateBoundsOfView(shots[j]);

                        if (shots[j].Enabled)
                            bounds = GetBiggestBound(bounds, tempBounds);
                    }
                }
                
            }

            return bounds;
        }

        /// <summary>
        /// Compares diagonal lengths. On a tie, the second bound wins.
        /// </summary>
        private Bounds GetBiggestBound(Bounds bounds1, Bounds bounds2)
        {
            if (bounds1.size.magnitude > bounds2.size.magnitude)                        
                return bounds1;
            else                            
                return bounds2;            
        }

        /// <summary>
        /// The far point is the landing point, or the green if the green lies further in z. Apex is
        /// the far point raised by max height. The box spans from the first position to the apex.
        /// For example, first (430,0,245), last (430,0,395) and height 30 give center (430,15,320)
        /// and size (0,30,150).
        /// </summary>
        private Bounds CreateBoundsOfView(PerformanceShot shot)
        {
            Vector3 startPosition = Vector3.zero;
            Vector3 endPosition = (Vector3)shot.ProjectilePositions.LastOrDefault();

            if (ServiceLocator.Instance.TargetModeManager != null)
            {
                Vector3 greenPosition = ServiceLocator.Instance.TargetModeManager.TargetModeGreenController.GreenPosition;
                startPosition = endPosition.z > greenPosition.z ? endPosition : greenPosition;
            }
            else
                startPosition = endPosition;

            Vector3 end = (Vector3)shot.ProjectilePositions.FirstOrDefault();

            Vector3 apexPoint = startPosition + shot.BallData.FlightMaxHeight_M * Vector3.up;

            // Size is apex minus first position, so a component can be negative. Magnitude
            // comparisons are unaffected by the sign.
            return new Bounds((apexPoint + end) / 2, apexPoint - end);
        }
        
        /// <summary>
        /// Only the side view is clamped: y by half the frustum height, and z by a quarter of the
        /// frustum width, within the view-limitation bounds.
        /// </summary>
        private Vector3 CameraClampViewLimitationPosition(Vector3 position, float minDistance)
        {
            Vector3 outPosition = position;
            if (_currentViewType == IsometricViewType.Side)
            {
                var verticalFov = 2.0f * minDistance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                var horizontalFov = verticalFov * _camera.aspect;

                Bounds viewLimitationBounds = _displaySettingsController.CameraViewLimitationBounds.GetViewLimitationBounds();

                var upperLimitY = viewLimitationBounds.center.y + viewLimitationBounds.size.y / 2 - verticalFov / 2;
                var bottomLimitY = viewLimitationBounds.center.y - viewLimitationBounds.size.y / 2 + verticalFov / 2;

                outPosition.y = Mathf.Clamp(position.y, bottomLimitY, upperLimitY);

                var rightLimitZ = viewLimitationBounds.center.z + viewLimitationBounds.size.z / 2 - horizontalFov / 2 / 2;
                var leftLimitZ = viewLimitationBounds.center.z - viewLimitationBounds.size.z / 2 + horizontalFov / 2 / 2;

                outPosition.z = Mathf.Clamp(position.z, leftLimitZ, rightLimitZ);
            }

            return outPosition;
        }

        /// <summary>
        /// In the side view the near plane becomes the distance minus the limitation bounds' x
        /// size; other views keep the starting value.
        /// </summary>
        private float NearClipPlaneClamp(float minDistance)
        {
            if (_currentViewType == IsometricViewType.Side)
            {
                Bounds viewLimitationBounds = _displaySettingsController.CameraViewLimitationBounds.GetViewLimitationBounds();
                return minDistance - viewLimitationBounds.size.x;
            }

            return _nearClipPlaneStart;
        }

        /// <summary>
        /// Uses the largest axis of the bounds as the object size.
        /// </summary>
        private float CameraFocusDistance(Bounds bounds, float cameraDistance)
        {
            Vector3 boundsSize = bounds.max - bounds.min;
            float boundsMaxSize = Mathf.Max(new float[] { boundsSize.x, boundsSize.y, boundsSize.z });

            return CameraFocusDistance(boundsMaxSize, cameraDistance);
        }

        /// <summary>
        /// Distance at which an object of this size fills the view, scaled by cameraDistance. Size
        /// 50 at 60° with factor 1 gives about 43.3.
        /// </summary>
        private float CameraFocusDistance(float objectSize, float cameraDistance)
        {
            float halfFOV = Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

            return (cameraDistance * objectSize) / (2.0f * halfFOV);
        }

        /// <summary>
        /// Back passes the carry through unchanged. Other views round it up to the next zoom level
        /// and cap it at the last one: 120 in the isometric view gives 150, and 350 gives 300.
        /// </summary>
        private float GetMaxCarryLevelFromZoom(float maxCarry)
        {
            float[] zoomLevels;
            switch (_currentViewType)
            {
                case IsometricViewType.Back:
                    return maxCarry;
                case IsometricViewType.Isometric:
                    zoomLevels = _isometricZoomLevels;
                    break;
                case IsometricViewType.Overhead:
                    zoomLevels = _topZoomLevels;
                    break;
                case IsometricViewType.Side:
                    zoomLevels = _sideZoomLevels;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("_currentViewType: " + _currentViewType.ToString());
            }

            for (int i = 0; i < zoomLevels.Length; i++)
            {
                float zoom = zoomLevels[i];
                if (maxCarry <= zoom)
                {
                    return zoom;
                }
            }

            return zoomLevels[zoomLevels.Length - 1];
        }

        private void SetBackgroundColorToWhite()
        {
            // White has the same components in gamma and linear space, so the conversion leaves it
            // unchanged.
            _camera.backgroundColor = Color.white.linear;
        }

        private void SetCameraCompareMode(bool compareModeIsOn)
        {
            if(compareModeIsOn)
            {
                SetCameraLayerMask(CameraMask.CompareMode);
            }
            else
            {
                SetCameraLayerMask(CameraMask.Default);
            }

            // Clearing LookAt stops the look camera from aiming at the flight target until
            // SwapToLookCamera restores it.
            _virtualCameraLook.LookAt = null;
        }

        /// <summary>
        /// Instructions that are cued when an 'enable camera' call is performed.
        /// </summary>
        /// <param name="checkFlight">a function that returns true when the timer should stop</param>
        private IEnumerator ToggleCamera(Func<bool> checkFlight)
        {
            // While the condition stays false, the camera is re-enabled each frame if it was
            // turned off and chase for the main screen is off. Once the condition holds, it waits
            // CameraResetTime and clears the stored handle.
            while (checkFlight() == false)
            {
                if (_settingsDataModel.chaseCameraForMainScreen == false && _camera.enabled == false)
                {
                    _camera.enabled = true;
                }

                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(CameraResetTime);
            _cameraRenderCoroutine = null;
            yield return null;
        }

        private void DelayRenderCameraWithObservable(float delay)
        {
            // The body runs when Subscribe is called. An immediate render happens only if
            // IsUpdateView is set. After the delay the camera renders unless a chase flight is
            // shown, the background is restored, and the flag clears. Each call queues its own
            // timer.
            Observable.Create<Unit>(observer => {
                if (IsUpdateView)
                {
                    _environmentController.ShowHideEnvironment(true);
                    _camera.Render();                
                }
                Observable.Timer(TimeSpan.FromSeconds(delay)).Subscribe(_ => {
                    if (!_isOnFlight)
                    {
                        _camera.Render();
                    }
                    SetBackgroundColorToWhite();
                    IsUpdateView = false;
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            }).ObserveOnMainThread().Subscribe();
        }    
        
        /// <summary>
        /// OnCameraConfigured fires at the end of ConfigureCamera. OnIsoCameraChanged fires from
        /// SetCameraType and from SelectNextCameraType.
        /// </summary>
        public event EventHandler<OnCameraConfiguredEventArgs> OnCameraConfigured;
        public event EventHandler<IsometricViewType> OnIsoCameraChanged;
    }
}
