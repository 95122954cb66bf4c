/*
 * Drives a heatmap shader material. It picks a per-club texture from session shot data or from
 * explicit club updates, and while compare mode is on it stores hit positions and pushes them to
 * the shader. The constructor reads the renderer and textures from the scene and subscribes to
 * comparison updates. Initialize hooks the tracer and report events and applies the first texture,
 * and Dispose removes both. Each change re-renders the heatmap camera, and every texture switch
 * clears the stored hits.
 */
using SytaTra;
using Zenlanix;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UniRx;


public class HeatmapController
{
    private CamerasController _camerasController;
    private Material _material;
    private MeshRenderer _mesh;

    /// <summary>
    /// Indexed by _currentClub, as _clubsOffsets is, so both must hold an entry for every index
    /// that UpdateClub can produce.
    /// </summary>
    private Texture2D[] _clubTextures;
    private Vector2[] _clubsOffsets;

    private bool _isReportOpened = false;
    public bool IsReportOpened { get { return _isReportOpened; } private set { _isReportOpened = value; } }


    private bool _isCompareActive = false;
    public bool IsCompareActive { get { return _isCompareActive; } private set { _isCompareActive = value; } }

    /// <summary>
    /// Flat buffer of hit triples: x at 3n, y at 3n+1 and a weight at 3n+2, sized for 1000 hits,
    /// which is 3000 floats.
    /// </summary>
    private float[] _points;
    /// <summary>
    /// The next free hit slot and also the count sent to the shader; it wraps back to 0 after slot
    /// 999.
    /// </summary>
    private int _hitCount = 0;
    private int _currentClub;
    private const int ClubsImageCount = 5;
    private const int CapacityOfHeatmapDots = 1000;
    private const int ShaderArrayOffset = 3;

    private const string TextureName = "_MainTex";
    private const string HitName = "_Hits";
    private const string HitCount = "_HitCount";
    private const string HeatmapObjectName = "Heatmap";
    private const string DriverName = "Driver";
    private const string DriverNameShort = "Dr";

    private CompositeDisposable _disposables = new CompositeDisposable();

    private DataSystem.DataSystemFacade _dataSystemFacade;
    private IGenericSessionDataSource _sessionDataSource;

    // CONSTRUCTOR
    public HeatmapController(IGenericSessionDataSource sessionDataSource, CamerasController camerasController, DataSystem.DataSystemFacade dataSystemFacade)
    {
        _camerasController = camerasController;
        _dataSystemFacade = dataSystemFacade;
        _sessionDataSource = sessionDataSource;

        // Needs a scene object with exactly this name that carries a HeatmapDataHolder; otherwise
        // this line dereferences null and the constructor throws.
        HeatmapDataHolder heatmapData = GameObject.Find(HeatmapObjectName).GetComponent<HeatmapDataHolder>();

        _mesh = heatmapData.mesh;
        _clubTextures = heatmapData.clubTextures;

        IsCompareActive = false;

        _clubsOffsets = new Vector2[]
        {
            new Vector2(-2.13f, -2.7f), 
            new Vector2(-2.135f, -2.51f), 
            new Vector2(-2.115f, -2.7f), 
            new Vector2(-2.26f, -2.55f), 
            new Vector2(-2.31f, -2.91f), 

        };

        _material = _mesh.material;
        _points = new float[CapacityOfHeatmapDots * ShaderArrayOffset];

        _sessionDataSource.OnShotGroupsForComparisonObservable.Subscribe(HandleOnBalllaunch).AddTo(_disposables);
    }

    public void Initialize()
    {
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += SetCompareMode;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += OnCloseReport;
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += OnOpenReport;
        ChangeActiveTexture();
    }

    public void Dispose()
    {
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= SetCompareMode;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= OnCloseReport;
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= OnOpenReport;
        _disposables.Dispose();
    }

