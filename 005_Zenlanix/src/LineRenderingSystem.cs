/*
 * Draws golf-shot trajectories as pooled LineRenderer tracers, most of them paired with a black
 * shadow made by copying the tracer's points and setting every y to zero. Comparison data arrives
 * from the session data source observable, from the comparison system or from the flight view
 * through ReceiveShotsFromFlightView. HandleComparisonOfShotGroups sizes the line pool and routes
 * to ProcessGroupsOfShots or ProcessSingleShot. Both end in DisplayLine, which builds the alpha
 * gradient and width curve for the instance's view and writes the points.
 * HandleSelectedLineRenderingIsometric animates a tracer through two coroutines, gated by flags
 * that the shot, spin and club events set. The serialized view and setting fields decide which of
 * these paths and event subscriptions an instance uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using DG.Tweening;
using Zenlanix;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.Pooling;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotTree.Models;
using FSXMath;
using UniRx;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// Implements RenderingSystem's HandleComparisonOfShotGroups; each instance serves the one View
/// chosen in its inspector field, so several instances can run side by side with separate pools and
/// flags.
/// </summary>
public class LineRenderingSystem : RenderingSystem, IShotAnalysis, Zenlanix.Tools.IInitializable
{
    /// <summary>
    /// Decides which branch ProcessSingleShot takes and which events are wired. Hitting view lines
    /// are never switched on or off by DisplayLine or SetVisibility; ProcessSingleShot activates
    /// them directly.
    /// </summary>
    [SerializeField] private View view;
    /// <summary>
    /// With SingleTracer only the selected shot is drawn; the other two values let
    /// HandleComparisonOfShotGroups draw every compared group unless the view is the hitting view.
    /// RespondToTracerSettingChange rewrites it at runtime.
    /// </summary>
    [SerializeField] private LineRenderSetting selectedLineRenderSetting;
    /// <summary>
    /// When set, OnEnable and OnDisable skip all event wiring and InitializeAsync skips the
    /// comparison subscription, so the instance only draws what is pushed to it.
    /// </summary>
    [SerializeField] private bool isPartOfScreenshotSystem;
    /// <summary>
    /// Flight-view instances get flat widths scaled by _flightViewPixelsToUnit, opaque tracers and
    /// the offline rescale in DisplayLine.
    /// </summary>
    [SerializeField] private bool usedForFlightView;
    /// <summary>
    /// Pooled lines owned by this system; AddLineComponents only grows the list, so indices stay
    /// stable. Each shot reserves two slots, the tracer at an even index and its shadow at index +
    /// 1.
    /// </summary>
    private List<IPoolable> _lineComponents = new List<IPoolable>();
    /// <summary>
    /// Flat width curve copied into LineConfiguration.LineThickness; UpdateLineThickness replaces
    /// it.
    /// </summary>
    private AnimationCurve _lineThickness = AnimationCurve.Linear(0f, 0.3f, 1f, 0.3f);
    private const float DefaultStartAlpha = 0.4f;
    private const float DefaultEndAlpha = 0.4f;
    /// <summary>
    /// Opaque keys for a finished selected tracer; the initializer can read SelectedStartAlpha and
    /// SelectedEndAlpha declared below because they are constants.
    /// </summary>
    private GradientAlphaKey[] _selectedAlphaKeys = {new GradientAlphaKey(SelectedStartAlpha, 0f), new GradientAlphaKey(SelectedEndAlpha, 1f)};
    /// <summary>
    /// Keys used for finished shadows and for drawn shadows in the hitting and isometric views: 0.4
    /// alpha from start to end.
    /// </summary>
    private GradientAlphaKey[] _defaultAlphaKeys = {new GradientAlphaKey(DefaultStartAlpha, 0f), new GradientAlphaKey(DefaultEndAlpha, 1f)};
    /// <summary>
    /// Optional trail whose width HandleActiveShotThickness sets from the isometric camera type; a
    /// null reference makes that method do nothing.
    /// </summary>
    [SerializeField] private LineRenderer _activeShotTrail;
    [SerializeField] private ObjectPoolingController linePoolingController;
    
    private const float SelectedStartAlpha = 1f;
    private const float SelectedEndAlpha = 1f;
    /// <summary>
    /// UpdateLineThickness multiplies the orthographic size by this; a size of 100 gives a width of
    /// 0.3.
    /// </summary>
    private const float LineThicknessMod = 0.003f;
    /// <summary>
    /// DisplayLine multiplies these by _flightViewPixelsToUnit; with 0.5 pixels to unit the
    /// selected line is 3 wide and the others 0.875.
    /// </summary>
    private const float ThicknessModifierForSelectedShotFlightView = 6f;
    private const float ThicknessModifierForNonselectedShotFlightView = 1.75f;
    /// <summary>
    /// Cleared on ball launch and set again when an animation coroutine finishes; the isometric
    /// handler draws a static line only while it is true.
    /// </summary>
    private bool _flightRendered = true;
    private bool _visibility;
    private bool _isFullOpacityOn;
    /// <summary>
    /// Set by the shot, spin and club events. The isometric handler starts an animation only once
    /// both shot and spin are set and then clears them; a pending club flag makes the next redraw
    /// request return once without drawing.
    /// </summary>
    private bool _shotReceived;
    private bool _spinDataReceived;
    private bool _clubDataReceived;
    /// <summary>
    /// Set by ReceiveShotsFromFlightView; a value of 0 gives flight-view lines zero width.
    /// </summary>
    private float _flightViewPixelsToUnit;
    private const float ShotDelayInSeconds = 0.025f;
    private const float LineThickness = 0.2f;
    private Coroutine _flightPathRoutine;
    private Coroutine _shotDelayRoutine;
    /// <summary>
    /// Duration in seconds of DisplayLineOverTime, used only while _quickSimulation is true.
    /// </summary>
    private float _simulationTime = 0.8f;
    /// <summary>
    /// Id of the last shot ProcessSingleShot finished with, compared in ShotDelay. It is cleared
    /// when there is nothing to draw and by ResetForReports, so the next shot counts as new.
    /// </summary>
    private int? _lastSimulatedShotID;
    /// <summary>
    /// Set by SetActiveView and compared with view in IsActiveView.
    /// </summary>
    private View _activeView;
    /// <summary>
    /// Upper end of the eased step size that ProcessGroupsOfShots uses to thin group trajectories.
    /// </summary>
    private const int LerpValue = 500;
    private const float LinePercentOfDistanceForPerspectiveCamera = 0.002f;
    private const int LINE_TESSELLATION_LEVEL = 20;
    /// <summary>
    /// While false, the isometric handler animates with SimulateRealTimeFlight rather than the
    /// fixed-duration DisplayLineOverTime.
    /// </summary>
    private bool _quickSimulation = false;
    
    /// <summary>
    /// World x and z that SetHittingViewOffset applies to the hitting view's main tracer and
    /// shadow; they are stored so each redraw in HandleSelectedLineRendering puts them back.
    /// </summary>
    private float _xOffsetHittingViewLines;
    private float _zOffsetHittingViewLines;
    /// <summary>
    /// Cached by the isometric handler so ShotDelay can replay the same call once its wait ends.
    /// </summary>
    private LineConfiguration _lastLineConfig;
    private PerformanceShot _lastShot;
    private List<GameObject> _debugPrimitives = new List<GameObject>();
    private float _primativeScale = 0.25f;
    /// <summary>
    /// Slots that SetHittingViewOffset moves, set from the configuration index in
    /// HandleSelectedLineRendering.
    /// </summary>
    private int _mainLineIndex;
    private int _mainShadowIndex;

    /// <summary>
    /// Chooses the width curve in CreateTracerCurve and HandleActiveShotThickness; read from the
    /// cameras controller in Start.
    /// </summary>
    private IsometricViewType _isoViewType;

    /// <summary>
    /// Shader property that DisplayLine sets to the line color on each renderer's material.
    /// </summary>
    private const string BaseColor = "_BaseColor";
    /// <summary>
    /// Compared with the library view's name in SetActiveView.
    /// </summary>
    private const string Isometric = "Isometric";
    private const string Flight = "Flight";
    /// <summary>
    /// Sent on OnFlightStatusEvent when SimulateRealTimeFlight finishes.
    /// </summary>
    private const string EventMessageEnd = "End";
    /// <summary>
    /// Divided by the line's last z to place the first alpha key of a selected tracer; for a 120 m
    /// line the key sits at time 0.1.
    /// </summary>
    private const float MetersToOpacityChangeSelectedShot = 12f;
    /// <summary>
    /// ApplyPositionsToConfiguration puts lines whose landing x is at least 430 on sort order 2 and
    /// the rest on 1.
    /// </summary>
    private const int TargetLinePosition = 430;
    private const float MaxLineThickness = 0.75f;
    /// <summary>
    /// Seconds HandleFlightStatus waits after landing before HandleBallLanding shows and redraws
    /// the lines.
    /// </summary>
    private const float DelayForDrawingTracerSecs = 2.0f;

    /// <summary>
    /// Alpha levels: 0.2 for non-selected tracers, 0.3 for flat lines, 0.5 near an animation's
    /// head, and 0.05 at an animation's start and at the hitting camera's clip point.
    /// </summary>
    private const float MinGradientAlpha = 0.2f;
    private const float MedGradientAlpha = 0.3f;
    private const float HalfGradientAlpha = 0.5f;
    private const float NearlyInvisibleAlpha = 0.05f;
    private const float StartThickness = 0.125f;
    private const float MidThickness = 0.5f;
    private const float EndThickness = 0.55f;
    private const int ThicknessModifier = 5;
    /// <summary>
    /// SimulateRealTimeFlight adds fixedDeltaTime times this to its point counter each fixed step;
    /// with a 0.02 s step that reveals two points per step.
    /// </summary>
    private const int InstantSpeedMod = 100;
    private const float DefaultOfflineLabelJumpSizeYards = 10f;
    /// <summary>
    /// Values for the flight-view offline rescale in DisplayLine, in yards: the 10-yard step sizes
    /// the threshold, and 30 yards is where scaling starts.
    /// </summary>
    private const float DefaultFirstLabelYards = 10f;
    private const float DefaultOfflineSizeThresholdYards = 30f;
    private const float DefaultOfflineScaleFactor = 1f;

    /// <summary>
    /// When true, ProcessSingleShot leaves the hitting view lines' active state as it is before
    /// redrawing them.
    /// </summary>
    private bool _isInFlight;
    /// <summary>
    /// Fixed to pool slots 0 and 1 by AddLineComponents; the hitting view shows or hides these two
    /// directly.
    /// </summary>
    private LineRenderingComponent _selectedLine;
    private LineRenderingComponent _selectedShadow;
    private CamerasController _camerasController;
    private ViewLibrary _viewLibrary;
    private IGenericSessionDataSource _sessionDataSource;
    private ILeftMenuSessionDADataSource _leftMenuSessionDADataSource;
    /// <summary>
    /// While set, DisplayLine and both animation coroutines draw nothing. DisableLineRendering sets
    /// it; ResetLineRendering in the isometric view and ProcessSingleShot outside the flight view
    /// clear it.
    /// </summary>
    private bool _forceStopRendering;
    /// <summary>
    /// Stored from the left menu observable by SwitchButtonsForViewType.
    /// </summary>
    private bool _isHistoricalOnly;
    private DataSystemFacade _dataSystemFacade;

    [SerializeField] private bool _debugSegments = false;

    /// <summary>
    /// Static, so it is shared by every instance. While true, ReceiveShotsFromFlightView ignores
    /// input, DisplayLine uses a flat 0.2 width and IsActiveView returns false.
    /// </summary>
    public static bool GeneratingReport { get; set; }

    /// <summary>
    /// Zenject method injection fills these dependencies, which Start, InitializeAsync and the
    /// drawing methods read.
    /// </summary>
    [Inject]
    private void Constructor(CamerasController camerasController, ViewLibrary viewLibrary, IGenericSessionDataSource sessionDataSource, DataSystemFacade dataSystemFacade, ILeftMenuSessionDADataSource leftMenuSessionDADataSource)
    {
        _camerasController = camerasController;
        _viewLibrary = viewLibrary;
        _sessionDataSource = sessionDataSource;
        _dataSystemFacade = dataSystemFacade;
        _leftMenuSessionDADataSource = leftMenuSessionDADataSource;
    }

    private void Awake()
    {
        // Selecting a recommended club hides the lines and blocks drawing; ending a session lets
        // the isometric instance recover.
        EventManager.Instance.GetEvent<OnRecommendedClubSelected>().simpleEvent += DisableLineRendering;
        EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += ResetLineRendering;
    }

    /// <summary>
    /// Hides the pooled lines first, then sets the stop flag so redraws stay blocked until
    /// ProcessSingleShot or ResetLineRendering clears it.
    /// </summary>
    private void DisableLineRendering()
    {
        SetVisibility(false);
        _forceStopRendering = true;
    }

    private void ResetLineRendering()
    {
        // Only the isometric instance comes back on session end; other views keep the stop flag
        // until ProcessSingleShot clears it.
        if (view == View.IsometricView)
        {
            SetVisibility(true);
            _forceStopRendering = false;
        }
    }

    public void InitializeAsync()
    {
        // Lines start visible; SetVisibility has no effect in the hitting view.
        SetVisibility(true);

        if (usedForFlightView)
        {
            // Flight-view instances always start as single tracer; compare-mode toggles can later
            // switch them to groups.
            selectedLineRenderSetting = LineRenderSetting.SingleTracer;
        }

        if (!isPartOfScreenshotSystem && !usedForFlightView)
        {
            // This subscription has no AddTo, unlike the flight view's; every non-null comparison
            // emitted after this redraws the lines.
            _sessionDataSource.OnShotGroupsForComparisonObservable
                .Where(comparison => comparison != null)
                .Subscribe(comparison =>
                {
                    if (comparison == null) return;
                    HandleComparisonOfShotGroups(comparison);
                });
        }

        GetComponent<IsometricViewOverlayComponent>(); // again here for flight view renders old iso sessions!

        // The flight view redraws on config change, view selection and compare toggle, and returns
        // before the single-tracer flight events are wired.
        if (view == View.FlightView)
        {
            EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().simpleEvent += OnViewChanged;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += SetActiveView;
            _sessionDataSource.OnCompareModeToggleObservable
                .Subscribe(OnCompareModeToggle)
                .AddTo(this);
            return;
        }
        
        if (selectedLineRenderSetting == LineRenderSetting.SingleTracer)
        {
            // Single-tracer instances hide the tracer while the ball is in the air and when the
            // session ends.
            EventManager.Instance.GetEvent<OnFlightStatusEvent>().boolEvent += HandleFlightStatus;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += HandleSessionEnded;
        }
    }

    private void OnViewChanged()
    {
        HandleLineRenderChange();
    }

    private void OnCompareModeToggle(bool isCompareModeOn)
    {
        // already reacting to comparison groups selected, sooo gotta just handle toggle
        RespondToTracerSettingChange(isCompareModeOn);
    }

    /// <summary>
    /// Event handler with a sender argument. It stores the camera type, redraws once with the next
    /// non-null comparison so new widths apply, and then resizes the trail.
    /// </summary>
    private void UpdateLineThicknessFromViewType(object sender, IsometricViewType isoViewType)
    {
        _isoViewType = isoViewType;

        _sessionDataSource.OnShotGroupsForComparisonObservable
            .Where(comparison => comparison != null)
            .Take(1)
            .Subscribe(comparison =>
            {
                if (comparison == null) return;
                HandleComparisonOfShotGroups(comparison);
            });

        HandleActiveShotThickness();
    }

    private void HandleActiveShotThickness()
    {
        if (_activeShotTrail == null) return;

        // Isometric and Back use the tapered tracer curve. Overhead and any other type use a flat
        // 1.5 width keyed up to time 0.9, and Overhead also sets the trail's end width to 0.05.
        switch (_isoViewType)
        {
            case IsometricViewType.Isometric:
            case IsometricViewType.Back:
                _activeShotTrail.widthCurve = CreateTracerCurve(_isoViewType, false);
                return;
            case IsometricViewType.Overhead:
                _activeShotTrail.widthCurve = AnimationCurve.Linear(0f, TracerWidthNearAll, TracerEndPoint, TracerWidthNearAll);
                _activeShotTrail.endWidth = TracerWidthEndDtl;
                return;
            default:
                _activeShotTrail.widthCurve = AnimationCurve.Linear(0f, TracerWidthNearAll, TracerEndPoint, TracerWidthNearAll);
                return;
        }
    }

    private void OnDestroy()
    {
        // Removes the handlers added in Awake and InitializeAsync, following the same view and
        // setting checks so that only the ones actually added are removed.
        EventManager.Instance.GetEvent<OnRecommendedClubSelected>().simpleEvent -= DisableLineRendering;

        GetComponent<IsometricViewOverlayComponent>(); // again here for flight view renders old iso sessions!
        if (view == View.FlightView)
        {
            EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().simpleEvent -= OnViewChanged;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= SetActiveView;
            return;
        }

        if (selectedLineRenderSetting == LineRenderSetting.SingleTracer)
        {
            EventManager.Instance.GetEvent<OnFlightStatusEvent>().boolEvent -= HandleFlightStatus;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= HandleSessionEnded;
        }
    }

    private void Start()
    {
        // Reads the camera type before the first draw, so both the trail and CreateTracerCurve
        // start with the current type.
        _isoViewType = _camerasController.GetIsometricCameraType();
        HandleActiveShotThickness();

        // AddTo ties the subscription to this component's lifetime.
        _leftMenuSessionDADataSource.OnIsHistoricalSessionsOnlyObservable
            .Subscribe(SwitchButtonsForViewType)
            .AddTo(this);
    }

    private void OnEnable()
    {
        // Screenshot instances get no live events; they draw only when called directly.
        if (isPartOfScreenshotSystem)
        {
            return;
        }

        if (!usedForFlightView)
        {
            // Only ordinary non-flight instances react to comparison changes and to launch, spin
            // and club processing.
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
            EventManager.Instance.GetEvent<OnShotTaken>().objectEvent += HandleOnBallLaunch;
            EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent += HandleOnShotUpdateFromSpin;
            EventManager.Instance.GetEvent<OnShotClubProcessed>().objectEvent += HandleOnClubProcessed;
        }
    }


    private void OnDisable()
    {
        if (isPartOfScreenshotSystem)
        {
            return;
        }

        if (!usedForFlightView)
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonOfShotGroups;
            EventManager.Instance.GetEvent<OnShotTaken>().objectEvent -= HandleOnBallLaunch;
            EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent -= HandleOnShotUpdateFromSpin;
            EventManager.Instance.GetEvent<OnShotClubProcessed>().objectEvent -= HandleOnClubProcessed;
        }
    }

    /// <summary>
    /// Stores the historical-only flag from the left menu.
    /// </summary>
    private void SwitchButtonsForViewType(bool isHistoricalOnly)
    {
        _isHistoricalOnly = isHistoricalOnly;
    }

    /// <summary>
    /// Stops any running animation or delay coroutine and clears the last shot id, so the next draw
    /// treats every shot as new.
    /// </summary>
    public void ResetForReports()
    {
        StopAllCoroutines();
        _lastSimulatedShotID = null;
    }

    /// <summary>
    /// Flight view entry point. It stores the pixel scale for widths and marks lines visible only
    /// when groups exist. With null groups the single-shot path draws and then hides everything
    /// again, because _visibility is false.
    /// </summary>
    public void ReceiveShotsFromFlightView(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, float pixelsToUnit)
    {
        if (GeneratingReport)
        {
            return;
        }
        
        _flightViewPixelsToUnit = pixelsToUnit;
        _visibility = shotGroupsForComparison.ShotGroups != null;
        HandleComparisonOfShotGroups(shotGroupsForComparison);
    }

    /// <summary>
    /// Draws the comparison on this view's tracers: with a single tracer, in the hitting view or
    /// without a group list, the selected shot alone; otherwise every enabled shot of the compared
    /// groups, then the selected one. Each shot takes two lines, the tracer and its shadow.
    /// </summary>
    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        if (shotGroupsForComparison == null) return;

        var shotGroups = shotGroupsForComparison.ShotGroups;
        // The hitting view always takes the single path, whatever the setting.
        if (selectedLineRenderSetting == LineRenderSetting.SingleTracer || view == View.HittingView || shotGroups == null)
        {
            // Makes sure the selected tracer and shadow exist at slots 0 and 1, then deactivates
            // every other pooled line left over from group mode.
            AddLineComponents(2);
            _lineComponents.Skip(2).ToList().ForEach(line => line.InitializePooledObject(false));
            ProcessSingleShot(shotGroupsForComparison.SelectedShot.Shot, _lineThickness);
            return;
        }

        // Two slots per shot in every group plus one pair for the selected shot; groups of 3 and 4
        // shots need 16 lines. Skipped shots are counted too, so the pool is never smaller than
        // the slots used.
        AddLineComponents(2 * (shotGroups.Sum(shotGroup => shotGroup.Shots.Count) + 1));
        ProcessGroupsOfShots(shotGroupsForComparison);
    }

    /// <summary>
    /// Takes tracer lines from the view's line pool until this system holds the count asked for;
    /// the hitting view's selected tracer and its shadow are the first two.
    /// </summary>
    private void AddLineComponents(int count)
    {
        if (_lineComponents.Count < count)
        {
            // Only the shortfall is requested from the pool; 6 held and 10 asked fetches 4.
            _lineComponents.AddRange(linePoolingController.GetPoolables(count - _lineComponents.Count));
        }

        // ??= assigns only once, and the list is only ever appended to, so these references stay
        // on slots 0 and 1 for the object's lifetime.
        _selectedLine ??= (LineRenderingComponent)_lineComponents[0];
        _selectedShadow ??= (LineRenderingComponent)_lineComponents[1];
    }

    #region IGlobalSignalReceiver
    private void HandleOnBallLaunch(object obj)
    {
        // A new launch means the tracer is not drawn yet and opens the shot half of the isometric
        // gate.
        _flightRendered = false;
        _shotReceived = true;
    }

    private void HandleOnShotUpdateFromSpin(object obj)
    {
        _spinDataReceived = true;
    }

    private void HandleOnClubProcessed(object obj)
    {
        _clubDataReceived = true;
    }
    #endregion

    #region Line Rendering
    private void HandleSelectedLineRendering(LineConfiguration lineConfiguration)
    {
        // Hitting view: the selected tracer always goes to slot 0 with selected-shot alpha
        // adjusted for the hitting camera's near clip plane.
        DisplayLine(0, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.GradientAlphaKeys, lineConfiguration.LayerOrder, false, true, false, true);

        if (lineConfiguration.LineToDisplay != null)
        {
            // The shadow is a copy with y set to 0, so it traces the ground track of the same
            // points.
            var flatLine = new Vector3[lineConfiguration.LineToDisplay.Length];
            lineConfiguration.LineToDisplay.CopyTo(flatLine, 0);
            for (var i = 0; i < flatLine.Length; i++)
            {
                flatLine[i].y = 0f;
            }

            // The flight view draws no shadow here.
            if (view != View.FlightView)
            {
                DisplayLine(1, flatLine, Color.black, _defaultAlphaKeys, -2, true, true, false, true);
            }
        }

        // The index is 0 on this path, so the offset moves slots 0 and 1.
        _mainLineIndex = lineConfiguration.Index;
        _mainShadowIndex = lineConfiguration.Index + 1;
        SetHittingViewOffset(_xOffsetHittingViewLines, _zOffsetHittingViewLines);
    }

    public void SetHittingViewOffset(float x, float z)
    {
        // Queued on the main-thread dispatcher, so callers on other threads can use it; Unity
        // transforms may only be changed on the main thread.
        UnityMainThreadDispatcher.Instance().Enqueue(()=>
        {
            _xOffsetHittingViewLines = x;
            _zOffsetHittingViewLines = z;
            // The guard covers an empty pool and a shadow slot past the end; the main slot is one
            // lower, so it is in range too.
            if (_lineComponents.Count() > 0 && _mainShadowIndex < _lineComponents.Count())
            {
                Vector3 lineOldPos = _lineComponents[_mainLineIndex].GetTransform().position;
                // Only x and z are replaced; each line keeps its own height.
                _lineComponents[_mainLineIndex].GetTransform().position = new Vector3(_xOffsetHittingViewLines, lineOldPos.y, _zOffsetHittingViewLines);
                Vector3 shadowOldPos = _lineComponents[_mainShadowIndex].GetTransform().position;
                _lineComponents[_mainShadowIndex].GetTransform().position = new Vector3(_xOffsetHittingViewLines, shadowOldPos.y, _zOffsetHittingViewLines);
            }
        });
    }

    private void HandleGroupLineRendering(LineConfiguration lineConfiguration)
    {
        // usePassedGradient stays false, so DisplayLine computes its own alpha (0.2 for a
        // non-selected tracer) and the configuration's keys are not used.
        DisplayLine(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.GradientAlphaKeys, lineConfiguration.LayerOrder);
    }

    private void HandleSelectedLineRenderingFlightView(LineConfiguration lineConfiguration)
    {
        // Selected shot in the flight view: DisplayLine's flight-view branch makes it opaque,
        // widest and on the visible layer.
        DisplayLine(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.GradientAlphaKeys, lineConfiguration.LayerOrder, false, true);
    }

    private void HandleSelectedLineRenderingIsometric(LineConfiguration lineConfiguration, bool renderFlight, PerformanceShot shot)
    {
        // Kept so ShotDelay can replay this exact call after its wait.
        _lastLineConfig = lineConfiguration;
        _lastShot = shot;
        // First case: both launch and spin have arrived. The flags are cleared before starting, so
        // the next animation needs a fresh pair of events.
        if (_shotReceived && _spinDataReceived)
        {
            _shotReceived = false;
            _spinDataReceived = false;
            // Any running animation or pending delay is stopped so only one coroutine writes to
            // these slots.
            if (_flightPathRoutine != null)
            {
                StopCoroutine(_flightPathRoutine);
            }
            
            if (_shotDelayRoutine != null)
            {
                StopCoroutine(_shotDelayRoutine);
            }

            if (_quickSimulation)
            {
                _flightPathRoutine = StartCoroutine(DisplayLineOverTime(_simulationTime, lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color,
                    lineConfiguration.LayerOrder, lineConfiguration.LineThickness));
            }
            else
            {
                _flightPathRoutine = StartCoroutine(SimulateRealTimeFlight(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.LayerOrder, lineConfiguration.LineThickness));
            }
            
        }
        else if (!_shotReceived && renderFlight)
        {
            if (_clubDataReceived)
            {
                _clubDataReceived = false;
                return;
            }
            if (_flightPathRoutine != null)
            {
                StopCoroutine(_flightPathRoutine);
            }

            if (_quickSimulation)
            {
                _flightPathRoutine = StartCoroutine(DisplayLineOverTime(_simulationTime, lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color,
                    lineConfiguration.LayerOrder, lineConfiguration.LineThickness));
            }
            else
            {
                _flightPathRoutine = StartCoroutine(SimulateRealTimeFlight(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.LayerOrder, lineConfiguration.LineThickness, true));
            }
        }
        else if (_flightPathRoutine == null && _flightRendered && !renderFlight)
        {
            // calling again to get rid of potential leftover offline indicator
            DisplayLine(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.GradientAlphaKeys, lineConfiguration.LayerOrder, false, true);
            //extra line for shadow
            var flatLine = new Vector3[lineConfiguration.LineToDisplay.Length];
            lineConfiguration.LineToDisplay.CopyTo(flatLine, 0);
            for (var i = 0; i < flatLine.Length; i++)
            {
                flatLine[i].y = 0f;
            }
            DisplayLine(lineConfiguration.Index + 1, flatLine, Color.black, _defaultAlphaKeys, -2, true, true);
        }
        else if (_flightPathRoutine != null)
        {
            if (_clubDataReceived)
            {
                _clubDataReceived = false;
                return;
            }
            StopCoroutine(_flightPathRoutine);
            _flightPathRoutine = StartCoroutine(SimulateRealTimeFlight(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.LayerOrder, lineConfiguration.LineThickness, true));
        }
        else
        {
            //start a short coroutine that allows enough time to get the spin data to the shot before rendering 
            if (_shotDelayRoutine != null)
            {
                StopCoroutine(_shotDelayRoutine);
            }
            _shotDelayRoutine = StartCoroutine(ShotDelay());
        }
        // IsRenderingNotFlight is passed as the condition for the isometric camera; it turns true
        // once _flightPathRoutine is null.
        _camerasController.EnableIsometricCameraUntil(IsRenderingNotFlight);
    }

    /// <summary>
    /// After 25 ms both gate flags are set, so the replayed call takes the first branch and starts
    /// the animation.
    /// </summary>
    private IEnumerator ShotDelay()
    {
        yield return new WaitForSeconds(ShotDelayInSeconds);
        _shotReceived = true;
        _spinDataReceived = true;
        HandleSelectedLineRenderingIsometric(_lastLineConfig, _lastShot.Id != _lastSimulatedShotID, _lastShot);
    }

    public bool IsRenderingNotFlight()
    {
        // _flightPathRoutine is reset to null at the end of each animation coroutine, which makes
        // this true again.
        return _flightPathRoutine == null;
    }
    
    public void RespondToTracerSettingChange(bool groupOfTracers)
    {
        if (groupOfTracers)
        {
            SwitchToGroupOfTracers();
        }
        else
        {
            SwitchToSingleTracer();
        }
    }
    
    private void SwitchToGroupOfTracers()
    {
        selectedLineRenderSetting = LineRenderSetting.GroupsOfTracers;
        HandleLineRenderChange();
    }

    private void SwitchToSingleTracer()
    {
        // Turning compare off gives flight-view instances SingleTracer. Others get
        // ComparisonTracers, which HandleComparisonOfShotGroups still draws as groups outside the
        // hitting view.
        selectedLineRenderSetting = usedForFlightView ? LineRenderSetting.SingleTracer : LineRenderSetting.ComparisonTracers;
        HandleLineRenderChange();
    }

    private void HandleLineRenderChange()
    {
        // Take(1) redraws once with the next non-null comparison and then ends the subscription.
        _sessionDataSource.OnShotGroupsForComparisonObservable
            .Where(comparison => comparison != null)
            .Take(1)
            .Subscribe(comparison =>
            {
                if (comparison == null) return;
                HandleComparisonOfShotGroups(comparison);
            });
    }

    private bool VectorsContainsNans(Vector3[] lineToDisplay)
    {
        // A single NaN coordinate in any point marks the whole line as unusable.
        return lineToDisplay.ToList().Any(vector => float.IsNaN(vector.x) || float.IsNaN(vector.y) || float.IsNaN(vector.z));
    }

    /// <summary>
    /// All line writes happen here: a two-key color gradient, alpha keys (computed unless
    /// usePassedGradient), a width chosen by mode, then positions, sort order, material color and
    /// gradient. It returns without drawing on the stop flag, a null line, NaN points or an index
    /// past the pool.
    /// </summary>
    private void DisplayLine(int index, Vector3[] lineToDisplay, Color32 color, GradientAlphaKey[] gradientAlphaKeys, int displayOrder, 
        bool isFlatLine = false, bool isSelectedShot = false, bool usePassedGradient = false, bool adjustForCameraClipping = false)
    {
        if (_forceStopRendering) return;

        var lineColorGradient = new Gradient();
        var colorKeys = new []
        {
            new GradientColorKey(color, 0f),
            new GradientColorKey(color, 1f)
        };

        // The code below is used to dynamically adjust the opacity of the tracer through a radial gradient
        // on the line, making areas closer to camera less prominent than areas that are more distant from the camera.
        // This helps reduce confusion whenever there are multiple tracers present, without having to get involved
        // with the creation of a new custom shader.
        // The trick is: based on each line's max z-value (which should always equal the shot carry distance) and on
        // the hitting view camera's clip plane distance, we adjust the gradient so that the tracer will revert
        // back to full opacity around the same point when the camera loses the clip plane distance from the trajectory.
        
        if (lineToDisplay != null)
        {
            if (VectorsContainsNans(lineToDisplay))
            {
                Logger.LogError("trying to render a line with NaN positions, skipping render");
                return;
            }
            
            // The last point's z is used as the line's length when placing key times;
            // ProcessSingleShot sorts points by z so that this is the farthest point.
            var maxLineZ = lineToDisplay[lineToDisplay.Length - 1].z;
            
            if (!usePassedGradient)
            {
                GradientAlphaKey[] alphaKeys;

                if (isSelectedShot)
                {
                    // For a 120 m line, low is 0.1, so keys run from time 0.1 to 1.
                    var low = MetersToOpacityChangeSelectedShot/maxLineZ;
                    if (isFlatLine)
                    {
                        alphaKeys = new[]
                        {
                            new GradientAlphaKey(MedGradientAlpha, low),
                            new GradientAlphaKey(MedGradientAlpha, 1f),
                        };
                    }
                    else
                    {
                        alphaKeys = new []
                        {
                            new GradientAlphaKey(0.75f, low),
                            new GradientAlphaKey(0.75f, 1f)
                        };
                    }
                    // With a 0.3 near clip and a 120 m line the clip point is 0.0025. The last key
                    // moves to 1.0025, and a 0.05 key is inserted at 0.0025 as the second key.
                    if (adjustForCameraClipping) 
                    {
                        var hitViewCamera = _camerasController.GetCamerasByType<HittingViewCameraItem>();
                        var hitViewCameraClipPlaneDistance = hitViewCamera.GetCamera().nearClipPlane;
                        
                        //get timing for camera clip plane in relation to the whole gradient
                        var hitViewClippingPoint = hitViewCameraClipPlaneDistance/maxLineZ;
                        
                        
                        //adjust keys to account for camera clipping (if camera clipped, opacity percentages no longer apply)
                        alphaKeys[alphaKeys.Length - 1].time = alphaKeys[alphaKeys.Length - 1].time + hitViewClippingPoint;
                        
                        
                        //preserve camera clipping in log and add empty space where the clipping is so the tracer gradients with 4 steps
                        var keyList = alphaKeys.ToList();
                        keyList.Insert(1, new GradientAlphaKey(NearlyInvisibleAlpha, hitViewClippingPoint));
                        alphaKeys = keyList.ToArray();
                    }
                        
                }
                else
                {
                    // Non-selected shots get uniform alpha: 0.3 for flat shadows and 0.2 for
                    // tracers.
                    alphaKeys = isFlatLine 
                        ? new[] {new GradientAlphaKey(MedGradientAlpha, 0f), new GradientAlphaKey(MedGradientAlpha, 1f)} 
                        : new[] {new GradientAlphaKey(MinGradientAlpha, 0f), new GradientAlphaKey(MinGradientAlpha, 1f)};
                }


                // Flight-view tracers are always opaque, replacing any keys chosen above;
                // flight-view shadows keep theirs.
                if (usedForFlightView && !isFlatLine)
                {
                    alphaKeys = new[] {new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)};
                }

                lineColorGradient.SetKeys(colorKeys, alphaKeys);
            }
            else
            {
                lineColorGradient.SetKeys(colorKeys, gradientAlphaKeys);
            }

            // The gradient is already built, but an undersized pool just drops this draw.
            if (_lineComponents == null || _lineComponents.Count <= index)
            {
                return;
            }

            // Outside the hitting view every draw reactivates its slot, which is why
            // ProcessSingleShot hides lines again while hidden.
            if (view != View.HittingView)
            {
                _lineComponents[index].InitializePooledObject(true);
            }

            var lineRenderingComponent = (LineRenderingComponent)_lineComponents[index];
            if (GeneratingReport)
            {
                // Reports use a flat 0.2 width whatever the view or selection.
                var reportAnimCurve = new AnimationCurve(new Keyframe(0f, LineThickness), new Keyframe(1f, LineThickness));
                lineRenderingComponent.SetWidthCurve(reportAnimCurve, true);
            }
            else
            {
                if (!usedForFlightView)
                {
                    lineRenderingComponent.SetWidthCurve(CreateTracerCurve(_isoViewType, isSelectedShot));
                }
                else
                {
                    float mod;
                    if (isSelectedShot)
                    {
                        mod = ThicknessModifierForSelectedShotFlightView * _flightViewPixelsToUnit;
                        // The selected line is always on the visible layer; other lines are
                        // visible only in group modes.
                        lineRenderingComponent.SetToVisibleLayer(true);
                    }
                    else
                    {
                        mod = ThicknessModifierForNonselectedShotFlightView * _flightViewPixelsToUnit;
                        lineRenderingComponent.SetToVisibleLayer(selectedLineRenderSetting != LineRenderSetting.SingleTracer);
                    }

                    var animationCurve = new AnimationCurve(new Keyframe(0f, mod), new Keyframe(1f, mod));
                    lineRenderingComponent.SetWidthCurve(animationCurve);
                    
                    float largestOfflineDistance;
                    // With shots in the current comparison, the comparison system's largest
                    // offline is used. Otherwise the active shot's offline is used, converted from
                    // metres with YDSConversionValue, or 0 with no active shot.
                    var largestOffline = ServiceLocator.Instance.ComparisonSystem.GetLargestOffline();
                    var offlineDistance = 0f;
                    if (_dataSystemFacade.ActiveManager.ActiveShot != null)
                    {
                        offlineDistance = _dataSystemFacade.ActiveManager.ActiveShot.BallData.FlightOfflineDistance_M * UnitLibrary.YDSConversionValue;
                    }

                    if (ServiceLocator.Instance.ComparisonSystem.Current.ShotCount > 0)
                    {
                        largestOfflineDistance = largestOffline;
                    }
                    else
                    {
                        largestOfflineDistance = offlineDistance;
                    }
                    
                    var linePointOfflineDistance = GetOfflineFromLinePoints(lineToDisplay);
                    var offlineScaleFactor = 1f;
                    var offlineThreshold = DefaultFirstLabelYards;
                    // At a largest offline of 45 yards: (45 − 30) / 10 = 1.5, rounded up to 2, so
                    // the threshold is 30 and the scale is 1/3. At 30 yards or less they stay 10
                    // and 1.
                    if (Math.Abs(largestOfflineDistance) > DefaultOfflineSizeThresholdYards)
                    {
                        offlineThreshold = DefaultFirstLabelYards + ((float)Math.Ceiling((Math.Abs(largestOfflineDistance) - DefaultOfflineSizeThresholdYards) / DefaultFirstLabelYards) * DefaultFirstLabelYards);
                        offlineScaleFactor = 1 / (float)(1 + Math.Ceiling((Math.Abs(largestOfflineDistance) - DefaultOfflineSizeThresholdYards) / DefaultFirstLabelYards));
                    }

                    // Only lines whose own lateral spread is under the threshold are narrowed, so
                    // wide shots keep their true spread.
                    if (linePointOfflineDistance < offlineThreshold)
                    {
                        // The rescale edits this array in place, so the caller's point array
                        // changes as well.
                        lineToDisplay = RescaleTracersVertically(lineToDisplay, offlineScaleFactor);
                    }

                }
            }

            var component = lineRenderingComponent.GetLineRenderer();
            component.positionCount = lineToDisplay.Length;
            component.SetPositions(lineToDisplay);
            component.sortingOrder = displayOrder;
            // Reading material gives this renderer its own material instance, so setting the color
            // does not affect other lines that share the material.
            component.material.SetColor(BaseColor, color);
            component.colorGradient = lineColorGradient;
        }
    }

    private const float TracerWidthEndDtl = 0.05f;
    private const float TracerWidthNearAll = 1.5f;
    private const float TracerThreeQuarterPont = 0.75f;
    private const float TracerEndPoint = 0.9f;
    
    // Here Be Dragons. This is how we get the wierd thicknesses and thicks. Sufficiently mathsed or artsyed out to look ok. 
    private AnimationCurve CreateTracerCurve(IsometricViewType viewType, bool isSelectedShot)
    {
        // Back view widths are 0.125, 0.5 and 0.55; other types use 0.625, 2.5 and 2.75. Keys sit
        // at times 0, 0.75 and 0.9.
        float startThickness;
        float midThickness;
        float endThickness;
        
        switch (viewType)
        {
            case IsometricViewType.Back:
            {
                startThickness = StartThickness;
                midThickness = MidThickness;
                endThickness = EndThickness;
                break;
            }
            default:
            {
                // The raw value is range-checked, so enum values outside 0 to 2 throw rather than
                // getting the wide curve.
                if ((int)viewType < 0 || (int)viewType > 2)
                {
                    throw new ArgumentOutOfRangeException(nameof(viewType), viewType, null);
                }

                startThickness = 0.625f;
                midThickness = 2.5f;
                endThickness = 2.75f;
                break;
            }
        }

        var thicknessCurve = new AnimationCurve();
        thicknessCurve.AddKey(0f, startThickness);
        thicknessCurve.AddKey(TracerThreeQuarterPont, midThickness);
        thicknessCurve.AddKey(TracerEndPoint, endThickness);
        return thicknessCurve;
    }

    /// <summary>
    /// Hides all pooled lines, then draws each enabled, non-selected shot that has positions as a
    /// thinned tracer in its group's color at even slots. Finally it draws the selected shot at the
    /// next free slot; with no selected shot it stops coroutines and clears the last shot id.
    /// </summary>
    private void ProcessGroupsOfShots(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, GradientAlphaKey[] gradientAlphaKeys = null)
    {
        // One struct is reused for all shots; each field is set before every use, and the color is
        // set per group.
        var lineConfiguration = new LineConfiguration();
        var selectedShot = shotGroupsForComparison.SelectedShot.Shot;
        if (gradientAlphaKeys == null)
        {
            gradientAlphaKeys = _defaultAlphaKeys;
        }
        
        var index = 0;
        _lineComponents.ForEach(line =>
        {
            line.InitializePooledObject(false);
        });
        
        for (var i = 0; i < shotGroupsForComparison.ShotGroups.Count; i++)
        {
            var shotGroup = shotGroupsForComparison.ShotGroups[i];
            lineConfiguration.Color = (Color)shotGroup.Color;
            
            for (var j = 0; j < shotGroup.Shots.Count; j++)
            {
                // The selected shot is skipped here because it is drawn last, on top, by
                // ProcessSingleShot.
                if (shotGroup.Shots[j] == selectedShot || !shotGroup.Shots[j].Enabled || shotGroup.Shots[j].ProjectilePositions == null ||
                    shotGroup.Shots[j].ProjectilePositions.Count == 0)
                {
                    continue;
                }
                lineConfiguration.GradientAlphaKeys = gradientAlphaKeys;
                lineConfiguration.Index = index;

                var positions = new List<Vector3>();
                var originalPositions = shotGroup.Shots[j].ProjectilePositions.ToVector3();

                // The step eases from 1 toward 500 with InSine over kept-point count divided by
                // total points, so early points stay dense and later ones grow sparse. With 200
                // points, indices 0 to 8 are all kept, then the step becomes 2 and keeps widening.
                var stepCount = 0f;
                var stepSize = 0;
                var positionIndex = 0;
                // The loop never passes the second-to-last index, and the last point is appended
                // once afterwards; a single-point line keeps just that point.
                while (positionIndex + stepSize < originalPositions.Count - 1)
                {
                    positionIndex += stepSize;
                    positions.Add(originalPositions[positionIndex]);
                    stepCount++;
                    stepSize = Mathf.FloorToInt(DOVirtual.EasedValue(1f, LerpValue, stepCount / originalPositions.Count, Ease.InSine));
                }
                positions.Add(originalPositions.Last());

                ApplyPositionsToConfiguration(ref lineConfiguration, positions.ToArray(), _lineThickness);
                HandleGroupLineRendering(lineConfiguration);
                // Slots advance by two, leaving index + 1 free for a shadow, although group
                // tracers draw none.
                index += 2;
            }
        }

        if (selectedShot == null)
        {
            StopAllCoroutines();
            _lastSimulatedShotID = null;
            return;
        }

        ProcessSingleShot(selectedShot, _lineThickness, index);
    }

    private void CreatePrimitiveForPoints(List<Vector3> list)
    {
        // Places a sphere scaled by _primativeScale at each point, parented to this object, and
        // starts a fresh tracking list.
        _debugPrimitives = new List<GameObject>();
        foreach (var vector in list)
        {
            var prim = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            prim.transform.SetParent(transform);
            prim.transform.localScale = Vector3.one * _primativeScale;
            prim.transform.position = vector;
            _debugPrimitives.Add(prim);
        }
    }

    /// <summary>
    /// Render a single shot on the current view
    /// </summary>
    /// <param name="shot"></param>
    /// <param name="thickness"></param>
    /// <param name="index"></param>
    private void ProcessSingleShot(PerformanceShot shot, AnimationCurve thickness, int index = 0)
    {
        // Nothing to draw clears the last shot id, so the next shot is not treated as already
        // drawn.
        if (shot == null || shot?.ProjectilePositions == null || shot.ProjectilePositions.Count == 0)
        {
            _lastSimulatedShotID = null;
            return;
        }
        
        if (view != View.FlightView)
        {
            // Drawing a shot outside the flight view lifts the stop set by a recommended-club
            // selection.
            _forceStopRendering = false;
        }

        var lineConfiguration = new LineConfiguration();
        lineConfiguration.Color = (Color)shot.ShotGroup.Color;
        lineConfiguration.GradientAlphaKeys = _selectedAlphaKeys;
        lineConfiguration.Index = index;
        
        // Sorting by z makes the last point the farthest downrange, which DisplayLine reads as the
        // line length and ApplyPositionsToConfiguration as the landing point.
        var positions = shot?.ProjectilePositions?.ToVector3().ToList();
        positions = positions?.OrderBy(v => v.z).ToList();

        ApplyPositionsToConfiguration(ref lineConfiguration, positions.ToArray(), thickness);
    
        switch (view)
        {
            case View.HittingView:
            {
                var activeHistoryShot = _sessionDataSource.GetActiveShot();
                // The hitting lines show only when this shot is the same object as the session's
                // active history shot and that entry is active and enabled; otherwise both are
                // hidden and not redrawn.
                if (activeHistoryShot == null || !ReferenceEquals(activeHistoryShot.Value, shot) || !activeHistoryShot.IsActive || !activeHistoryShot.IsEnabled)
                {
                    _selectedLine.SetGameObjectActive(false);
                    _selectedShadow.SetGameObjectActive(false);
                }
                else
                {
                    if (!_isInFlight)
                    {
                        _selectedLine.SetGameObjectActive(true);
                        _selectedShadow.SetGameObjectActive(true);
                    }
                    HandleSelectedLineRendering(lineConfiguration);
                }

                break;
            }
            case View.IsometricView:
            {
                var viewModel = _sessionDataSource.GetShotViewModelByShot(shot);
                // The isometric tracer is drawn as non-selected, with 0.2 alpha and the tapered
                // width. Its shadow uses selected-shot alpha at sort order -2.
                DisplayLine(lineConfiguration.Index, lineConfiguration.LineToDisplay, lineConfiguration.Color, lineConfiguration.GradientAlphaKeys, lineConfiguration.LayerOrder);
                var flatLine = new Vector3[lineConfiguration.LineToDisplay.Length];
                lineConfiguration.LineToDisplay.CopyTo(flatLine, 0);
                for (var i = 0; i < flatLine.Length; i++)
                {
                    flatLine[i].y = 0f;
                }
                DisplayLine(lineConfiguration.Index + 1, flatLine, Color.black, _defaultAlphaKeys, -2, true, true);
                break;
            }
            case View.FlightView:
            {
                // Only flight-view instances draw in this case; others with a FlightView setting
                // draw nothing.
                if (usedForFlightView)
                {
                    HandleSelectedLineRenderingFlightView(lineConfiguration);
                }

                break;
            }
        }

        _lastSimulatedShotID = shot.Id;
        // Outside the hitting view DisplayLine reactivates lines, so while hidden they are
        // switched off again after drawing.
        if (!_visibility)
        {
            SetVisibility(false);   
        }
    }

    private void ApplyPositionsToConfiguration(ref LineConfiguration lineConfiguration, Vector3[] positions, AnimationCurve animationCurve)
    {
        if (positions != null)
        {
            lineConfiguration.LineToDisplay = positions;
            lineConfiguration.LandingPosition = positions[positions.Length - 1];
            
            // A landing x of 450 gives order 2 and an x of 10 gives 1; the array must hold at
            // least one point.
            lineConfiguration.LayerOrder = lineConfiguration.LandingPosition.x >= TargetLinePosition
                ? 2
                : 1;
            
            lineConfiguration.LineThickness = animationCurve;
        }
    }
    
    private void SetVisibility(bool isVisible)
    {
        // The hitting view manages visibility through its selected line and shadow instead.
        if (view == View.HittingView) return;
        
        _visibility = isVisible;
        for (var i = 0; i < _lineComponents.Count; i++)
        {
            _lineComponents[i].InitializePooledObject(isVisible);
        }
    }

    /// <summary>
    /// Once the ball has landed, the line will keep being displayed for X more seconds to prevent inconsistent tracer gradients (related to FPS)
    /// </summary>
    /// <param name="onGround"></param>
    private void HandleFlightStatus(bool onGround)
    {
        // While the ball is airborne the lines hide. On landing a DOTween sequence waits 2 s and
        // then calls HandleBallLanding, which shows the lines and redraws.
        if (onGround == false) // in flight
        {
            SetVisibility(false);
            return;
        }
        
        var seq = DOTween.Sequence();
        seq.AppendInterval(DelayForDrawingTracerSecs).OnComplete(HandleBallLanding);
        seq.Play();
    }

    private void HandleSessionEnded()
    {
        SetVisibility(false);
    }

    private void HandleBallLanding()
    {
        SetVisibility(true);
        _sessionDataSource.OnShotGroupsForComparisonObservable
            .Where(comparison => comparison != null)
            .Take(1)
            .Subscribe(comparison =>
            {
                if (comparison == null) return;
                HandleComparisonOfShotGroups(comparison);
            });
    }

    public void SetFullOpacityOnAllLines(bool value)
    {
        // Stores the full-opacity flag.
        _isFullOpacityOn = value;
    }

    public void UpdateLineThickness(float orthographicSize)
    {
        // An orthographic size of 50 gives a flat width of 0.15.
        var i = orthographicSize * LineThicknessMod;
        _lineThickness = AnimationCurve.Linear(0f, i, 1f, i);
    }
    #endregion

    #region coroutines
    /// <summary>
    /// Draw the line over a period of seconds. Creates a flat points list out of the line points and renders both the shadow and the tracer.
    /// </summary>
    /// <param name="time"></param>
    /// <param name="lineToDisplay"></param>
    /// <param name="color"></param>
    /// <param name="displayOrder"></param>
    /// <returns></returns>
    private IEnumerator DisplayLineOverTime(float time, int index, Vector3[] lineToDisplay, Color32 color, int displayOrder, AnimationCurve lineThickness)
    {
        if (_forceStopRendering) yield break;
        
        if (lineToDisplay != null)
        {
            var flatLine = new Vector3[lineToDisplay.Length];
            lineToDisplay.CopyTo(flatLine, 0);
            for (var i = 0; i < flatLine.Length; i++)
            {
                flatLine[i].y = 0f;
            }

            // These starting keys are replaced on the first pass of the loop below.
            GradientAlphaKey[] gradientAlphaKeys =
                {
                    new GradientAlphaKey(0.5f, 0f),
                    new GradientAlphaKey(0.5f, 0f),
                    new GradientAlphaKey(0f, 1f)
                };
            GradientAlphaKey[] flatGradientAlphaKeys = {
                new GradientAlphaKey(0.5f, 0f),
                new GradientAlphaKey(0.5f, 0f),
                new GradientAlphaKey(0f, 1f)
            };
            
            var timePassed = 0f;
            var elapsedRatio = 0f;
            // The loop runs until elapsed time passes the duration; the ratio is clamped, so the
            // last pass draws the whole line, and a zero duration still runs one frame.
            while (timePassed <= time)
            {
                timePassed += Time.deltaTime;
                elapsedRatio = Mathf.Clamp(timePassed / time, 0f, 1f);
                
                // At ratio 0.5 the keys are 0.05 at 0, 0.3 at about 0.061, 0.5 at 0.49 and 0 at
                // 0.5, so only the first half of the tracer shows.
                gradientAlphaKeys = new[]
                {
                    new GradientAlphaKey(NearlyInvisibleAlpha, 0f), 
                    new GradientAlphaKey(MedGradientAlpha, (elapsedRatio - 0.01f) / 8f),
                    new GradientAlphaKey(HalfGradientAlpha, elapsedRatio - 0.01f), 
                    new GradientAlphaKey(0f, elapsedRatio)
                };
                flatGradientAlphaKeys = new[]
                {
                    new GradientAlphaKey(0.4f, 0f),
                    new GradientAlphaKey(0.4f, elapsedRatio - 0.01f),
                    new GradientAlphaKey(0f, elapsedRatio)
                };

                DisplayLine(index, lineToDisplay, color, gradientAlphaKeys, displayOrder, false, true, true);
                DisplayLine(index + 1, flatLine, Color.black, flatGradientAlphaKeys, displayOrder, true, true, true);

                yield return new WaitForEndOfFrame();
            }

            // The final static draw restores the opaque tracer and the 0.4 shadow, then marks the
            // animation as finished for the isometric gate and IsRenderingNotFlight.
            DisplayLine(index, lineToDisplay, color, _selectedAlphaKeys, displayOrder, false, true);
            DisplayLine(index + 1, flatLine, Color.black, _defaultAlphaKeys, displayOrder, true, true);
            _flightPathRoutine = null;
            _flightRendered = true;
            EventManager.Instance.GetEvent<OnSimulateShotFinishedEvent>().boolEvent.Invoke(true);
            
            yield return null;
        }
    }

    /// <summary>
    /// Simulate flight by rendering line points over time but using the trajectory from the shot data.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="lineToDisplay"></param>
    /// <param name="color"></param>
    /// <param name="displayOrder"></param>
    /// <param name="lineThickness"></param>
    /// <returns></returns>
    private IEnumerator SimulateRealTimeFlight(int index, Vector3[] lineToDisplay, Color32 color, int displayOrder, AnimationCurve lineThickness, bool isSelectedShot = false)
    {
        if (_forceStopRendering) yield break;
        
        // Sends false at the start of the animation, with the selected flag; the same event sends
        // true one fixed step after the line is complete.
        EventManager.Instance.GetEvent<OnFlightAnimatedEvent>().doubleBoolEvent.Invoke(false, isSelectedShot);

        if (lineToDisplay == null)
        {
            Logger.LogError("attempting to render a null LineToDisplay");
            yield break;
        }
        
        var flatLine = new Vector3[lineToDisplay.Length];
        lineToDisplay.CopyTo(flatLine, 0);
        for (var i = 0; i < flatLine.Length; i++)
        {
            flatLine[i].y = 0f;
        }

        GradientAlphaKey[] gradientAlphaKeys =
            {
                new GradientAlphaKey(0.5f, 0f),
                new GradientAlphaKey(0.5f, 0f),
                new GradientAlphaKey(0f, 1f)
            };
        GradientAlphaKey[] flatGradientAlphaKeys = {
            new GradientAlphaKey(0.5f, 0f),
            new GradientAlphaKey(0.5f, 0f),
            new GradientAlphaKey(0f, 1f)
        };
        
        var flightTime = 0f;
        var elapsedRatio = 0f;
        // flightTime is 0 here, so the reveal starts from no points.
        var linePoints = (int)Mathf.Min(flightTime, lineToDisplay.Length);
        // The update caps the counter at Length + 1, which guarantees the loop ends. With 60
        // points and a 0.02 s fixed step the counter runs 0, 2, …, 60 over 31 draws, then 61
        // exits.
        while (linePoints <= lineToDisplay.Length)
        {
            // The share of points revealed so far; the keys below fade the tracer out just past
            // it.
            elapsedRatio = Mathf.Clamp((float)linePoints / lineToDisplay.Length, 0f, 1f);
            
            gradientAlphaKeys = new[]
                {
                    new GradientAlphaKey(NearlyInvisibleAlpha, 0f), 
                    new GradientAlphaKey(MedGradientAlpha, (elapsedRatio - 0.01f) / 4f), 
                    new GradientAlphaKey(HalfGradientAlpha, elapsedRatio - 0.01f), 
                    new GradientAlphaKey(0f, elapsedRatio)
                };
            flatGradientAlphaKeys = new[]
                {
                    new GradientAlphaKey(0.4f, 0f),
                    new GradientAlphaKey(0.4f, elapsedRatio - 0.01f),
                    new GradientAlphaKey(0f, elapsedRatio)
                };

            DisplayLine(index, lineToDisplay, color, gradientAlphaKeys, displayOrder, false, true, true);
            DisplayLine(index + 1, flatLine, Color.black, flatGradientAlphaKeys, displayOrder, true, true, true);

            // Advances once per physics step rather than per rendered frame, so the reveal speed
            // does not depend on frame rate.
            yield return new WaitForFixedUpdate();

            flightTime += Time.fixedDeltaTime * InstantSpeedMod;
            linePoints = (int)Mathf.Min(flightTime, lineToDisplay.Length + 1);
        }

        DisplayLine(index, lineToDisplay, color, _selectedAlphaKeys, displayOrder, false, true);
        DisplayLine(index + 1, flatLine, Color.black, _defaultAlphaKeys, displayOrder, true, true);
        // Signals the end of the flight, then clears the routine so IsRenderingNotFlight turns
        // true.
        EventManager.Instance.GetEvent<OnFlightStatusEvent>().InvokeString(EventMessageEnd);
        _flightPathRoutine = null;
        _flightRendered = true;
        EventManager.Instance.GetEvent<OnSimulateShotFinishedEvent>().boolEvent.Invoke(true);
        
        yield return new WaitForFixedUpdate();
        
        EventManager.Instance.GetEvent<OnFlightAnimatedEvent>().doubleBoolEvent.Invoke(true, isSelectedShot);
        
        yield return null;
    }
    #endregion

    public void SetActiveView(string guid)
    {
        // Names other than Isometric and Flight map to Other; the line then redraws once with the
        // next comparison.
        var activeView = _viewLibrary.GetView(guid);
        switch (activeView.GetName())
        {
            case Isometric:
                _activeView = View.IsometricView;
                break;
            case Flight:
                _activeView = View.FlightView;
                break;
            default:
                _activeView = View.Other;
                break;
        }
        
        _sessionDataSource.OnShotGroupsForComparisonObservable
            .Where(comparison => comparison != null)
            .Take(1)
            .Subscribe(comparison =>
            {
                if (comparison == null) return;
                HandleComparisonOfShotGroups(comparison);
            });
    }

    public bool IsActiveView()
    {
        // Reports count as no active view.
        return view == _activeView && !GeneratingReport;
    }

    private Vector3[] RescaleTracersVertically(Vector3[] linePoints, float scaleFactor)
    {
        // Scales each point's x distance from the first point, in place; y and z are untouched.
        // With a first x of 0, a point x of 9 and a factor of 1/3, the new x is 3.
        for (var i = 0; i < linePoints.Length; i++)
        {
            var linePoint = linePoints[i];
            linePoints[i].x = (linePoints[i].x - linePoints[0].x) * scaleFactor + linePoints[0].x;
        }
        return linePoints;
    }
    
    private float GetOfflineFromLinePoints(Vector3[] linePoints)
    {
        // Lateral spread between the first and last points, converted with YDSConversionValue; the
        // points in between are not checked.
        var maxXPos = linePoints[linePoints.Length - 1].x;
        var minXPos = linePoints[0].x;
        return Math.Abs(maxXPos - minXPos) * UnitLibrary.YDSConversionValue;
    }

    /// <summary>
    /// A value type, so ApplyPositionsToConfiguration takes it by ref to make its writes reach the
    /// caller's copy.
    /// </summary>
    private struct LineConfiguration
    {
        public Vector3[] LineToDisplay;
        public Color32 Color;
        public GradientAlphaKey[] GradientAlphaKeys;
        public int LayerOrder;
        public int Index;
        public AnimationCurve LineThickness;
        public Vector3 LandingPosition;
    }

    /// <summary>
    /// Compared with the inspector's view field; Other is what SetActiveView assigns to
    /// unrecognised views.
    /// </summary>
    private enum View
    {
        HittingView,
        IsometricView,
        FlightView,
        Other
    }
    
    /// <summary>
    /// Only SingleTracer gets special handling; the other two both draw every compared group.
    /// </summary>
    private enum LineRenderSetting
    {
        SingleTracer,
        GroupsOfTracers,
        ComparisonTracers
    }
}
