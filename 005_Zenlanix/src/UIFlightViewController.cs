/*
 * Switches a flight view between side-only, top-only and split side-and-top graphs. It also moves
 * the container's bottom edge as the data-tile drag bar moves. Zenject injection subscribes to
 * drag-bar changes. Awake wires the three buttons, loads the saved flight config model and hooks
 * the flight-config change event. Each enable reapplies the stored drag-bar position and the saved
 * view type, then reports a screen view to analytics.
 */
using System;
using Zenlanix.Components.FlightView;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools.Components.Base;
using Zenlanix.Tools.DateTiles;
using SegmentAnalytics;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Extensions;

public class UIFlightViewController : ComponentViewBase
{
    [SerializeField] 
    private Button _sideScreenButton;
    [SerializeField] 
    private Button _splitScreenButton;
    [SerializeField] 
    private Button _topScreenButton;
    
    [SerializeField] 
    private GameObject _exclusiveSideViewGraph;
    [SerializeField] 
    private GameObject _exclusiveTopViewGraph;
    
    [SerializeField] 
    private GameObject _splitScreenTopGraph;
    [SerializeField] 
    private GameObject _splitScreenSideGraph;

    [SerializeField]
    private RectTransform _containerRect;

    private IGenericViewDataTileResizeDataSource _bdtResizeDataSource;

    private FlightConfigDataModel _flightConfigDataModel;
    private AnalyticsCoordinator _analyticsCoordinator;
    
    // Define the minimum and maximum values for right bottom
    private const float RectBottomMin = 470f;
    private const float RectBottomMinIOS = 540f;
    private const float RectBottomMax = 0f;

    // Define the minimum and maximum values for dragBar
    private const float MinDragBar = 55f;
    private const float MaxDragBar = 100f;
    
    // Arbitrary value so add button DOES NOT move when you call OnDragBarPositionChanged(value)
    private const float AddButtonPosition = 95.0f;
    
    /// <summary>
    /// Zenject calls this method. The drag-bar subscription is disposed together with this
    /// component.
    /// </summary>
    [Zenject.Inject]
    private void Inject(IGenericViewDataTileResizeDataSource dataSource, AnalyticsCoordinator analyticsCoordinator)
    {
        _bdtResizeDataSource = dataSource;
        _bdtResizeDataSource.OnDragBarPositionChangedObservable.Subscribe(OnDragBarPositionChanged).AddTo(this);
        _analyticsCoordinator = analyticsCoordinator;
    }
    
    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        _viewKey = "FlightView";
        _sideScreenButton.OnClickAsObservable().Subscribe(_ => OnSideScreenButtonClick()).AddTo(this);
        _splitScreenButton.OnClickAsObservable().Subscribe(_ => OnSplitScreenButtonClick()).AddTo(this);
        _topScreenButton.OnClickAsObservable().Subscribe(_ => OnTopScreenButtonClick()).AddTo(this);

        _flightConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.FlightConfig) as FlightConfigDataModel;

        // Subscribing adds SetView to the config event's stringEvent, and disposal when this
        // component is destroyed removes it again.
        Observable.FromEvent<Action<string>>(
                handler => SetView,
                h => EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().stringEvent += h,
                h => EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().stringEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);
    }

    private void SetView(string viewType)
    {
        // The string is compared with enum names. Any value other than SideAndTop or Side,
        // including null, falls back to the top view.
        if (viewType == FlightViewType.SideAndTop.ToString())
            OnSplitScreenButtonClick();
        else if (viewType == FlightViewType.Side.ToString())
            OnSideScreenButtonClick();
        else
            OnTopScreenButtonClick();
    }

    private void OnEnable()
    {
        base.OnEnable();
        
        // Don't need if statement here because we'd rather let it crash than have unintended defaults
        var viewingMode = _flightConfigDataModel.GetFlightConfig();
        
        // Without a saved key, 0 is used. Unless tiles are active, this maps to the full minimum
        // bottom offset.
        var bdtDragBarPosition = 0f;
        if (PlayerPrefs.HasKey("DataTilesDragBarPosition"))
        {
            bdtDragBarPosition = PlayerPrefs.GetFloat("DataTilesDragBarPosition");
        }

        OnDragBarPositionChanged(bdtDragBarPosition);
        
        // To save what view the user last opened
        SetView(viewingMode.type.ToString());
        
        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, "Flight - Pro", new AnalyticsScreenData());
    }

    private void OnSideScreenButtonClick()
    {
        // Each mode turns on its own graphs and turns off the rest, so only the chosen mode's
        // graphs stay visible.
        _exclusiveSideViewGraph.SetActive(true);
        _exclusiveTopViewGraph.SetActive(false);

        _splitScreenTopGraph.SetActive(false);
        _splitScreenSideGraph.SetActive(false);
    }

    private void OnSplitScreenButtonClick()
    {
        _splitScreenTopGraph.SetActive(true);
        _splitScreenSideGraph.SetActive(true);
        
        _exclusiveSideViewGraph.SetActive(false);
        _exclusiveTopViewGraph.SetActive(false);
    }

    private void OnTopScreenButtonClick()
    {
        _exclusiveTopViewGraph.SetActive(true);
        _exclusiveSideViewGraph.SetActive(false);

        _splitScreenTopGraph.SetActive(false);
        _splitScreenSideGraph.SetActive(false);
    }

    private void OnDragBarPositionChanged(float value)
    {
        float minRightBottom = RectBottomMin;
            
        // While tiles are active, the incoming value is replaced by 95, so the drag bar's own
        // position has no effect.
        if (_bdtResizeDataSource.IsTilesActive)
        {
            value = AddButtonPosition;
        }
        
        // In the signature-fit workflow state, the offset range shrinks from 470–0 to 100–0.
        if (ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>())
        {
            minRightBottom = 100f;
        }

        // Calculate the new rightBottom value based on the dragBar value
        float newRightBottom;
        // Example with the default 470: a value of 77.5 gives (77.5 − 55) / 45 = 0.5, so −470 ×
        // 0.5 + 470 = 235. With tiles active, 95 gives 40/45 ≈ 0.889, which is about 52.2.
        if (value <= MinDragBar)
        {
            newRightBottom = minRightBottom;
        }
        else if (value >= MaxDragBar)
        {
            newRightBottom = RectBottomMax;
        }
        else
        {
            newRightBottom = (-minRightBottom) * ((value - MinDragBar) / (MaxDragBar - MinDragBar)) + minRightBottom;
        }
        
        // Without a container the computed value is discarded.
        if (_containerRect == null)
            return;
                
        // offsetMin is returned as a copy, so it is changed and then assigned back. Its y is the
        // bottom edge's offset from its anchor.
        var containerOffset = _containerRect.offsetMin;
        containerOffset.y = newRightBottom;
        _containerRect.offsetMin = containerOffset;
    }
}
