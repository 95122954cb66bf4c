/*
 * Draws a distance grid of pooled LineRenderer segments in the vertical YZ plane at x = 430. Cell
 * sizes and label text follow the selected unit system. Awake prepares the pool, builds the grid
 * and reads the saved iso config to show or hide it. A unit change rebuilds the grid, and a
 * shot-group comparison rescales line widths from the isometric camera size. CreateApexGrid picks
 * sizes and labels, then BuildGrid resizes the shared lineComponents list through PopulatePool and
 * lays out its first entries as horizontal lines and the rest as vertical ones.
 */
using Zenlanix;
using Zenlanix.DataStructures;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Extensions;
using Zenlanix.Pooling;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

public class ApexGridRenderingSystem : RenderingSystem, IShotAnalysis
{
    /// <summary>
    /// Parent of both distance labels; Awake moves it to LabelPosition, and ToggleApex shows or
    /// hides it together with the lines.
    /// </summary>
    [SerializeField]
    GameObject labels;
    //Label for distance marker numbers going down the range
    [SerializeField]
    GameObject zLabel;
    //Label for distance marker numbers going up
    [SerializeField]
    GameObject yLabel;
    /// <summary>
    /// Container for every grid line; ScaleGrid walks its children and ToggleApex switches it on or
    /// off as a whole.
    /// </summary>
    [SerializeField]
    Transform linesParent;
    [SerializeField]
    ObjectPoolingController linePoolingController;

    /// <summary>
    /// Lines currently taken from the pool, in build order: horizontal lines first, then vertical
    /// ones. PopulatePool keeps its count equal to the number of lines the last build needed.
    /// </summary>
    List<IPoolable> lineComponents = new List<IPoolable>();
    struct LineConfiguration
    {
        public int Index;
        public Vector3[] LineToDisplay;
    }

    AnimationCurve lineThickness = AnimationCurve.Linear(0, 0.3f, 1, .3f);

    Color mobileColor = Color.white;
    Color desktopColor = Color.white;

    UnitDisplaySettings unitModel;


    /// <summary>
    /// World point where both line sets start: horizontal lines stack upward in Y from here and
    /// vertical lines step along Z.
    /// </summary>
    Vector3 GridStartPosition = new Vector3(430, 0, 245);
    Vector3 LabelPosition = new Vector3(430, 0, 320);
    string units;
    /// <summary>
    /// Scale from camera orthographic size to line width; for example, a size of 200 gives 200 *
    /// 0.005 = 1 world unit.
    /// </summary>
    const float lineThicknessMod = 0.005f;

    /// <summary>
    /// Grid geometry is always laid out in meters, so imperial cell sizes are multiplied by these
    /// factors before building.
    /// </summary>
    static float yardToMeterConversion = 0.9144f;
    static float feetToMeterConversion = 0.3048f;

    public bool ShowGrid;

    const float CellSizeZ = 50;
    const float CellSizeY = 10;
    const float CellSizeYImperial = 30;

    /// <summary>
    /// Added to the Z cell size to get the label's anchored X: 50 + 25 = 75 for metric, and 45.72 +
    /// 25 = 70.72 for imperial.
    /// </summary>
    const float MetricPositionOffestX = 25f;
    /// <summary>
    /// Imperial grid width in yards; 500 * 0.9144 gives 457.2 meters.
    /// </summary>
    const float YardToMeterConversionOffset = 500f;
    const float MetricYPosition = 53f;
    const float ImperialYPosition = 50f;
    const string ImperialLabel = "imperial";
    const string MetricLabel = "metric";
    const string Yards = " yds";
    const string Feets = " ft";
    const string Meters = " m";
    
    private DistanceMarkerRenderingSystem _distanceRenderingSystem;
    private Zenlanix.CameraManagment.CamerasController _camerasController;
    
    [Inject]
    private void Constructor(DistanceMarkerRenderingSystem distanceRenderingSystem, Zenlanix.CameraManagment.CamerasController camerasController)
    {
        _distanceRenderingSystem = distanceRenderingSystem;
        _camerasController = camerasController;
    }
    
