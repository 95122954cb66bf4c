/*
 * Drives the view toggle above the performance fitting pages, switching between a flight view and
 * a table view through EventManager events. The toggle's listener depends on the mode:
 * OnChangeView by default, SetRecommendationView after SetButtonsForClubRecommendation, and
 * OnChangeViewPFE after SetButtonsForClubTestingResults. Each switch enables view swapping and
 * acts only when the workflow state is SignatureFitState. It then moves the view under whichever
 * fitting page is open and, half a second later, sets the active shot to the cached state's
 * average shot. ShowHideTopButtons fades the whole group in or out.
 */
using System.Collections;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PerformanceTopButtonsComponent : MonoBehaviour, IPageComponent
{
    [SerializeField]
    private CanvasGroup _canvasGroup;
    
    [SerializeField]
    private Toggle _changeViewToggle;
    
    [SerializeField]
    private ToggleAnimationComponent _animationComponent;
    
    [SerializeField]
    private TMP_Text _tableTileLabel;
    
    /// <summary>
    /// Cached once in Awake and used by the delayed average-shot update; the cast throws if Awake
    /// runs in a different workflow state.
    /// </summary>
    private SignatureFitState _applicationState;
    private const string TileViewName = "Tile View";

    /// <summary>
    /// Half-second wait before the delayed shot updates.
    /// </summary>
    private const float Delay = 0.5f;
    /// <summary>
    /// Show and Hide are alpha values; Show also serves as the one-second wait in
    /// UpdateTableViewData.
    /// </summary>
    private const float Show = 1f;
    private const float Hide = 0f;
    
    private IUiManager _uiManager;
    private DataSystem.DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(IUiManager uiManager, DataSystem.DataSystemFacade dataSystemFacade)
    {
        _uiManager = uiManager;
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        new Object[]{_canvasGroup, _changeViewToggle, _tableTileLabel, _animationComponent}.HandleNullChecks();
        _applicationState = (SignatureFitState) ServiceLocator.Instance.AppWorkflowManager.GetState();
        
        _changeViewToggle.onValueChanged.AddListener(OnChangeView);
    }

    private void OnDestroy()
    {
        _changeViewToggle.onValueChanged.RemoveAllListeners();
    }

    private void OnChangeView(bool isFlightViewOn)
    {
        EventManager.Instance.InvokeBool<AllowViewSwappingEvent>(true);
        // The state is read fresh here, so view events fire only while the workflow is in
        // SignatureFitState; the delayed shot update below runs either way.
        var applicationState = ServiceLocator.Instance.AppWorkflowManager.GetState();
                
        if (applicationState is SignatureFitState)
        {
            if (isFlightViewOn)
            {
                EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.FlightViewString);//Side table and Top
                var flightConfig = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.FlightConfig) as Zenlanix.Saving.FlightConfigDataModel;
                // Saves SideAndTop as the flight layout, whereas OnChangeViewPFE saves Side.
                flightConfig.GetFlightConfig().type = Zenlanix.Components.FlightView.FlightViewType.SideAndTop;
            }
            else
            {
                EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.TableViewGuid); // Table view 
            }
            // Sent after the view is selected, so the chosen view is parented into the open page.
            SetParentObject();
        }
        
        StartCoroutine(UpdateAverageShotOnBottomTiles(Delay));
    }

    private IEnumerator UpdateAverageShotOnBottomTiles(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Uses the state cached in Awake, not the one read when the view changed.
        _dataSystemFacade.SetActiveShot(_applicationState.GetAverageShot());
    }

    private void SetParentObject()
    {
        // Each page found sends its own parent event; if both are open, the summary page's
        // container is sent first and the recommendation page's container last.
        var performanceFittingSummaryPage = _uiManager.GetElement<PerformanceFittingSummaryPage>();
        
        if (performanceFittingSummaryPage != null){
            var contentContainer = performanceFittingSummaryPage.GetPageComponent<PerformanceFittingSummaryPageComponent>().GetContentContainer();
            EventManager.Instance.InvokeObject<SetCurrentViewParentEvent>(contentContainer);
        }
        
        var performanceFittingClubRecommendationPage = _uiManager.GetElement<PerformanceFittingClubRecommendationPage>();
        if (performanceFittingClubRecommendationPage != null){
            var contentContainer = performanceFittingClubRecommendationPage.GetPageComponent<Zenlanix.UiManagment.PageComponents.PerformanceFittingClubRecommendationPageComponent>().GetContentContainer();
            EventManager.Instance.InvokeObject<SetCurrentViewParentEvent>(contentContainer);
        }
    }

    private void SetRecommendationView(bool isFlight)
    {
        EventManager.Instance.InvokeBool<AllowViewSwappingEvent>(true);
        var applicationState = ServiceLocator.Instance.AppWorkflowManager.GetState();
        
        if (applicationState is SignatureFitState)
        {
            if (isFlight)
            {
                // The event flag is the inverse of isFlight: flight sends false and table sends
                // true.
                EventManager.Instance.InvokeBool<OnSelectViewEvent>(false);
            }
            else
            {
                EventManager.Instance.InvokeBool<OnSelectViewEvent>(true);
            }
        }
        
        StartCoroutine(UpdateAverageShotOnBottomTiles(Delay));
    }

    private IEnumerator UpdateTableViewData()
    {
        yield return new WaitForSeconds(Show);
        // Runs after a one-second wait and selects the flight view for club testing results.
        OnChangeViewPFE(true);
    }

    private void OnChangeViewPFE(bool isFlightViewOn)
    {
        EventManager.Instance.InvokeBool<AllowViewSwappingEvent>(true);
        var applicationState = ServiceLocator.Instance.AppWorkflowManager.GetState();
                
        if (applicationState is SignatureFitState)
        {
            if (isFlightViewOn)
            {
                EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.FlightViewString);
                var flightConfig = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.FlightConfig) as Zenlanix.Saving.FlightConfigDataModel;
                flightConfig.GetFlightConfig().type = Zenlanix.Components.FlightView.FlightViewType.Side;
                // Clears the active shot after Delay, in addition to the average-shot update
                // started below.
                StartCoroutine(UnselectTracers());
            }
            else
            {
                EventManager.Instance.InvokeString<OnSelectViewEvent>(SystemGuids.TableViewGuid); // Table view 
            }
            SetParentObject();
        }
        
        StartCoroutine(UpdateAverageShotOnBottomTiles(Delay));
    }

    private IEnumerator UnselectTracers()
    {
        yield return new WaitForSeconds(Delay);
        _dataSystemFacade.SetActiveShot(null);
    }

    public void SetButtonsForClubRecommendation()
    {
        // Runs the default view change with flight on before the listener is replaced.
        OnChangeView(true);
        
        _changeViewToggle.onValueChanged.RemoveAllListeners();
        _tableTileLabel.text = TileViewName;
        _changeViewToggle.onValueChanged.AddListener(SetRecommendationView);
        // Assigning isOn notifies listeners only when the value changes, so
        // SetRecommendationView(false) runs only if the toggle was on.
        _changeViewToggle.isOn = false;
        _animationComponent.SetPositionWithoutAnimation(false);
    }

    public void SetButtonsForClubTestingResults()
    {
        _changeViewToggle.onValueChanged.RemoveAllListeners();
        _changeViewToggle.onValueChanged.AddListener(OnChangeViewPFE);
        // Sets the toggle without calling the new listener; the coroutine below applies the flight
        // view after one second instead.
        _changeViewToggle.SetIsOnWithoutNotify(true);
        _animationComponent.SetPositionWithoutAnimation(true);
        StartCoroutine(UpdateTableViewData());
    }

    /// <summary>
    /// Shows or hides the top buttons
    /// </summary>
    /// <param name="isShow"> true to show, false to hide </param>
    public void ShowHideTopButtons(bool isShow)
    {
        _canvasGroup.interactable = isShow;
        // Hidden buttons also stop taking input.
        _canvasGroup.alpha = isShow ? Show : Hide;
    }

    public GameObject GetPage()
    {
        return gameObject;
    }
}
