using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.Pooling;
using Zenlanix.Repositories;
using Zenlanix.ShotProcessing;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using DataSystem;

/// <summary>
/// Ball marker rendering system is responsible for rendering the persisting marker, a dot showing the last
/// position of the ball after each shot.
/// </summary>
public class BallMarkerRenderingSystem : RenderingSystem, IShotAnalysis, Zenlanix.Tools.IInitializable
{
    #region Variables

    /// <summary>
    /// Per-marker placement data; only Index, Color and Position are read when rendering, Size is
    /// carried but not applied.
    /// </summary>
    private struct BallMarkerConfiguration
    {
        public Vector3 Position;
        public Color32 Color;
        public float Size;
        public int Index;
    }

    #region Serialized Private Variables

    [SerializeField]
    private ObjectPoolingController ballMarkerPoolingController;
    [SerializeField]
    private bool isPartOfScreenshotSystem;

    #endregion

    #region Private Variables

    private List<IPoolable> ballMarkerComponents = new List<IPoolable>(); //// Begin this as !null
    private CamerasController _camerasController;
    private IGenericSessionDataSource _sessionDataSource;
    private DataSystemFacade _dataSystemFacade;
    private bool _compareModeActive;
    private bool _generatingReport;
    private bool _waitingForSpin;
    private int _selectedBallMarkerIndex;
    /// <summary>
    /// The pool is sized to shot count plus this one extra marker, and the visibility loops stop
    /// one short of the list end, so the last pooled marker is never toggled by them.
    /// </summary>
    private const int AdditionalObject = 1;
    /// <summary>
    /// Divisor turning the isometric camera's orthographic size into marker scale, e.g. a size of
    /// 18 gives 18 / 180 = 0.1, the starting value of scale.
    /// </summary>
    private const float _markerScaleMod = 180f;
    private float scale = 0.1f;
    private CompositeDisposable _disposables = new CompositeDisposable();

    #endregion

    #endregion

    #region Zenject Methods
    /// <summary>
    /// Zenject constructor to inject dependencies.
    /// </summary>
    [Inject]
    private void Constructor(
       CamerasController camerasController,
       IGenericSessionDataSource sessionDataSource,
       DataSystemFacade dataSystemFacade)
    {
        _camerasController = camerasController;
        _sessionDataSource = sessionDataSource;
        _dataSystemFacade = dataSystemFacade;
    }