    void Awake()
    {
        // Subscribed here rather than in OnEnable, so unit changes rebuild the grid even while the
        // component is disabled; OnDestroy removes the handler.
        unitModel = ServiceLocator.Instance.UnitDisplaySettings;
        unitModel.NotifyUnitSystemChange += RespondToUnitChange;

        labels.transform.position = LabelPosition;
        units = unitModel.GetUnitSystemString(unitModel.SelectedDistanceUnits);

        // The pool must be ready before CreateApexGrid, because BuildGrid draws its lines from it.
        linePoolingController.InitializePool();
        CreateApexGrid(units);

        var isoConfigModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.IsoConfigGuid) as IsoConfigDataModel;
        var data = isoConfigModel.GetIsoConfig();
        // Visibility comes from the saved iso config and is applied after the lines exist, so the
        // whole grid starts hidden or shown together.
        ToggleApex(data.apexGrid);
    }

    void OnEnable()
    {
        // Comparison events resize the lines only while this component is enabled.
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups            += HandleComparisonOfShotGroups;
    }
    
    void OnDisable()
    {
        ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups            -= HandleComparisonOfShotGroups;
    }

    void OnDestroy()
    {
        // unitModel is set only once Awake has run, so this check avoids unsubscribing through a
        // null reference.
        if (unitModel != null)
        {
            unitModel.NotifyUnitSystemChange -= RespondToUnitChange;
        }
    }

    /// <summary>
    /// Grows or shrinks the line pool by the amount needed
    /// </summary>
    void PopulatePool(int amountNeeded)
    {
        // A positive amount appends that many pooled lines, a negative amount returns lines from
        // the end of the list to the pool, and zero changes nothing.
        if (amountNeeded > 0)
        {
            List<IPoolable> poolables = linePoolingController.GetPoolables(amountNeeded);

            for (int i = 0; i < poolables.Count; i++)
            {
                lineComponents.Add(poolables[i]);
            }
        }
        else if (amountNeeded < 0)
        {
            // If we are removing, we can simply just return the last few who don't make sense to display. 

            var index = lineComponents.Count - 1;
            // i counts down from 0 to amountNeeded, so exactly -amountNeeded lines leave from the
            // end; for example, -3 removes the last three entries.
            for (int i = 0; i > amountNeeded; i--)
            {
                linePoolingController.AddPoolable(lineComponents[index]);
                lineComponents.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Called from the Toggle Component. Shows or hides the grid.
    /// </summary>
    public void ToggleApex(bool on)
    {
        ShowGrid = on;
        labels.SetActive(ShowGrid);

        if (ShowGrid){
            linesParent.gameObject.SetActive(true);
        }
        else{
            linesParent.gameObject.SetActive(false);
        }
    }

    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        // The orthographic size that the cameras controller computes for the compared groups
        // drives the new line width.
        ScaleLineWidth(_camerasController.GetIsometricOrthographicSize(shotGroupsForComparison));
    }

    void CreateApexGrid(string units)
    {
        // Local copies let the imperial branch convert sizes to meters without touching the
        // constants.
        float ConsistentZCellSize = CellSizeZ;
        float ConsistentYCellSize = CellSizeY;
        float ImperialConsistentYCellSize = CellSizeYImperial;

        // Label colors are set for any unit string, but only the two known strings build a grid;
        // any other value leaves the current lines as they are.
        zLabel.GetComponent<TMP_Text>().color = desktopColor;
        yLabel.GetComponent<TMP_Text>().color = desktopColor;

        if (units == MetricLabel)
        {
            zLabel.GetComponent<RectTransform>().anchoredPosition = new Vector3(ConsistentZCellSize + MetricPositionOffestX, MetricYPosition, 0);
            zLabel.GetComponent<TMP_Text>().text = ((int)ConsistentZCellSize).ToString() + Meters;
            yLabel.GetComponent<TMP_Text>().text = ((int)ConsistentYCellSize).ToString() + Meters;
            // Metric grid: 50 m tall by 450 m wide with 10 m by 50 m cells, giving 50/10 + 1 = 6
            // horizontal and 450/50 + 1 = 10 vertical lines.
            BuildGrid(50, 450, ConsistentZCellSize, ConsistentYCellSize);
        }
        else if (units == ImperialLabel)
        {
            // Labels are written before conversion, so they show the imperial values of 50 yds and
            // 30 ft while the geometry below uses meters.
            zLabel.GetComponent<TMP_Text>().text = ((int)ConsistentZCellSize).ToString() + Yards;
            yLabel.GetComponent<TMP_Text>().text = ((int)ImperialConsistentYCellSize).ToString() + Feets;

            ImperialConsistentYCellSize *= feetToMeterConversion;
            ConsistentZCellSize *= yardToMeterConversion;
            zLabel.GetComponent<RectTransform>().anchoredPosition = new Vector3(ConsistentZCellSize + MetricPositionOffestX, ImperialYPosition, 0);
            // Height is five imperial rows, 5 * 9.144 = 45.72 m, and width is 457.2 m with 45.72 m
            // columns.
            BuildGrid(ImperialConsistentYCellSize * 5, YardToMeterConversionOffset * yardToMeterConversion, ConsistentZCellSize, ImperialConsistentYCellSize);
        }
    }

    void BuildGrid(float height, float width, float zCellSize, float yCellSize)
    {
        var gradient = new Gradient();
        // Two equal color keys and full alpha at both ends give every line one solid color.
        gradient.SetKeys(
            new[] { new GradientColorKey(desktopColor, 0.0f),
                    new GradientColorKey(desktopColor, 1.0f) },
            new[] { new GradientAlphaKey(1.0f, 0.0f),
                    new GradientAlphaKey(1.0f, 1.0f) });

        // There is one more line than cells so that both edges are drawn; the cast truncates, so a
        // partial last cell gets no closing line.
        int horizontalLines = (int)(height / yCellSize) + 1;
        int verticalLines = (int)(width / zCellSize) + 1;

        // Resizes the list to exactly horizontal plus vertical lines, so the second loop below
        // ends after the vertical count.
        PopulatePool((horizontalLines + verticalLines) - lineComponents.Count);

        Vector3 lineEndPos = GridStartPosition;
        Vector3 linePos = GridStartPosition;

        //Create Horizontal Grid Lines
        for (int i = 0; i < horizontalLines; i++)
        {
            IPoolable poolable = lineComponents[i];
            if (poolable != null)
            {
                Transform pooledGameObject = poolable.GetTransform();
                // Every line is reactivated and reparented under linesParent on each build,
                // because entries may have come fresh from the pool.
                poolable.InitializePooledObject(true);
                pooledGameObject.SetParent(linesParent);

                var line = poolable.GetTransform().GetComponent<LineRenderer>();
                line.colorGradient = gradient;
                // Horizontal lines run along Z for the grid width and climb by one Y cell each.
                CreateHorizontalLine(line, lineEndPos, width);
                lineEndPos += new Vector3(0, yCellSize, 0);
            }
        }

        //Create Vertical Grid Lines
        for (int i = horizontalLines; i < lineComponents.Count; i++)
        {
            IPoolable poolable = lineComponents[i];
            if (poolable != null)
            {
                Transform pooledGameObject = poolable.GetTransform();
                poolable.InitializePooledObject(true);
                pooledGameObject.SetParent(linesParent);

                var line = poolable.GetTransform().GetComponent<LineRenderer>();
                line.colorGradient = gradient;
                // Vertical lines rise in Y for the grid height and advance by one Z cell each,
                // starting again from GridStartPosition.
                CreateVerticalLine(line, linePos, height);
                linePos += new Vector3(0, 0, zCellSize);
            }
        }
    }

    /// <summary>
    /// Sets the line to a two-point segment from startPos running horizontalDistance along +Z.
    /// </summary>
    void CreateHorizontalLine(LineRenderer line, Vector3 startPos, float horizontalDistance)
    {
        Vector3 lineEndPos = startPos + new Vector3(0, 0, horizontalDistance);

        Vector3[] linePositions = new Vector3[2];
        linePositions[0] = startPos;
        linePositions[1] = lineEndPos;

        line.positionCount = linePositions.Length;
        line.SetPositions(linePositions);
    }

    /// <summary>
    /// Sets the line to a two-point segment from startPos running verticalDistance along +Y.
    /// </summary>
    void CreateVerticalLine(LineRenderer line, Vector3 startPos, float verticalDistance)
    {
        Vector3 lineEndPos = startPos + new Vector3(0, verticalDistance, 0);

        Vector3[] linePositions = new Vector3[2];
        linePositions[0] = startPos;
        linePositions[1] = lineEndPos;

        line.positionCount = linePositions.Length;
        line.SetPositions(linePositions);
    }

    void RespondToUnitChange(UnitSystem system)
    {
        // The unit string for the new system picks the branch taken in CreateApexGrid.
        units = unitModel.GetUnitSystemString(system);
        CreateApexGrid(units);
        // Reapplies the current visibility flag to the lines container after the rebuild.
        linesParent.gameObject.SetActive(ShowGrid);
    }

    void ScaleLineWidth(float orthographicSize)
    {
        // Width scales linearly with the orthographic size, so the grid keeps a similar on-screen
        // thickness as the camera view widens or narrows.
        float lineWidth = orthographicSize * lineThicknessMod;
        // The flat curve holds the same width along the whole line.
        lineThickness = AnimationCurve.Linear(0, lineWidth, 1, lineWidth);
        ScaleGrid();
    }

    void ScaleGrid()
    {
        foreach (Transform child in linesParent)
        {
            // Each child line takes its width curve from the distance marker system, so the grid
            // and the markers share one width.
            child.GetComponent<LineRenderer>().widthCurve = _distanceRenderingSystem.GetLineCurve();
        }
    }
}
