/*
 * Draws concentric distance rings around a fixed centre on the isometric view, with a prefab of
 * text labels giving their distances. Ring lines are pooled LineRenderers kept in lineComponents.
 * CreateDistanceMarkers resizes that list to the ring count for the current unit system, lays each
 * ring out as a closed circle, then rebuilds the labels. A unit change rebuilds rings and labels,
 * while camera configuration and comparison events only rescale the line width from the
 * orthographic size. ToggleDistance shows or hides the rings, labels and range mask together, and
 * is applied from the saved iso config once the rings exist.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenlanix.UnitDisplay;
using System;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Pooling;
using Zenlanix.Tools;
using TMPro;
using Zenlanix.Saving;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenject;
using UnityEngine.UI;

public class DistanceMarkerRenderingSystem : RenderingSystem, IShotAnalysis
{
    [SerializeField] private GameObject distanceLabels = null;
    [SerializeField] private GameObject labelsParent = null;
    [SerializeField] private Transform linesParent = null;
    [SerializeField] private SpriteRenderer rangeMask = null;
    [SerializeField] private ObjectPoolingController linePoolingController = null;
    /// <summary>
    /// Lines in use, smallest ring first; PopulatePool grows or trims this list from its end.
    /// </summary>
    private List<IPoolable> lineComponents = new List<IPoolable>();
    private GameObject labels = null;
    private UnitDisplaySettings unitModel;
    private string units;
    public bool ShowMarkers;
    private AnimationCurve lineThickness = AnimationCurve.Linear(0, 0.3f, 1, 0.3f);
    private readonly Color mobileColor = Color.white;
    private readonly Color desktopColor = Color.white;
    private readonly Vector3 DistanceMarkerCenter = new Vector3(430, 0.0508f, 245);
    private const string ImperialUnits = "imperial";
    /// <summary>
    /// 25 yards × 0.9144 gives a 22.86-unit ring spacing in imperial mode; metric rings use 25
    /// units.
    /// </summary>
    private static float yardToMeterConversion = 0.9144f;
    private const float Radius = 25;
    private const int NumberOfSegments = 128;
    private const float LineThicknessMod = 0.005f;
    private float FontScalingMod = 0.5f;
    private const float FontBaseSize = 30;
    private const float LabelText = 50;
    private const float Increment = 25;
    private const string Yards = " yds";
    private const string Meters = " m";
    private CamerasController _camerasController;
    
    [Inject]
    private void Constructor(CamerasController camerasController)
    {
        this._camerasController = camerasController;
    }

    private void Awake()
    {
        unitModel = ServiceLocator.Instance.UnitDisplaySettings;
        unitModel.NotifyUnitSystemChange += new UnitDisplaySettings.UnitChange(RespondToUnitChange);
        units = unitModel.GetUnitSystemString(unitModel.SelectedDistanceUnits);
        // The pool must exist before CreateDistanceMarkers draws from it; ToggleDistance runs
        // afterwards so ring and label visibility match the saved setting.
        linePoolingController.InitializePool();
        CreateDistanceMarkers(units);
        IMongoModel data = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid);
        IsoConfig config = (data as IsoConfigDataModel).GetIsoConfig("");
        ToggleDistance(config.distance);
    }

    private void OnDestroy()
    {
        if (unitModel != null)
            unitModel.NotifyUnitSystemChange -= RespondToUnitChange;
    }

    private void OnEnable()
    {
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<Zenlanix.CameraManagment.Cameras.IsometricViewCameraItem>().OnCameraConfigured += this.HandleOnCameraConfigured;
    }
    private void OnDisable()
    {
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonOfShotGroups;
        _camerasController.GetCamerasByType<Zenlanix.CameraManagment.Cameras.IsometricViewCameraItem>().OnCameraConfigured -= this.HandleOnCameraConfigured;
    }
    /// <summary>
    /// A positive amount asks the pool for that many lines and keeps whatever it returns; a
    /// negative amount returns that many from the end, e.g. -1 runs one iteration and releases the
    /// last ring.
    /// </summary>
    private void PopulatePool(int amountNeeded)
    {
        if (amountNeeded > 0)
        {
            List<IPoolable> temp = linePoolingController.GetPoolables(amountNeeded);
            for (int i = 0; i < temp.Count; i++)
            {
                lineComponents.Add(temp[i]);
            }
        }
        else if (amountNeeded < 0)
        {
            for (int i = 0, c = lineComponents.Count - 1; i > amountNeeded; i--, c--)
            {
                linePoolingController.AddPoolable(lineComponents[c]);
                lineComponents.RemoveAt(c);
            }
        }
    }

    /// <summary>
    /// The shot groups are ignored; only the line width is rescaled.
    /// </summary>
    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        var orthographicSize = this._camerasController.GetOrthographicSize();
        this.ScaleLineWidth(orthographicSize);
    }
    
    private void HandleOnCameraConfigured(object sender, IsometricViewCameraItem.OnCameraConfiguredEventArgs e)
    {
        var orthographicSize = this._camerasController.GetOrthographicSize();
        this.ScaleLineWidth(orthographicSize);
    }
    
    private void CreateDistanceMarkers(string units)
    {
        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new GradientColorKey[]
                {new GradientColorKey(Color.black, 0.0f), new GradientColorKey(Color.black, 1.0f)},
            new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 1.0f)}
        );
        Vector3 center = DistanceMarkerCenter; 
        float radius = Radius;
        float increment = radius;
        int segments = NumberOfSegments;
        
        if (units == ImperialUnits)
        {
            // Imperial mode uses 25 yards, converted to 22.86 units, as both the first radius and
            // the spacing.
            radius = radius * yardToMeterConversion;
            increment = radius;
        }
        
        //Get minimum amount of needed to display largest radius possible
        int amountNeeded = (int)(450 / radius);
        
        // Metric gives 450/25 = 18 rings reaching 450; imperial gives 450/22.86 ≈ 19.7, truncated
        // to 19 rings reaching about 434. Switching from imperial to metric passes 18 - 19 = -1,
        // which returns one line.
        PopulatePool(amountNeeded - lineComponents.Count);
        
        for (int i = 0; i < amountNeeded; i++)
        {
            IPoolable line = lineComponents[i];
            if (line != null)
            {
                Transform lineTransform = line.GetTransform();
                line.InitializePooledObject(true);
                lineTransform.SetParent(linesParent);
                // Each reused line is re-parented under linesParent and shown only when
                // ShowMarkers is set.
                lineTransform.gameObject.SetActive(ShowMarkers);
                LineRenderer lr =  line.GetTransform().GetComponent<LineRenderer>();
                lr.colorGradient = gradient;
                lr.transform.position = center;
                CreateCircle(lr,segments, radius);
                // Ring i (0-based) ends up with radius (i+1) × spacing.
                radius = radius +increment;
            }
        }
        UpdateLabels(units);
    }
    private void CreateCircle(LineRenderer line, int segments, float radius)
    {
        // One extra point repeats the first, closing the loop; with 128 segments each step is
        // 2.8125°, starting on +z (sin gives x, cos gives z).
        line.positionCount = segments + 1;
        int count = segments + 1;
        Vector3[] points = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            float rad = Mathf.Deg2Rad * (i * 360f / segments);
            points[i] = new Vector3(Mathf.Sin(rad) * radius, 0, Mathf.Cos(rad) * radius); ;
        }
        line.SetPositions(points);
    }
    private void UpdateLabels(string units)
    {
        // Destroys the previous copy so the localPosition offsets below start from the prefab's
        // values instead of adding to the last run.
        if (labels != null) Destroy(labels);
        labels = Instantiate(distanceLabels, labelsParent
            ? labelsParent.transform
            : transform.parent);
        bool isImperial = units == ImperialUnits; 
        float labelText = LabelText;
        float increment = Increment;
        float newIncrement = increment * yardToMeterConversion;
        float labelIncrementor = isImperial ? newIncrement : increment;
        string unitsLabel = isImperial ? Yards : Meters;
        // Shifts the whole label group along z by one spacing plus 1.
        labels.transform.localPosition += new Vector3(0,0, labelIncrementor + 1);
        // Label k (0-based) moves up by (k+1) × spacing and reads 50 + 25k; in metric, for
        // example, label 16 reads 450 and label 17 would read 475.
        foreach (RectTransform label in labels.transform)
        {
            label.localPosition += new Vector3(0, labelIncrementor, 0);
            // Metric labels past 450 are blanked because metric rings stop at 450; imperial labels
            // are never blanked.
            if (!isImperial & (labelText > 450))
            {
                label.GetComponent<TMP_Text>().text = string.Empty;
            }
            else
            {
                label.GetComponent<TMP_Text>().text = labelText.ToString() + unitsLabel;
            }

            labelIncrementor += isImperial ? newIncrement : increment;
            labelText += Increment;
            label.GetComponent<TMP_Text>().color = desktopColor;
        }
        labels.SetActive(ShowMarkers);
        // Sets every label's x to -40.
        MoveLabels(true);
    }

    public void MoveLabels(bool toggle)
    {
        // true puts every label at x -40, false at -90; only x changes.
        int value = toggle ? -40 : -90;
        foreach (RectTransform label in labels.transform)
        {
            Vector3 newPosition =label.localPosition ;
            newPosition.x = value;
            label.localPosition = newPosition;
        }
    }
    private void ScaleLineWidth(float orthographicSize)
    {
        float newWidth = orthographicSize * LineThicknessMod;
        float minWidth = 0.2f;
        // Width = orthographic size × 0.005, but at least 0.2; e.g. 20 gives 0.1, raised to 0.2,
        // and 100 gives 0.5.
        newWidth = Mathf.Clamp(newWidth, minWidth, float.MaxValue);
        
        lineThickness = AnimationCurve.Linear(0, newWidth, 1, newWidth);
        ScaleLines();
    }
    private void RespondToUnitChange(UnitSystem system)
    {
        this.units = this.unitModel.GetUnitSystemString(system);
        CreateDistanceMarkers(this.units);
    }

    public void ToggleDistance(bool on)
    {
        ShowMarkers = on;
        // The range mask and labels are optional; Unity's null check skips whichever is missing.
        if (rangeMask)
            rangeMask.enabled = ShowMarkers;
        DisplayMarkers(ShowMarkers);
        if(labels)
            labels.SetActive(ShowMarkers);
    }

    private void DisplayMarkers(bool show)
    {
        // Lines returned to the pool may still sit under linesParent, so they are kept hidden.
        foreach (Transform line in linesParent)
        {
            line.gameObject.SetActive(show && lineComponents.Exists(p => p.GetTransform() == line));
        }
    }
    
    private void ScaleLines()
    {
        // Applies to every child of linesParent, including pooled lines still parented there.
        foreach (Transform line in linesParent)
        {
            line.gameObject.GetComponent<LineRenderer>().widthCurve = lineThickness;
        }
    }
    
    public AnimationCurve GetLineCurve()
    {
        // Returns the current curve instance; ScaleLineWidth replaces it on each rescale.
        return lineThickness;
    }
}
