/*
 * Draws a shot's azimuth line and curve line on the isometric view, with a curve-distance label
 * and an azimuth label placed along them. Shot groups arrive from the session data source and are
 * stored in _lastShotGroups, and every redraw reads that stored value whatever triggered it: a new
 * update, a comparison event or a unit change. Each redraw is queued onto the Unity main thread,
 * clears both renderers and hides the labels, scales the label font from the camera's orthographic
 * size, then builds one LineConfiguration from the selected shot and renders it. Redraw requests
 * are dropped between a shot being taken and its spin being processed. A viewport reset sets a
 * font floor and line width that later font scaling respects.
 */
using System.Collections.Generic;
using DG.Tweening;
using Zenlanix;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using System;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class CurveRenderingSystem : RenderingSystem, IShotAnalysis
{
    /// <summary>
    /// Parent of both labels; shown only after a line is drawn and hidden at the start of every
    /// redraw.
    /// </summary>
    [SerializeField] private GameObject labels = null;
    [SerializeField] private GameObject curveLabel = null;
    [SerializeField] private GameObject azimuthLabel = null;
    [SerializeField] private LineRenderer azimuthRenderer = null;
    [SerializeField] private LineRenderer curveRenderer = null;
    
    /// <summary>
    /// Set by OnShotTaken and cleared by OnShotSpinProcessed; while true,
    /// HandleComparisonOfShotGroups returns without queuing a redraw.
    /// </summary>
    private bool waitingForSpin = false;
    private UnitDisplaySettings unitModel;
    private ViewDataFactory viewDataFactory;
    /// <summary>
    /// Unit-system string from UnitDisplaySettings; only compared with "imperial" when choosing the
    /// curve label suffix.
    /// </summary>
    private string units;
    /// <summary>
    /// Constant-width curve (0.3 at both ends) until ScaleLineWidth replaces it.
    /// </summary>
    private AnimationCurve lineThickness = AnimationCurve.Linear(0, 0.3f, 1, 0.3f);
    private readonly Color mobileColor = Color.white;
    private readonly Color desktopColor = Color.white;
    /// <summary>
    /// Fixed start of the azimuth line; the line is first laid along +z from here, then rotated by
    /// the azimuth.
    /// </summary>
    private readonly Vector3 AzimutLinePosition = new Vector3(430, 0, 245);
    private const float lineThicknessMod = 0.005f;
    private readonly float fontScalingMod = 0.5f;
    private const float FontSizeBaseValue = 30;
    private const int HalfValueForDivision = 2;
    private const int MaxOfffetX = 431;
    private const int AzimuthInitialAngle = 90;
    private const int ScaleLineWidthMaxTime = 1;
    /// <summary>
    /// Last size passed to SetCurveSize; ScaleFont never sets the font below it. Starts at 0, so it
    /// has no effect until a viewport reset.
    /// </summary>
    private float textSize;
    /// <summary>
    /// Loaded from the saved iso config in Awake; when false, DisplayLine hides lines and labels
    /// instead of drawing.
    /// </summary>
    public bool ShowCurve;
    private CamerasController _camerasController;
    private IGenericSessionDataSource _sessionDataSource;
    /// <summary>
    /// Latest non-null update from the session data source; null until the first update arrives.
    /// </summary>
    private ShotGroupDataModel.ShotGroupsForComparison _lastShotGroups;
    
    /// <summary>
    /// Render input for one shot: LineToDisplay holds the azimuth line's start and end, BallPos the
    /// last projectile position, Carry the straight distance from first to last position,
    /// DisplayCurve the formatted curve text.
    /// </summary>
    private struct LineConfiguration
    {
        public int Index;
        public Vector3[] LineToDisplay;
        public Color32 Color;
        public float AzimuthAngle;
        public Vector3 BallPos;
        public float Curve;
        public string DisplayCurve;
        public float Carry;
    }
    
    /// <summary>
    /// Zenject calls this to supply the camera controller and session data source before they are
    /// used in OnEnable.
    /// </summary>
    [Inject]
    private void Constructor(CamerasController camerasController, IGenericSessionDataSource sessionDataSource)
    {
        this._camerasController = camerasController;
        this._sessionDataSource = sessionDataSource;
    }
    
    /// <summary>
    /// The unit-change handler is attached here and removed in OnDestroy, so unit changes are
    /// tracked even while the component is disabled.
    /// </summary>
    private void Awake()
    {
        unitModel = ServiceLocator.Instance.UnitDisplaySettings;
        unitModel.NotifyUnitSystemChange += new UnitDisplaySettings.UnitChange(RespondToUnitChange);
        units = unitModel.GetUnitSystemString(unitModel.SelectedDistanceUnits);
        viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
        IMongoModel data = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);
        IsoConfig config = (data as IsoConfigDataModel).GetIsoConfig("");
        ShowCurve = config.curve;
    }

    private void OnEnable()
    {
        // AddTo(this) disposes these UniRx subscriptions when this object is destroyed; OnDisable
        // does not remove them.
        _sessionDataSource.OnShotGroupsForComparisonObservable
            .Subscribe(OnShotGroupsForComparisonUpdate)
            .AddTo(this);
        // A clear-views signal stores an update with an empty group list, so the redraw it
        // triggers first clears both renderers and hides the labels, then takes the single-shot
        // branch.
        _sessionDataSource.OnClearViewsObservable
            .Subscribe(x => OnShotGroupsForComparisonUpdate(new ShotGroupDataModel.ShotGroupsForComparison()
            {
                ShotGroups = new List<ShotGroup>()
            }))
            .AddTo(this);
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<Zenlanix.CameraManagment.Cameras.IsometricViewCameraItem>().OnCameraConfigured += this.HandleOnCameraConfigured;
        OnShotTaken onShotTaken = EventManager.Instance.GetEvent<OnShotTaken>();
        onShotTaken.objectEvent += WaitForSpin;
        OnShotSpinProcessed onShotSpinProcessed = EventManager.Instance.GetEvent<OnShotSpinProcessed>();
        onShotSpinProcessed.objectEvent += HandleSpin;
        OnResetViewportPositionEvent onResetViewportPositionEvent = EventManager.Instance.GetEvent<OnResetViewportPositionEvent>();
        onResetViewportPositionEvent.floatEvent += SetCurveSize;
    }
    /// <summary>
    /// Removes the handlers added in OnEnable.
    /// </summary>
    private void OnDisable()
    {
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<Zenlanix.CameraManagment.Cameras.IsometricViewCameraItem>().OnCameraConfigured -= this.HandleOnCameraConfigured;
        OnShotTaken onShotTaken = EventManager.Instance.GetEvent<OnShotTaken>();
        onShotTaken.objectEvent -= WaitForSpin;
        OnShotSpinProcessed onShotSpinProcessed = EventManager.Instance.GetEvent<OnShotSpinProcessed>();
        onShotSpinProcessed.objectEvent -= HandleSpin;
        OnResetViewportPositionEvent onResetViewportPositionEvent = EventManager.Instance.GetEvent<OnResetViewportPositionEvent>();
        onResetViewportPositionEvent.floatEvent -= SetCurveSize;
    }

    private void OnDestroy()
    {
        unitModel.NotifyUnitSystemChange -= RespondToUnitChange;
    }

    void OnShotGroupsForComparisonUpdate(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        // A null update is ignored, leaving the previously stored groups in place.
        if (shotGroupsForComparison == null)
            return;
        this._lastShotGroups = shotGroupsForComparison;
        HandleComparisonOfShotGroups();
    }

    /// <summary>
    /// The argument is ignored; drawing always uses _lastShotGroups.
    /// </summary>
    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        HandleComparisonOfShotGroups();
    }
    

    public void HandleComparisonOfShotGroups()
    {
        if (waitingForSpin)
            return;
        // Queued through the dispatcher so the LineRenderer and GameObject calls below run on
        // Unity's main thread, whichever thread raised the event.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            azimuthRenderer.positionCount = 0;
            curveRenderer.positionCount = 0;
            labels.SetActive(false);
            float orthographicSize = this._camerasController.GetOrthographicSize();
            ScaleFont(orthographicSize);
            // An empty list takes the single-shot branch; a null list makes this comparison false
            // (null is not 0), so it goes to ProcessGroupsOfShots. Both branches draw only
            // SelectedShot.
            if (this._lastShotGroups.ShotGroups?.Count == 0)
            {
                var shot = this._lastShotGroups.SelectedShot.Shot;
                ProcessSingleShot(shot);
                return;
            }
            ProcessGroupsOfShots(_lastShotGroups);
        });
    }
    
    private void HandleOnCameraConfigured(object sender, IsometricViewCameraItem.OnCameraConfiguredEventArgs e)
    {
        float orthographicSize = this._camerasController.GetOrthographicSize();
        this.ScaleFont(orthographicSize);
    }

    /// <summary>
    /// Rotates point about pivot by Euler angles in degrees. Example: point (430,0,345), pivot
    /// (430,0,245), angles (0,90,0): offset (0,0,100) becomes (100,0,0), giving (530,0,245).
    /// </summary>
    private Vector3 RotateAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        return Quaternion.Euler(angles) * (point - pivot) + pivot;
    }

    private void HandleLineRendering(LineConfiguration lineConfiguration)
    {
        Vector3[] linePoints = lineConfiguration.LineToDisplay;
        // Rotates the end point about the start around Y by the azimuth; the array is changed in
        // place, so the configuration already holds the rotated end.
        linePoints[1] = RotateAroundPivot(linePoints[1], linePoints[0], new Vector3(0,lineConfiguration.AzimuthAngle, 0));
        lineConfiguration.LineToDisplay = linePoints;
        DisplayLine(lineConfiguration.Index + 1, lineConfiguration);
    }

    private void DisplayLine(int index, LineConfiguration line)
    {
        if (ShowCurve)
        {
            Gradient gradient = new Gradient();
            gradient.SetKeys(
                new GradientColorKey[]
                {
                    new GradientColorKey(Color.black, 0.0f), new GradientColorKey(Color.black, 1.0f)
                },
                new GradientAlphaKey[] { new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f) }
            );
            // Azimuth line: from the fixed start to the rotated end point.
            Vector3[] positions = new Vector3[2];
            positions[0] = line.LineToDisplay[0];
            positions[1] = line.LineToDisplay[1];
            azimuthRenderer.positionCount = positions.Length;
            azimuthRenderer.SetPositions(positions);
            azimuthRenderer.widthCurve = lineThickness;
            azimuthRenderer.startColor = desktopColor;
            azimuthRenderer.endColor = desktopColor;
            //Create line
            Vector3[] positionsCur = new Vector3[2];
            // The curve line joins the azimuth line's end to the ball's final position, covering
            // the sideways deviation.
            positionsCur[0] = line.LineToDisplay[1];
            positionsCur[1] = line.BallPos;
            curveRenderer.positionCount = positionsCur.Length;
            curveRenderer.SetPositions(positionsCur);
            curveRenderer.widthCurve = lineThickness;
            curveRenderer.startColor = desktopColor;
            curveRenderer.endColor = desktopColor;
            labels.SetActive(true);
            string unitsLabel = units == "imperial" ? " yds" : " m";
            // Half the curve line's length, negated when the ball lies toward -x of the azimuth
            // end. Example: ball x 440, end x 430 gives +5; ball x 420 gives -5.
            float labelDis = (Vector3.Distance(line.BallPos, line.LineToDisplay[1]) / 2);
            if ((line.BallPos - line.LineToDisplay[1]).normalized.x < 0)
                labelDis = labelDis * -1;

            curveLabel.GetComponent<TMP_Text>().text = line.DisplayCurve + unitsLabel;
            // Places the curve label at height Carry and x offset labelDis in label space, then
            // rotates that point and the label by -azimuth around Z so both follow the tilted
            // line.
            Vector3 positionCurve = RotateAroundPivot(new Vector3(labelDis, line.Carry, 0), Vector3.zero,
                new Vector3(0, 0, -line.AzimuthAngle));
            curveLabel.GetComponent<RectTransform>().anchoredPosition = positionCurve;
            curveLabel.transform.localRotation = Quaternion.Euler(0, 0, -line.AzimuthAngle);
            Vector3 positionAzimuth;
            float displacementX = 0;
            // Azimuths of -5 degrees or more shift the azimuth label 3 units along x; smaller
            // angles leave it at 0.
            if (line.AzimuthAngle >= -5)
                displacementX = 3;
            positionAzimuth = RotateAroundPivot(new Vector3(displacementX, line.Carry / 2, 0), Vector3.zero,
                new Vector3(0, 0, -line.AzimuthAngle));
            azimuthLabel.GetComponent<RectTransform>().anchoredPosition = positionAzimuth;
            // The extra 90 degrees turns the azimuth text to run along the line instead of across
            // it.
            azimuthLabel.transform.localRotation = Quaternion.Euler(0, 0, AzimuthInitialAngle - line.AzimuthAngle);
            Vector3 curvePosition = curveLabel.transform.position;
            // Nudges the curve label one unit in world x: +1 at or beyond 431, otherwise -1.
            int offsetX = curvePosition.x >= MaxOfffetX ? 1 : -1;
            curvePosition.x += offsetX;
            curveLabel.transform.position = curvePosition;

            curveLabel.GetComponent<TMP_Text>().color = desktopColor;
            azimuthLabel.GetComponent<TMP_Text>().color = desktopColor;
        }
        else
        {
            // With ShowCurve off, both lines are emptied and the labels hidden.
            azimuthRenderer.positionCount = 0;
            curveRenderer.positionCount = 0;
            labels.SetActive(false);
        }
    }
    private void SetCurveSize(float viewSize)
    {
        // Font size is viewSize with a floor of 30; for example 20 gives 30 and 100 gives 100.
        curveLabel.GetComponent<TMP_Text>().fontSize = viewSize > FontSizeBaseValue ? viewSize : FontSizeBaseValue;
        azimuthLabel.GetComponent<TMP_Text>().fontSize = viewSize > FontSizeBaseValue ? viewSize : FontSizeBaseValue;
        // Stored so later ScaleFont calls cannot shrink the font below this size.
        textSize = viewSize;
        // Line width becomes viewSize × 0.005, e.g. 100 gives 0.5; the new curve is applied to
        // both renderers at once.
        ScaleLineWidth(viewSize);
        curveRenderer.widthCurve = lineThickness;
        azimuthRenderer.widthCurve = lineThickness;
    }

    private void ProcessSingleShot(PerformanceShot shot, int index = 0)
    {
        // A null shot draws nothing, leaving the cleared state from the redraw.
        if (shot == null)
            return;
        // Any exception here, for example from an empty ProjectilePositions list, is logged and
        // the line is not drawn.
        try
        {
            LineConfiguration configuration = new LineConfiguration();
            configuration.Index = index;
            configuration.Color = Color.white;
            configuration.AzimuthAngle = shot.BallData.Azimuth_DEG;
            configuration.BallPos = shot.ProjectilePositions[shot.ProjectilePositions.Count-1];
            Vector3[] vectorPos = shot.ProjectilePositions.ToVector3().ToArray();
            // Carry is the straight distance between the first and last projectile positions, not
            // the path length.
            float carry = Vector3.Distance(vectorPos[0], vectorPos[vectorPos.Length - 1]);
            configuration.Carry = carry;
            float curve = viewDataFactory.GetDataInfoFromShot(shot, ShotParameter.Curve).GetValue();
            string displayCurve = viewDataFactory.GetDataInfoFromShot(shot, ShotParameter.Curve).DisplayValue().Replace(" ", string.Empty);
            configuration.Curve = curve;
            configuration.DisplayCurve = displayCurve;
            // Treats carry as the hypotenuse and curve as one leg, giving the leg along the
            // azimuth line. Example: carry 150, curve 30 gives √21600 ≈ 146.97. If |curve| exceeds
            // carry, the result is NaN.
            float cA = Mathf.Sqrt((carry * carry) - (curve * curve));
            Vector3[] line = new Vector3[2];
            line[0] = AzimutLinePosition;
            // The end point is laid straight along +z; HandleLineRendering then rotates it by the
            // azimuth.
            line[1] = line[0] + new Vector3(0, 0, cA);
            configuration.LineToDisplay = line;
            HandleLineRendering(configuration);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(ex);
        }
    }
    /// <summary>
    /// Draws only the selected shot, at index 0; the other groups in the update are not drawn.
    /// </summary>
    private void ProcessGroupsOfShots(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        int index = 0;
        var shot = shotGroupsForComparison.SelectedShot.Shot;
        if (shot == null)
            return;
        ProcessSingleShot(shot, index);
    }
    private void RespondToUnitChange(UnitSystem system)
    {
        // Updates the label suffix, then redraws, unless a spin is pending.
        this.units = this.unitModel.GetUnitSystemString(system);
        HandleComparisonOfShotGroups();
    }
    private void ScaleLineWidth(float orthographicSize)
    {
        // Width = orthographic size × 0.005, with no lower bound; for example 60 gives 0.3. This
        // only stores the curve, and the caller applies it to the renderers.
        float newWidth = orthographicSize * lineThicknessMod;
        lineThickness = AnimationCurve.Linear(0, newWidth, 1, newWidth);
    }
    private void ScaleFont(float orthographicSize)
    {
        float baseFontValue = FontSizeBaseValue;
        // Example: orthographic size 200 gives 100; 40 gives 20, which is raised to 30; if
        // textSize is 120, the result becomes 120.
        float newFontValue = orthographicSize * fontScalingMod;
        if (newFontValue < baseFontValue)
            newFontValue = baseFontValue;
        if (textSize > newFontValue)
            newFontValue = textSize;
        curveLabel.GetComponent<TMP_Text>().fontSize = newFontValue;
        azimuthLabel.GetComponent<TMP_Text>().fontSize = newFontValue;
    }
    void WaitForSpin(object shot)
    {
        // Blocks redraws from the moment a shot is taken.
        waitingForSpin = true;
    }

    void HandleSpin(object shot)
    {
        // Only clears the flag; drawing resumes on the next redraw trigger.
        waitingForSpin = false;
    }
}
