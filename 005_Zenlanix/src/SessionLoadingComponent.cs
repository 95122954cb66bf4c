/*
 * Runs the session-history screen's load action and keeps its continue button in step with the
 * shared loading controller. Clicking load checks for locked target practice, sets the workflow
 * state and awaits the controller's GenerateSessionData. It then hides the browser popups, raises
 * the close and open events and records a load analytics event. The continue button is refreshed
 * on Start, on enable, and whenever the controller raises its loaded or unloaded callbacks.
 * Selections are reset when the main menu is shown, and the subscriptions made in Awake are
 * removed in OnDestroy.
 */
using System.Linq;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using SelmeDex;
using Zenlanix.PLM;
using Zenlanix.PLM.Features;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.Workflow;
using UnityEngine;
using UnityEngine.UI;
using SegmentAnalytics;
using Zenject;
using ActiveSessionState = Assets.Scripts.Zenlanix.Workflow.WorkflowStates.ActiveSessionState;
using HistorySessionState = Assets.Scripts.Zenlanix.Workflow.WorkflowStates.HistorySessionState;
using DataSystem;

public class SessionLoadingComponent : MonoBehaviour
{
    [SerializeField] private Button _loadButton;
    [SerializeField] private CanvasGroup _continueButtonCanvasGroup;

    private EnvironmentController _environmentController;
    private SessionCoordinatorLoadingController _sessionCoordinatorLoadingController;
    private IUiManager _uiManager;
    private DataSystemFacade _dataSystemFacade;
    private AnalyticsCoordinator _analyticsCoordinator;

    [Inject]
    private void Constructor(IUiManager uiManager, EnvironmentController environmentController, 
        DataSystemFacade dataSystemFacade, AnalyticsCoordinator analyticsCoordinator)
    {
        
        _uiManager = uiManager;
        _environmentController = environmentController;
        _dataSystemFacade = dataSystemFacade;
        _analyticsCoordinator = analyticsCoordinator;
    }

    private void Awake()
    {
        this.CheckForSerializeFieldNulls(true);

        // The injected _uiManager is used here, so injection has to complete before Awake runs.
        _uiManager.HidePopup<CoverScreenDisplay2Page>();

        _loadButton.onClick.AddListener(LoadSessionsAsync);

        // This is taken from the ServiceLocator rather than injected, and the handlers below rely
        // on it being set here.
        _sessionCoordinatorLoadingController = ServiceLocator.Instance.SessionCoordinatorLoadingController;

        EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += ResetSelections;
        // SelectSessionForLoading raises OnSessionLoaded with null when an id is selected, so this
        // also refreshes the continue button when a session is selected.
        _sessionCoordinatorLoadingController.OnSessionLoaded += EnableContinueButton;
        _sessionCoordinatorLoadingController.OnSessionUnloaded += EnableContinueButton;
    }

    private void Start()
    {
        CheckForContinueButton();
    }

    private void OnEnable()
    {
        CheckForContinueButton();
        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, 
            "Session History - Pro", new AnalyticsScreenData());
    }

    private void OnDestroy()
    {
        _loadButton.onClick.RemoveAllListeners();
        EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= ResetSelections;
        _sessionCoordinatorLoadingController.OnSessionLoaded -= EnableContinueButton;
        _sessionCoordinatorLoadingController.OnSessionUnloaded -= EnableContinueButton;
    }

    public void LoadButtonActivity(bool activate)
    {
        _loadButton.gameObject.SetActive(activate);
    }

    /// <summary>
    /// Visibility follows the selected ids, not the loaded sessions. With none selected, the
    /// continue group becomes transparent and non-interactable while the load button is left as it
    /// is; with any selected, both are shown.
    /// </summary>
    private void CheckForContinueButton()
    {
        if (_sessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0)
        {
            _continueButtonCanvasGroup.interactable = true;
            _continueButtonCanvasGroup.alpha = 1f;
            _loadButton.gameObject.SetActive(true);
        }
        else
        {
            _continueButtonCanvasGroup.interactable = false;
            _continueButtonCanvasGroup.alpha = 0f;
        }
    }

    /// <summary>
    /// The optional argument lets this method match Action&lt;PerformanceSession&gt;; the session
    /// is ignored, including the null sent on selection.
    /// </summary>
    private void EnableContinueButton(PerformanceSession session = null)
    {
        CheckForContinueButton();
    }

    private void ResetSelections()
    {
        _sessionCoordinatorLoadingController.ResetSessionSelections();
    }

    /// <summary>
    /// Declared async void so it can serve as a button listener; the caller does not await it.
    /// </summary>
    private async void LoadSessionsAsync()
    {
        _environmentController.ShowHideForSecondDisplayDrivingRange(true);
        
        // Only sessions already in LoadedSessions at click time are checked. If one has any
        // target-practice shot while that feature is locked, the upgrade event is raised and the
        // method stops before any state change or loading.
        foreach (var session in _sessionCoordinatorLoadingController.LoadedSessions)
        {
            if (session.ShotGroups.Any(group => group.Shots.Any(shot => shot.UsesTargetPractice)) &&
                ServiceLocator.Instance.SubscriptionManager.FeatureLocked(FeatureType.TargetPractice))
            {
                EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().InvokeObject(FeatureType.TargetPractice);
                EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().Invoke();
                return;
            }
        }
        
        // Outside an active session, the app switches to the history state before loading;
        // GenerateSessionData then checks the state again itself.
        if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<ActiveSessionState>())
        {
            ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = false;    
            ServiceLocator.Instance.AppWorkflowManager.SetState<HistorySessionState>();
        }

        await _sessionCoordinatorLoadingController.GenerateSessionData();

        _uiManager.HidePopup<SessionBrowserPage>();
        _uiManager.HidePopup<MainMenuPage>();
        EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
        EventManager.Instance.Invoke<OnNewSessionCloseEvent>();

        // The analysis canvas is opened only when no active session exists.
        if (_dataSystemFacade.GetActiveSession() == null)
        {
            EventManager.Instance.Invoke<OnOpenAnalysisCanvasEvent>();
        }

        EventManager.Instance.Invoke<OnOpenSecondScreenAdditionalInformation>();
        _uiManager.HidePopup<NewShotGroupPage>();
        _uiManager.HidePopup<CoverScreenDisplay2Page>();

        CloseSessionBrowser();
        EventManager.Instance.InvokeBool<OnOpenSessionBrowserEvent>(false);
        _uiManager.OnHideComponentView(typeof(SessionBrowserPage).ToString());

        // The count is taken after GenerateSessionData, so it includes the sessions that were just
        // loaded.
        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, 
            "Session Loaded - Pro", new AnalyticsTrackSessionLoadedData()
            {
                sessions_loaded_count = _sessionCoordinatorLoadingController.LoadedSessions.Count
            });
    }

    private void CloseSessionBrowser()
    {
        _uiManager.HidePopup<CoverScreenDisplay2Page>();
    }
}
