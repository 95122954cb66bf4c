/*
 * Turns the overlay layers of the isometric camera view on and off and keeps them matched to the
 * camera's current view type. Each toggle marks the isometric camera as having an update pending
 * and changes one rendering system's flag. It then feeds the current comparison shot groups back
 * through the analysis systems and asks the camera controller to redraw, unless a report is being
 * generated. While the component is enabled, each camera-configured event shows or hides the layer
 * objects for the chosen view type. It renders the cameras itself only when no toggle-driven
 * update is pending.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

public class IsometricViewOverlayComponent : InjectableMonoBehaviour, IShotAnalysis, Zenlanix.Tools.IInitializable
{
  /// <summary>
  /// Written only by ToggleApex, so it reflects the last requested apex state even while the apex
  /// object is hidden for the Overhead or Back view.
  /// </summary>
  public bool IsApexGridEnabled { get; private set; }

  [SerializeField]
  private bool isScreenshotOverlayComponent;
  private LineRenderingSystem _tracerSystem;
  private EllipseRenderingSystem _ellipseSystem;
  private ApexGridRenderingSystem _apexSystem;
  private CurveRenderingSystem _curveSystem;
  private OfflineRenderingSystem _offlineSystem;
  private DistanceMarkerRenderingSystem _distanceSystem;
  private CamerasController _camerasController;

  /// <summary>
  /// Zenject calls this at injection; the line renderer is the one bound under the Isometric id,
  /// not any other LineRenderingSystem binding.
  /// </summary>
  [Inject]
  private void Constructor(
    [Inject(Id = FSXInstaller.LineRenderingSystemType.Isometric)]
    LineRenderingSystem isometricLineRenderingSystem,
    EllipseRenderingSystem ellipseSystem,
    ApexGridRenderingSystem apexSystem,
    CurveRenderingSystem curveSystem,
    OfflineRenderingSystem offlineSystem,
    DistanceMarkerRenderingSystem distanceMarkerRenderingSystem,
    CamerasController camerasController
  )
  {
    _tracerSystem = isometricLineRenderingSystem;
    _ellipseSystem = ellipseSystem;
    _apexSystem = apexSystem;
    _curveSystem = curveSystem;
    _offlineSystem = offlineSystem;
    _distanceSystem = distanceMarkerRenderingSystem;
    _camerasController = camerasController;
  }

  private void OnEnable()
  {
    // Paired with the removal in OnDisable so a disabled component is never called back by the
    // camera.
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured += HandleOnCameraConfigured;
  }

  private void OnDisable()
  {
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured -= HandleOnCameraConfigured;
  }

  public void InitializeAsync()
  {
  }


  public void ToggleDistance(bool turnOn = false)
  {
    // Setting this first makes HandleOnCameraConfigured skip its own RenderCameras call while the
    // change below is being pushed through.
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView = true;
    _distanceSystem.ToggleDistance(turnOn);
    // The new flag only shows once every analysis system has rebuilt from the current comparison.
    HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    UpdateIsoView();
  }

  public void ToggleApex(bool turnOn = false)
  {
    IsApexGridEnabled = turnOn;
    this.Log(("apex toggle: " + turnOn).AsBool());
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView = true;
    _apexSystem.ToggleApex(turnOn);
    HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    UpdateIsoView();
  }

  public void ToggleCurve(bool turnOn = false)
  {
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView = true;
    _curveSystem.ShowCurve = turnOn;
    HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    UpdateIsoView();
  }

  public void ToggleOffline(bool turnOn = false)
  {
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView = true;
    _offlineSystem.ShowOffline = turnOn;
    HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    UpdateIsoView();
  }
  
  public void ToggleEllipses(bool turnOn = false)
  {
    _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView = true;
    _ellipseSystem._compareMode = turnOn;
    HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    UpdateIsoView();
  }

  public void ToggleTracers(bool turnOn = false)
  {
    //No implementation of option to hide tracers
  }

  public void UpdateIsoView()
  {
    // Skipped while LineRenderingSystem reports a report is being generated, so the overlay
    // toggles do not drive the camera controller then.
    if (!LineRenderingSystem.GeneratingReport)
      _camerasController.HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
  }

  /// <summary>
  /// Forwards to five systems in a fixed order; the distance marker system is not among them. The
  /// casts reach IShotAnalysis members even when a system implements them explicitly.
  /// </summary>
  public void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
  {
    ((IShotAnalysis)_tracerSystem).HandleComparisonOfShotGroups(shotGroupsForComparison);
    ((IShotAnalysis)_ellipseSystem).HandleComparisonOfShotGroups(shotGroupsForComparison);
    ((IShotAnalysis)_curveSystem).HandleComparisonOfShotGroups(shotGroupsForComparison);
    ((IShotAnalysis)_offlineSystem).HandleComparisonOfShotGroups(shotGroupsForComparison);
    ((IShotAnalysis)_apexSystem).HandleComparisonOfShotGroups(shotGroupsForComparison);
  }

  /// <summary>
  /// Only the tracer system is reset; the comparison argument is not read.
  /// </summary>
  public void ResetForReports(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
  {
    _tracerSystem.ResetForReports();
  }

  private void HandleOnCameraConfigured(object sender,
    IsometricViewCameraItem.OnCameraConfiguredEventArgs e)
  {
    // Overhead hides only the apex layer, Back hides all four layers, and Side or any other type
    // shows all four.
    var isometricType = _camerasController.GetIsometricCameraType();

    if (isometricType == IsometricViewType.Overhead)
    {
      _apexSystem.gameObject.SetActive(false);
      _distanceSystem.gameObject.SetActive(true);
      _curveSystem.gameObject.SetActive(true);
      _offlineSystem.gameObject.SetActive(true);
    }
    else if (isometricType == IsometricViewType.Side)
    {
      _apexSystem.gameObject.SetActive(true);
      _distanceSystem.gameObject.SetActive(true);
      _curveSystem.gameObject.SetActive(true);
      _offlineSystem.gameObject.SetActive(true);
    }
    else if (isometricType == IsometricViewType.Back)
    {
      _apexSystem.gameObject.SetActive(false);
      _distanceSystem.gameObject.SetActive(false);
      _curveSystem.gameObject.SetActive(false);
      _offlineSystem.gameObject.SetActive(false);
    }
    else
    {
      _apexSystem.gameObject.SetActive(true);
      _distanceSystem.gameObject.SetActive(true);
      _curveSystem.gameObject.SetActive(true);
      _offlineSystem.gameObject.SetActive(true);
    }

    // A toggle sets IsUpdateView, and then the camera has already been asked to redraw, so
    // rendering here is only for configurations not caused by a toggle.
    if(!_camerasController.GetCamerasByType<IsometricViewCameraItem>().IsUpdateView)
    {
      _camerasController.RenderCameras<IsometricViewCameraItem>();
    }
  }
}
