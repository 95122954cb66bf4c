/*
 * Draws one line from the selected shot's final projectile position across to a fixed x
 * coordinate, with a label showing that shot's offline value in yards or meters. Comparisons
 * arrive in three ways: from the session data source once at startup, from the comparison system
 * while the component is enabled, and replayed on unit changes. Each comparison clears the old
 * line, hides the label canvas, rescales the font from the camera's orthographic size and redraws
 * on Unity's main thread. Between a shot-taken event and its spin-processed event, the
 * waitingForSpin flag makes incoming comparisons get dropped. Viewport resets set a font floor and
 * a line width that later draws reuse through textSize and lineThickness.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// Drawing needs a LineRenderer on the same GameObject, which Awake fetches; the comparison handler
/// overrides the one RenderingSystem declares.
/// </summary>
public class OfflineRenderingSystem : RenderingSystem, IShotAnalysis
{
    /// <summary>
    /// Switched off at the start of every comparison and on only when a line is actually drawn, so
    /// the label never shows without a line.
    /// </summary>
    [SerializeField] private GameObject labelCanvas;
    /// <summary>
    /// Must carry a TMP_Text and a RectTransform; its text, color, font size and anchored position
    /// are rewritten on each draw or rescale.
    /// </summary>
    [SerializeField] private GameObject offlineLabel;
    /// <summary>
    /// Per-shot data built by ProcessSingleShot and read by DisplayLine; TargetLinePos keeps
    /// BallPos's y and z and replaces only x.
    /// </summary>
    private struct LineConfiguration
    {
        public int Index;

        public Vector3 TargetLinePos;
        public Color32 Color;

        public Vector3 BallPos;

        public float Offline;
        /// <summary>
        /// Straight-line distance from the first projectile position to TargetLinePos; DisplayLine
        /// uses it as the label's vertical anchored position.
        /// </summary>
        public float Distance;
        public string DisplayOffline;
    }

    /// <summary>
    /// True from OnShotTaken until OnShotSpinProcessed; while set, HandleComparisonOfShotGroups
    /// returns before queuing any work.
    /// </summary>
    private bool waitingForSpin;
    /// <summary>
    /// World x coordinate the line is drawn to; static, so every instance shares it.
    /// </summary>
    private static float targetLineX = 430f;
    private LineRenderer offlineRenderer;

    private Color desktopColor = Color.white;
    private Color mobileColor = Color.white;
    /// <summary>
    /// Constant 0.3 width along the whole line until the first viewport reset replaces it through
    /// ScaleLineWidth.
    /// </summary>
    private AnimationCurve lineThickness = AnimationCurve.Linear(0f, .3f, 1f, .3f);

    private UnitDisplaySettings unitModel;
    private ViewDataFactory viewDataFactory;
    private string units;

    /// <summary>
    /// Line width is the orthographic size times this: a size of 100 gives a constant width of 0.5.
    /// </summary>
    private const float lineThicknessMod = .005f;
    /// <summary>
    /// Font size is half the orthographic size, floored at BaseFontSize: size 100 gives 50, size 40
    /// gives 20, which is raised to 30.
    /// </summary>
    private const float fontScalingMod = .5f;
    /// <summary>
    /// Last viewport size passed to SetOfflineSize, used by ScaleFont as a lower bound; zero until
    /// the first reset.
    /// </summary>
    private float textSize;

    /// <summary>
    /// Read from the iso config in Awake; when false, DisplayLine draws nothing, though the
    /// clearing done before it still runs.
    /// </summary>
    public bool ShowOffline;

    /// <summary>
    /// Compared with the string returned by GetUnitSystemString; any other value selects meters.
    /// </summary>
    private const string ImperialLabel = "imperial";

    private const string Yards = " yds";
    private const string Meters = " m";
    private const float BaseFontSize = 30f;

    private DistanceMarkerRenderingSystem _distanceRenderingSystem;
    private CamerasController _camerasController;
    private IGenericSessionDataSource _sessionDataSource;

    /// <summary>
    /// Zenject method injection; Awake and OnEnable dereference these fields, so they rely on
    /// injection having happened first.
    /// </summary>
    [Inject]
    private void Constructor(DistanceMarkerRenderingSystem distanceRenderingSystem,
        CamerasController camerasController,
        IGenericSessionDataSource sessionDataSource)
    {
        _distanceRenderingSystem = distanceRenderingSystem;
        _camerasController = camerasController;
        _sessionDataSource = sessionDataSource;
    }

    private void Awake()
    {

        // Subscribed here but removed only in OnDestroy, so unit changes are still handled while
        // the component is disabled.
        unitModel = ServiceLocator.Instance.UnitDisplaySettings;
        unitModel.NotifyUnitSystemChange += RespondToUnitChange;
        units = unitModel.GetUnitSystemString(unitModel.SelectedDistanceUnits);
        viewDataFactory = ServiceLocator.Instance.ViewDataFactory;

        offlineRenderer = GetComponent<LineRenderer>();

        // The cast result is dereferenced directly, so the save entry for IsoConfigGuid must be an
        // IsoConfigDataModel.
        IsoConfig isoConfig = (ServiceLocator.Instance.SaveLibrary
            .GetSaveDataModel(SystemGuids.IsoConfigGuid) as IsoConfigDataModel)
            .GetIsoConfig();

        ShowOffline = isoConfig.offline;

        // Handles the first comparison whose ShotGroups is non-null and then completes;
        // comparisons with null groups are skipped and waiting continues. AddTo disposes the
        // subscription when this object is destroyed.
        Observable.Create<Unit>(observer =>
        {
            IDisposable inner = _sessionDataSource.OnShotGroupsForComparisonObservable.Subscribe(comparison =>
            {
                if (comparison?.ShotGroups == null)
                {
                    return;
                }
                HandleComparisonOfShotGroups(comparison);
                observer.OnCompleted();
            });
            return inner;
        }).Subscribe().AddTo(this);

    }

    private void OnEnable()
    {
        // Handlers are attached only while enabled, so comparisons, camera setup, shot events and
        // viewport resets that occur while disabled are missed.
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured +=
            HandleOnCameraConfigured;
        EventManager.Instance.GetEvent<OnShotTaken>().objectEvent += WaitForSpin;
        EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent += HandleSpin;
        EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().floatEvent += SetOfflineSize;
    }

    private void OnDisable()
    {
        // Must mirror OnEnable; any handler left attached would keep running after the component
        // is disabled.
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured -=
            HandleOnCameraConfigured;
        EventManager.Instance.GetEvent<OnShotTaken>().objectEvent -= WaitForSpin;
        EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent -= HandleSpin;
        EventManager.Instance.GetEvent<OnResetViewportPositionEvent>().floatEvent -= SetOfflineSize;
    }

    private void OnDestroy()
    {
        if (unitModel != null)
        {
            unitModel.NotifyUnitSystemChange -= RespondToUnitChange;
        }
    }

    public override void HandleComparisonOfShotGroups(
        ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        // A null input or a pending spin drops the call, and nothing is queued to retry it later.
        if (waitingForSpin || shotGroupsForComparison == null || shotGroupsForComparison.ShotGroups == null) return;
        // Queued onto Unity's main thread so it works when the event is raised elsewhere; the
        // comparison object is captured and read only when the action runs.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            PerformanceShot shot = shotGroupsForComparison.SelectedShot.Shot;
            if (offlineRenderer != null)
            {
                // Zero positions hides the previous line before anything new is drawn.
                offlineRenderer.positionCount = 0;
            }

            labelCanvas.SetActive(false);

            float viewSize = _camerasController.GetOrthographicSize();

            ScaleFont(viewSize);

            // Both branches end in ProcessSingleShot with SelectedShot's shot, so only the
            // selected shot is ever drawn; a null shot returns early on either path.
            if (shotGroupsForComparison.ShotGroups.Count == 0)
            {
                ProcessSingleShot(shot);
                return;
            }
            ProcessGroupsOfShots(shotGroupsForComparison);
        });
    }

    /// <summary>
    /// On a viewport reset the raw size, not halved and floored at 30, becomes the font size and is
    /// stored in textSize as a floor for later ScaleFont calls. Example: size 80 gives font 80 and
    /// a line width of 0.4.
    /// </summary>
    private void SetOfflineSize(float viewSize)
    {
        offlineLabel.GetComponent<TMP_Text>().fontSize = viewSize > BaseFontSize ? viewSize : BaseFontSize;
        textSize = viewSize;
        ScaleLineWidth(viewSize);
        offlineRenderer.widthCurve = lineThickness;
        offlineRenderer.widthCurve = lineThickness;
    }

    /// <summary>
    /// Only the font is rescaled on camera setup; the line width stays as last set.
    /// </summary>
    private void HandleOnCameraConfigured(object sender, IsometricViewCameraItem.OnCameraConfiguredEventArgs e)
    {
        float viewSize = _camerasController.GetOrthographicSize();

        ScaleFont(viewSize);
    }

    private void HandleLineRendering(LineConfiguration lineConfiguration)
    {
        DisplayLine(lineConfiguration.Index + 1, lineConfiguration);
    }

    private void DisplayLine(int index, LineConfiguration line)
    {
        // When ShowOffline is false, the line stays cleared and the label canvas stays hidden, as
        // the comparison handler left them.
        if (ShowOffline)
        {
            // Solid desktopColor at full alpha from the start of the line to its end.
            Gradient gradient = new Gradient();
            gradient.SetKeys(
                new GradientColorKey[]
                {
                    new GradientColorKey(desktopColor, 0f),
                    new GradientColorKey(desktopColor, 1f)
                },
                new GradientAlphaKey[]
                {
                    new GradientAlphaKey(1f, 0f),
                    new GradientAlphaKey(1f, 1f)
                }
            );

            // Two points, from the target x line to the ball's landing point, both at the same y
            // and z.
            Vector3[] vertices =
            {
                line.TargetLinePos, line.BallPos
            };

            offlineRenderer.positionCount = vertices.Length;
            offlineRenderer.SetPositions(vertices);

            offlineRenderer.widthCurve = lineThickness;
            offlineRenderer.colorGradient = gradient;

            labelCanvas.SetActive(true);

            // Example: units equal to "imperial" gives " yds"; any other string gives " m".
            string unit = units == ImperialLabel ? Yards : Meters;
            //Midpoint between the two markers
            float position = Vector3.Distance(line.TargetLinePos, line.BallPos) / 2;
            // A negative x direction means the ball lies on the lower-x side of the target line,
            // so the half-length offset is made negative.
            Vector3 dir = (line.BallPos - line.TargetLinePos).normalized;
            if (dir.x < 0f)
            {
                position *= -1;
            }

            // Offsets of at least 1.4 shift the label 5 units back and call MoveLabels(false);
            // smaller or negative offsets shift it 5 units forward and call MoveLabels(true).
            // Example: a 10-unit line gives 5 - 5 = 0; the same line pointing to lower x gives -5
            // + 5 = 0.
            int distance = 5;
            if (position >= 1.4f)
            {
                position -= distance;
                _distanceRenderingSystem.MoveLabels(false);
            }
            else
            {
                _distanceRenderingSystem.MoveLabels(true);
                position += distance;
            }

            var offlineText = offlineLabel.GetComponent<TMP_Text>();
            // DisplayOffline has had its spaces removed, so the leading space of the unit suffix
            // is the only space in the text.
            offlineText.text = line.DisplayOffline + unit;
            // Anchored x is the offset computed above, and anchored y is the distance from the
            // shot's first position to the target point.
            offlineLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(position, line.Distance);
            offlineText.color = desktopColor;
        }
    }

    /// <summary>
    /// Needs at least one projectile position, because BallPos is the last entry (^1) and Distance
    /// starts from the first.
    /// </summary>
    private void ProcessSingleShot(PerformanceShot shot, int index = 0)
    {
        if (shot == null || shot.ProjectilePositions == null) return;

        var lineData = new LineConfiguration
        {
            Index = index,
            Color = Color.white,
            BallPos = shot.ProjectilePositions[^1],
        };

        // Example: a BallPos of (12, 0, 250) gives a TargetLinePos of (430, 0, 250).
        Vector3 targetLinePos = lineData.BallPos;
        targetLinePos.x = targetLineX;
        lineData.TargetLinePos = targetLinePos;
        lineData.Distance = Vector3.Distance(shot.ProjectilePositions[0], targetLinePos);

        // The numeric value is stored in Offline, and the display string, with its spaces
        // stripped, in DisplayOffline.
        var offlineData = viewDataFactory.GetDataInfoFromShot(shot, ShotParameter.Offline);
        var offline = offlineData.GetValue();
        var displayOffline = offlineData.DisplayValue().Replace(" ", string.Empty);

        lineData.Offline = offline;
        lineData.DisplayOffline = displayOffline;
        HandleLineRendering(lineData);
    }

    private void ProcessGroupsOfShots(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        const int offlineLineIndex = 0;

        var shot = shotGroupsForComparison.SelectedShot.Shot;

        if (shot == null)
        {
            return;
        }

        ProcessSingleShot(shot, offlineLineIndex);
    }
    
    /// <summary>
    /// Stores the new unit string and replays the comparison system's current comparison so the
    /// label's suffix updates; that redraw is still subject to the waitingForSpin and null checks.
    /// </summary>
    private void RespondToUnitChange(UnitSystem system)
    {
        units = unitModel.GetUnitSystemString(system);
        HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    }

    private void ScaleLineWidth(float orthographicSize)
    {
        var thickness = orthographicSize * lineThicknessMod;
        lineThickness = AnimationCurve.Linear(0f, thickness, 1f, thickness);
    }

    /// <summary>
    /// Example: orthographic size 100 with textSize 80 gives 50, which is raised to 80; size 200
    /// with textSize 80 gives 100.
    /// </summary>
    private void ScaleFont(float orthographicSize)
    {
        var fontSize = orthographicSize * fontScalingMod;
        fontSize = fontSize < BaseFontSize ? BaseFontSize : fontSize;
        fontSize = textSize > fontSize ? textSize : fontSize;

        offlineLabel.GetComponent<TMP_Text>().fontSize = fontSize;
    }

    /// <summary>
    /// The shot argument is ignored; only the flag changes.
    /// </summary>
    private void WaitForSpin(object shot)
    {
        waitingForSpin = true;
    }

    private void HandleSpin(object shot)
    {
        waitingForSpin = false;
    }
}
