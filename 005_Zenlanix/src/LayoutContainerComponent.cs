/*
 * Hosts the active layout view under a container and swaps it on view-selection events, with a
 * second container used for split-screen pairs. Zenject injects the UI manager, view library,
 * environment controller and a factory that instantiates prefabs through the DI container. Awake
 * subscribes to the view-selection and reparenting events, and OnEnable resets to the isometric
 * view. SwapView destroys the old view, builds the new one and initializes the matching config
 * component. Split-screen hides the single-view children and spawns the current and additional
 * views into the multiple-view container.
 */
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving.Components;
using Zenlanix.UiManagment;
using Zenlanix.Workflows;
using UnityEngine;
using Zenject;

public class LayoutContainerComponent : MonoBehaviour
{
    [SerializeField] private Transform _viewContainer;

    [SerializeField] private Transform _viewContainerMultiple;
    public bool isSwappingView { get; set; }
    public ConfiguredView currentView { get; set; }
    private GameObject currentViewObject;
    public GameObject CurrentViewObject => currentViewObject;
    private ViewFactory _viewFactory;
    private IUiManager _uiManager;
    private ViewLibrary _viewLibrary;
    private EnvironmentController _environmentController;
	private const float PanelOffset = 30;
	private ConfiguredView _previousView;

	/// <summary>
	/// Creating through the DiContainer lets the injected members on the prefab's components be
	/// filled on instantiation.
	/// </summary>
	public class ViewFactory : PlaceholderFactory<GameObject, Transform, GameObject>
    {
        private DiContainer _container;
        public ViewFactory(DiContainer container)
        {
            _container = container;
        }

        public override GameObject Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent);
        }
    }

    [Inject]
    void Constructor(IUiManager uiManager, ViewFactory viewFactory, ViewLibrary viewLibrary, EnvironmentController environmentController)
    {
        _uiManager = uiManager;
        _viewFactory = viewFactory;
        _viewLibrary = viewLibrary;
        _environmentController = environmentController;
    }

    void Awake()
    {
        ExtensionMethods.HandleNullChecks(_viewContainer);
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += UpdateView;
        EventManager.Instance.GetEvent<SetCurrentViewParentEvent>().objectEvent += SetParentForTheCurrentView;
        EventManager.Instance.GetEvent<OnSelectViewEvent>().boolStringEvent += UpdateAdditionalView;
    }

    void OnEnable()
    {
        ResetView();
    }
    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= UpdateView;
        EventManager.Instance.GetEvent<SetCurrentViewParentEvent>().objectEvent -= SetParentForTheCurrentView;
        EventManager.Instance.GetEvent<OnSelectViewEvent>().boolStringEvent -= UpdateAdditionalView;
    }

    /// <summary>
    /// View keys are ignored unless isSwappingView is set; ResetView sets it.
    /// </summary>
    private void UpdateView(string key)
    {
        if (isSwappingView)
        {
            var view = _viewLibrary.GetView(key);
            SwapView(view);
        }
    }

    /// <summary>
    /// Any existing split pair is always removed first, so a false flag just returns to the single
    /// view.
    /// </summary>
    private void UpdateAdditionalView(bool enablingSplitScreen, string key)
    {
        ClearAdditionalViews();
        if (enablingSplitScreen)
        {
            SpawnViewsInDualContainer(key);
        }
    }

    private void SpawnViewsInDualContainer(string additionalView)
    {
        foreach (Transform container in _viewContainer)
        {
            container.gameObject.SetActive(false);
        }

        // Needs currentView to be set by an earlier SwapView; the current view is built again as a
        // new instance beside the additional one.
        var mainView = _viewLibrary.GetView(currentView.GetKey());
        var mainViewPrefab = mainView.GetViewPrefab;
        _viewFactory.Create(mainViewPrefab, _viewContainerMultiple).name = mainView.name;

        var newView = _viewLibrary.GetView(additionalView);
        var newViewPrefab = newView.GetViewPrefab;
        _viewFactory.Create(newViewPrefab, _viewContainerMultiple).name = newView.name;
    }

    private void ClearAdditionalViews()
    {
        foreach (Transform views in _viewContainerMultiple)
        {
            Destroy(views.gameObject);
        }

        foreach (Transform container in _viewContainer)
        {
            container.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selecting the view that is already shown keeps its object but still ends split-screen
    /// through ClearAdditionalViews.
    /// </summary>
    public void SwapView(ConfiguredView view)
    {
        if (currentView != view)
        {

            if (currentViewObject)
            {
                // DestroyImmediate removes the old view at once, so the GetComponentInChildren
                // calls below cannot find its config components, as they still could after a
                // deferred Destroy in this frame.
                DestroyImmediate(currentViewObject);
            }

            var viewPrefab = view.GetViewPrefab;
            var newView = _viewFactory.Create(viewPrefab, _viewContainer);
            newView.name = view.name;
            // Being the first sibling places it before the container's other children, which in a
            // UI hierarchy draws it beneath them.
            newView.transform.SetAsFirstSibling();

            currentView = view;
            currentViewObject = newView;

            // The lookups include inactive children. The club config is initialized on every swap,
            // and a second time when the new view is the club view.
            GetComponentInChildren<ClubConfigDataModelComponent>(true).Initialize();
            switch (view.GetGuidKey().ToString())
            {
                case SystemGuids.IsometricViewGuid:
                    GetComponentInChildren<IsoConfigDataModelComponent>(true).Initialize();
                    break;
                case SystemGuids.FlightViewString:
                    GetComponentInChildren<FlightConfigDataModelComponent>(true).Initialize();
                    break;
                case SystemGuids.TableViewGuid:
                    GetComponentInChildren<TableConfigDataModelComponent>(true).Initialize();
                    break;
                case SystemGuids.ClubViewGuid:
                    GetComponentInChildren<ClubConfigDataModelComponent>(true).Initialize();
                    break;
                default:
                    GetComponentInChildren<IsoConfigDataModelComponent>(true).Initialize();
                    break;
            }
        }

        ClearAdditionalViews();
    }

    public void OnOpenViewOptionsButtonHandler()
    {
        EventManager.Instance.Invoke<OnOpenViewOptionsEvent>();
    }

    public void ShowHideSecondDisplayDrivingRange(bool show)
    {
        _environmentController.ShowHideForSecondDisplayDrivingRange(show);
    }

    public void ResetView()
    {
        isSwappingView = true;

        UpdateView(SystemGuids.IsometricViewGuid);
    }

    private void SetParentForTheCurrentView(object parent)
    {
        if (CurrentViewObject != null)
        {
            CurrentViewObject.transform.SetParent((Transform)parent);
            var rect = CurrentViewObject.GetComponent<RectTransform>();


			// Example with PanelOffset 30: the flight view is inset 30 from the bottom, right and
			// top edges, and it raises the tracer event whose bool handler sets
			// HeatmapController's compare mode. Other views get offsetMax (30, 60), which reaches
			// 30 past the right edge and 60 past the top.
			if (currentView.GetKey() == SystemGuids.FlightViewString)
			{
				rect.offsetMin = new Vector2(0, PanelOffset);
				rect.offsetMax = new Vector2(-PanelOffset, -PanelOffset);
				EventManager.Instance.InvokeBool<OnToggleTracersEvent>(true);
			}
			else
			{
				rect.offsetMin = new Vector2(0, PanelOffset);
				rect.offsetMax = new Vector2(PanelOffset, 60);
			}
		}
    }


}