    public void AddHitPoint(Vector2 hitPosition)
    {
        if (_isCompareActive)
        {
            // Zeroes the shader's hit count before the array is rewritten; the real count is set
            // again below.
            ClearShaderPlane();
            _points[_hitCount * ShaderArrayOffset] = hitPosition.x;
            _points[_hitCount * ShaderArrayOffset + 1] = hitPosition.y;
            _points[_hitCount * ShaderArrayOffset + 2] = Random.Range(1f, 3f);

            _hitCount++;
            // Example: with _hitCount at 999 the hit fills floats 2997 to 2999 and the count wraps
            // to 0, so the next hit overwrites the first triple.
            _hitCount %= CapacityOfHeatmapDots;

            _material.SetFloatArray(HitName, _points);
            _material.SetInt(HitCount, _hitCount);
            RenderPanel();
        }
        else
        {
            ClearPoints();
        }
    }

    public void ClearPoints()
    {
        ClearPointsArray();

        _hitCount = 0;
        _material.SetInt(HitCount, _hitCount);
        RenderPanel();
    }

    /// <summary>
    /// Maps a club type to a texture and offset index. For Fairway, the names Driver or Dr pick 0
    /// and any other name picks 1; every other type uses clubType minus 1, so type 3 gives index 2.
    /// Changing the club also clears all hits.
    /// </summary>
    public void UpdateClub(int clubType, string clubName)
    {
        if (clubType == (int)Zenlanix.DataStructures.Club.Club.ClubTypes.Fairway)
        {
            if (clubName == DriverName || clubName == DriverNameShort)
            {
                _currentClub = 0;
            }
            else
            {
                _currentClub = 1;
            }
        }
        else
        {
            _currentClub = clubType - 1;
        }
        ChangeActiveTexture();
    }

    public Vector2 GetOffset()
    {
        return _clubsOffsets[_currentClub];
    }

    private void HandleOnBalllaunch(ShotGroupDataModel.ShotGroupsForComparison shotGroups)
    {
        var activeShotGroup = _sessionDataSource.GetActiveShotGroup();
        var activeShot = _sessionDataSource.GetActiveShot();

        if (activeShotGroup == null || activeShot == null) return;

        // With a shot value and a group that holds shots, the group's club type minus 1 is used
        // directly, so UpdateClub's Fairway name check does not apply here.
        if (activeShot is { Value: not null } && activeShotGroup is { Shots: { Count: > 0 } })
        {
            _currentClub = _sessionDataSource.GetActiveShotGroup().Club.ClubType - 1;
            ChangeActiveTexture();
            return;
        }

        // Reached when the shot value is null or the group has no shots; a null value only
        // reapplies the texture and clears the hits.
        var performanceShot = activeShot.Value;

        try
        {
            if (performanceShot != null)
            {
                UpdateClub(performanceShot.ShotGroup.Club.ClubType, performanceShot.ShotGroup.Club.ClubName);
            }
            else
            {
                ChangeActiveTexture();
            }
        }
        catch (System.Exception exception)
        {
            Zenlanix.Tools.Logger.LogWarning(exception);
        }
    }


    private void OnCloseReport()
    {
        _isReportOpened = false;
    }

    private void OnOpenReport()
    {
        _isReportOpened = true;
    }

    private void ClearShaderPlane()
    {
        _material.SetInt(HitCount, 0);
    }

    private void ChangeActiveTexture()
    {
        _material.SetTexture(TextureName, _clubTextures[_currentClub]);

        ClearPoints();
    }

    private void ClearPointsArray()
    {
        for (int i = 0; i < _points.Length; i++)
        {
            _points[i] = 0;
        }
    }

    private void RenderPanel()
    {
        // Does nothing when no camera controller was supplied; otherwise it renders the heatmap
        // camera so that shader changes show.
        _camerasController?.GetCamerasByType<HeatmapViewCameraItem>()
            .Render(0.1f);
    }

    private void SetCompareMode(bool isOn)
    {
        // Turning compare mode off keeps the stored hits until the next AddHitPoint call clears
        // them.
        _isCompareActive = isOn;
        if (isOn)
        {
            RenderPanel();
        }
    }
}