    /// <summary>
    /// Initialize method is used to setup the ballMarkerPoolingController, initialize it with the required amount of object.
    /// </summary>
    public void InitializeAsync()
    {
        // The pool must exist before any marker is requested; screenshot instances stop here and
        // never react to shot comparison.
        ballMarkerPoolingController.InitializePool();

        if (isPartOfScreenshotSystem)
        {
            return;
        }

        SubscribeToShotComparison();
    }

    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
    }

    private void SubscribeToShotComparison()
    {
        // Completes after the first emission, so only the first comparison pushed by the data
        // source is handled here.
        Observable.Create<Unit>(observer => {
            _sessionDataSource.OnShotGroupsForComparisonObservable.Subscribe(comparison => {
                if (comparison?.ShotGroups != null)
                {
                    HandleComparisonOfShotGroups(comparison);
                }

                observer.OnCompleted();
            });

            return Disposable.Empty;
        }).Subscribe();
    }

    #endregion

    #region Mono Behavior Methods

    /// <summary>
    /// OnEnable is subscribed to the scene events, the flight ended stream and the shot taken and spin processed events.
    /// </summary>
    private void OnEnable()
    {
        SceneManager.sceneLoaded += HandleOnSceneLoaded;
        SceneManager.sceneUnloaded += HandleOnSceneUnloaded;

        // Screenshot instances only track scene events; they never follow flights, spin or
        // active-shot changes.
        if (isPartOfScreenshotSystem)
        {
            return;
        }
        // Subscription lives in _disposables, which is cleared in OnDisable, so each enable holds
        // a single subscription.
        Zenlanix.Flight.FlightSimulation.OnFlightEndedObservable.Subscribe(DrawMarker).AddTo(_disposables);
        EventManager.Instance.GetEvent<OnShotTaken>().objectEvent += WaitForSpin;
        EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent += HandleSpin;

        _dataSystemFacade.SubscribeToActiveChanges(HandleOnActiveChanged);

        // Markers start hidden until a comparison or flight positions them.
        SetAllMarkersVisibility(false);
    }

    /// <summary>
    /// OnDisable is to unsubscribe from the scene events and the shot taken and spin processed events.
    /// </summary>
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= HandleOnSceneLoaded;
        SceneManager.sceneUnloaded -= HandleOnSceneUnloaded;

        if (isPartOfScreenshotSystem)
        {
            return;
        }
        _disposables.Clear();
        EventManager.Instance.GetEvent<OnShotTaken>().objectEvent -= WaitForSpin;
        EventManager.Instance.GetEvent<OnShotSpinProcessed>().objectEvent -= HandleSpin;

        _dataSystemFacade.UnsubscribeToActiveChanges(HandleOnActiveChanged);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Subscribed to the flight ended stream, this method will place a marker at the ball's final position. This
    /// marker is used to determine where the ball ended up from the previous shot.
    /// </summary>
    /// <param name="obj">Shot Deserialized Class</param>
    private void DrawMarker(object obj)
    {
        // Rebuilds the pool and marker from the current comparison before the just-finished shot's
        // landing point moves the selected marker.
        ProcessGroupsOfShots(ServiceLocator.Instance.ComparisonSystem.Current);

        if (obj is IShot shot)
        {
            // The final projectile position is the resting spot; Last throws on an empty position
            // list.
            UpdateBallMarkerPosition(shot.ProjectilePositions.Last());
        }
    }

    /// <summary>
    /// Moves the selected marker when the active shot changes.
    /// </summary>
    private void HandleOnActiveChanged(PerformanceAppActiveArgs args)
    {
        // Only reacts to changes raised for a PerformanceShot with a shot present.
        if (args.TriggeredBy == typeof(PerformanceShot) && args.ActiveShot != null)
        {
            UpdateBallMarkerPosition(_selectedBallMarkerIndex, args.ActiveShot.ProjectilePositions.Last());
        }
    }

    /// <summary>
    /// Will set the position of the ball-marker based on the index.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="serializableVector3"></param>
    private void UpdateBallMarkerPosition(int index, SerializableVector3 serializableVector3)
    {
        // Guards an empty pool; an index past the end still throws.
        if (ballMarkerComponents.Count == 0)
        {
            return;
        }

        ((BallMarkerComponent)ballMarkerComponents[index])
            .GetBallMarker()
            .transform.position = serializableVector3;
    }

    /// <summary>
    /// An indicator that process needs to wait for a shot to be taken.
    /// </summary>
    /// <param name="shot"></param>
    private void WaitForSpin(object shot)
    {
        SetAllMarkersVisibility(false);
        _waitingForSpin = true;
    }

    /// <summary>
    /// An indicator that the server has processed the shot and the spin has been calculated.
    /// </summary>
    /// <param name="shot"></param>
    private void HandleSpin(object shot)
    {
        _waitingForSpin = false;
    }

    private void HandleOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Camera configuration events are rebound on every scene load and unbound on unload, so
        // marker scale follows each scene's isometric camera.
        _camerasController.GetCamerasByType<IsometricViewCameraItem>()
            .OnCameraConfigured += HandleOnCameraConfigured;
    }

    private void HandleOnSceneUnloaded(Scene scene)
    {
        _camerasController.GetCamerasByType<IsometricViewCameraItem>()
            .OnCameraConfigured -= HandleOnCameraConfigured;
    }

    private void HandleOnCameraConfigured(object sender, IsometricViewCameraItem.OnCameraConfiguredEventArgs eventArgs)
    {
        var sessionData = ServiceLocator.Instance.ComparisonSystem.Current;
        // Scale is updated before processing so the redisplayed marker uses the new zoom.
        UpdateBallMarkerScale(_camerasController.GetIsometricOrthographicSize(sessionData));
        ProcessGroupsOfShots(sessionData);
    }

    /// <summary>
    /// PopulatePool method is to determine if more or less object need to be activated to get to the needed amount
    /// for the number of shots taken.
    /// </summary>
    /// <param name="amountNeeded"></param>
    private void PopulatePool(int amountNeeded)
    {
        // Captured before removal so the shrink loop bounds stay fixed while RemoveAt changes
        // Count.
        var ballMarkerComponentsCount = ballMarkerComponents.Count;

        if (amountNeeded > 0)
        {
            var poolables = ballMarkerPoolingController.GetPoolables(amountNeeded);
            for (var i = 0; i < poolables.Count; i++)
            {
                ballMarkerComponents.Add(poolables[i]);
            }
        }
        else if (amountNeeded < 0)
        {
            // Returns markers from the end, e.g. count 5 and amountNeeded -2 returns indices 4 and
            // 3.
            for (var i = ballMarkerComponentsCount - 1; i >= ballMarkerComponentsCount + amountNeeded; i--)
            {
                ballMarkerPoolingController.AddPoolable(ballMarkerComponents[i]);
                ballMarkerComponents.RemoveAt(i);
            }
        }
    }

    private void HandleBallMarkerRendering(BallMarkerConfiguration ballMarkerConfiguration)
    {
        //// Check if more pooled objects are needed
        if (ballMarkerConfiguration.Index >= ballMarkerComponents.Count)
        {
            // Grows the pool so Index is valid, e.g. Index 4 with 2 markers requests 3 more.
            PopulatePool(ballMarkerConfiguration.Index - ballMarkerComponents.Count + 1);
        }

        //// Display ball marker
        DisplayBallMarker(ballMarkerConfiguration.Index, ballMarkerConfiguration.Color,
            ballMarkerConfiguration.Position);
    }

    /// <summary>
    /// DisplayBallMarker method is to display BallMarkers at the specified position.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="color"></param>
    /// <param name="position"></param>
    private void DisplayBallMarker(int index, Color32 color, Vector3 position)
    {
        var ballMarker = ((BallMarkerComponent)ballMarkerComponents[index]).GetBallMarker();
        ballMarker.color = color;
        ballMarker.transform.position = position;
        // Shows only this marker and records it as selected.
        SetVisibilityByIndex(true, index);
    }

    /// <summary>
    /// UpdateBallMarkerPosition method is used to update the ballMarker location based on given parameters.
    /// </summary>
    /// <param name="newPos"></param>
    private void UpdateBallMarkerPosition(SerializableVector3 newPos)
    {
        // Failures, such as a stale selected index, are logged and the marker is left where it
        // was.
        try
        {
            var ballMarkerComponent = ballMarkerComponents[_selectedBallMarkerIndex];
            var ballMarker = ((BallMarkerComponent)ballMarkerComponent).GetBallMarker();
            ballMarker.transform.position = newPos;
        }
        catch (Exception e)
        {
            this.Log($"{e}. Failed to Update ball marker position.");
        }
    }

    /// <summary>
    /// ProcessGroupsOfShots method hides all markers when there are no shot groups. Otherwise it makes sure the pool
    /// holds a marker for each shot plus one, hides all markers and shows the marker of the selected shot.
    /// </summary>
    /// <param name="shotGroupsForComparison"></param>
    private void ProcessGroupsOfShots(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
        if (shotGroupsForComparison == null || shotGroupsForComparison.ShotGroups == null ||
        !shotGroupsForComparison.ShotGroups.Any())
        {
            SetAllMarkersVisibility(false);
            return;
        }

        // Positive difference pulls markers from the pool, negative returns surplus; zero leaves
        // it unchanged.
        PopulatePool(AdditionalObject + shotGroupsForComparison.ShotCount - ballMarkerComponents.Count);

        var index = 0;
        PerformanceShot selectedShot = shotGroupsForComparison.SelectedShot.Shot;

        SetAllMarkersVisibility(false);

        if (selectedShot != null)
        {
            // The selected shot always uses marker 0.
            ProcessSingleShot(selectedShot, scale, index);
        }
    }

    /// <summary>
    /// A method to process a single shot in order to show the marker at the selected shot.
    /// </summary>
    /// <param name="shot"></param>
    /// <param name="size"></param>
    /// <param name="index"></param>
    private void ProcessSingleShot(PerformanceShot shot, float size, int index = 0)
    {
        if (shot == null)
        {
            return;
        }

        var ballMarkerConfiguration = new BallMarkerConfiguration
        {
            Color = Color.white,
            Index = index,
            Position = shot.ProjectilePositions.Last(),
            Size = size
        };

        HandleBallMarkerRendering(ballMarkerConfiguration);
    }

    /// <summary>
    /// A method used to set all markers' visibility to true if in comparison mode and corresponding shot was not
    /// disabled.
    /// </summary>
    private void SetVisibilityByShotEnabled()
    {
        int i = 0;

        (ServiceLocator.Instance.ComparisonSystem.Current.ShotGroups ?? Enumerable.Empty<ShotGroup>())
            .ToList()
            .ForEach(
                shotGroup => {
                    foreach (var shot in shotGroup.Shots)
                    {
                        // Stops before the last marker, matching the extra one reserved by
                        // AdditionalObject.
                        if (shot.ProjectilePositions != null
                            && i < ballMarkerComponents.Count - 1)
                        {
                            var state = false;

                            state = _compareModeActive && shot.Enabled;

                            ballMarkerComponents[i].InitializePooledObject(state);
                            i++;
                        }
                    }
                });
    }

    /// <summary>
    /// A method used to set all markers' visibility
    /// </summary>
    /// <param name="isVisible"></param>
    private void SetAllMarkersVisibility(bool isVisible)
    {
        // Skips the final pooled marker; with one or zero markers nothing is changed.
        for (var i = 0; i < ballMarkerComponents.Count - 1; i++)
        {
            ballMarkerComponents[i].InitializePooledObject(isVisible);
        }
    }

    /// <summary>
    /// A method used to set all markers' visibility to false except the marker that needs to be visible at the
    /// specific index.
    /// </summary>
    /// <param name="isVisible"></param>
    /// <param name="index"></param>
    private void SetVisibilityByIndex(bool isVisible, int index)
    {
        for (var i = 0; i < ballMarkerComponents.Count; i++)
        {
            var state = i == index && isVisible;

            ballMarkerComponents[i].InitializePooledObject(state);

            if (state)
            {
                // Only reached when state is true, so this always stores index.
                _selectedBallMarkerIndex = isVisible ? index : -1;
            }
        }
    }

    /// <summary>
    /// Method to update the scaling of the ball markers based on the isometric zoom of the camera.
    /// </summary>
    /// <param name="orthographicSize"></param>
    private void UpdateBallMarkerScale(float orthographicSize)
    {
        // Affects markers placed after this call only; scale is read at processing time.
        scale = orthographicSize / _markerScaleMod;
    }

    #endregion
}
