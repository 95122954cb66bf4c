/*
 * Drives the session header of the shot tree panel. Awake records the starting layout values and
 * wires the club, tags and ball buttons to open the matching configurator by index 0, 1 and 2. It
 * also wires the logo button to the parent layout's drag toggle. While enabled, it listens for
 * shot tree resizes, theme changes and session load and unload, and re-applies button visibility
 * or the expanded or collapsed header. CheckSessionState, theme handling and expansion handling
 * all return early during SignatureFitState.
 */
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Players;
using Zenlanix.Tools;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ShotTreeSessionConfigurationComponent : MonoBehaviour
{
	[SerializeField] Vector2 leftAlign;

	[SerializeField] Image imageTreeBackground;

	[SerializeField] Image imageTreeBackground2;

	[SerializeField] Image imageNewGroupBackground;

	[SerializeField] Image imageHeaderBackground;

	[SerializeField] RectTransform panelShotTree;

	[SerializeField] Button logoButton;

	[SerializeField] RectTransform panelNewGroup;

	[SerializeField] RectTransform buttonClub;

	[SerializeField] RectTransform buttonTags;

	[SerializeField] RectTransform buttonBall;

	[SerializeField] RectTransform buttonsBackground;

	[SerializeField] PlayerNameTextComponent playerNameComponent;

	[SerializeField] Image imageSmallLine;

	[SerializeField] PathTreeStateController pathTreeStateController;

	[SerializeField] RectTransform shotPanel;

	[SerializeField] RectTransform avgPanel;

	[SerializeField] RectTransform headerShadow;

	[SerializeField] float shotPanelHistoricalPosition;

	[SerializeField] float avgHistoricalPosition;

	[SerializeField] float shadowHistoricalPosition;

	[SerializeField] float shotPanelActivePosition;

	[SerializeField] float avgActivePosition;

	[SerializeField] float shadowActivePosition;

	Vector2 offsetNewGroup;

	Vector3 localPositionClub;

	Vector3 localPositionTags;

	Vector3 localPositionBall;

	LayoutDragComponent dragComponent;

	DataSystemFacade _dataSystemFacade;

	/// <summary>
	/// Zenject calls this to supply the data facade, which is read when a configurator opens under
	/// the new club selection.
	/// </summary>
	[Inject]
	private void Constructor(DataSystemFacade dataSystemFacade)
	{
		_dataSystemFacade = dataSystemFacade;
	}

	private void Awake()
	{
		// Awake records the starting offset and button positions once, before anything resizes
		// them.
		offsetNewGroup = panelNewGroup.offsetMin;
		localPositionClub = buttonClub.localPosition;
		localPositionTags = buttonTags.localPosition;
		localPositionBall = buttonBall.localPosition;
		buttonClub.GetComponent<Button>().onClick.AddListener(delegate
		{
			HandleOpenSessionConfigurator(0);
		});
		buttonTags.GetComponent<Button>().onClick.AddListener(delegate
		{
			HandleOpenSessionConfigurator(1);
		});
		buttonBall.GetComponent<Button>().onClick.AddListener(delegate
		{
			HandleOpenSessionConfigurator(2);
		});
		// This is null when no LayoutSplitterReference parent exists, and the logo button then
		// gets no listener.
		dragComponent = GetComponentInParent<LayoutSplitterReference>()?.DragComponent;
		if (dragComponent != null)
		{
			logoButton?.onClick.AddListener(delegate
			{
				dragComponent.ToggleTween();
			});
		}
	}

	private void OnEnable()
	{
		EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += HandleExpansion;
		ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += HandleThemeChange;
		ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
		ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;
		// Sync at once, because a session may have loaded or unloaded while this was disabled and
		// those events went unheard.
		CheckSessionState();
	}

	private void OnDisable()
	{
		EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= HandleExpansion;
		ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= HandleThemeChange;
		ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
		ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;
	}

	private void HandleSessionLoaded(PerformanceSession session)
	{
		CheckSessionState();
	}

	private void HandleSessionUnloaded(PerformanceSession session)
	{
		CheckSessionState();
	}

	private void CheckSessionState()
	{
		if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
		{
			return;
		}
		// Buttons show only in the session-loading state. For example, with that state false and
		// two selected sessions, the buttons hide and the path tree receives (false, true).
		bool isInSessionLoadingState = ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType();
		bool hasSelectedSessions = ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0;
		pathTreeStateController.SetPathTreeState(isInSessionLoadingState, hasSelectedSessions);
		buttonClub.gameObject.SetActive(isInSessionLoadingState);
		buttonTags.gameObject.SetActive(isInSessionLoadingState);
		buttonBall.gameObject.SetActive(isInSessionLoadingState);
		buttonsBackground.gameObject.SetActive(isInSessionLoadingState);
		playerNameComponent.UpdateName();
	}

	/// <summary>
	/// Index 0 is club, 1 is tags and 2 is ball, per the button wiring in Awake. Any other index
	/// falls to the default club branch.
	/// </summary>
	private void HandleOpenSessionConfigurator(int index)
	{
		if (FeatureFlagController.UseNewClubSelection)
		{
			// Under the new flag this is fetched for every index, though only index 1 passes it
			// on.
			ShotGroup activeShotGroup = _dataSystemFacade.GetActiveShotGroup();
			switch (index)
			{
			default:
				EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().InvokeOpenClubAndTagMenu(0);
				break;
			case 1:
				// Tags open in edit mode on the active shot group.
				EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().InvokeOpenClubAndTagMenu(1, useEditMode: true, activeShotGroup);
				break;
			case 2:
				EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>().InvokeOpenClubAndTagMenu(2);
				break;
			}
		}
		else
		{
			switch (index)
			{
			default:
				EventManager.Instance.Invoke<OnEditClubEvent>();
				break;
			case 1:
				EventManager.Instance.Invoke<OnEditTagsEvent>();
				break;
			case 2:
				EventManager.Instance.Invoke<OnEditBallEvent>();
				break;
			}
			// The legacy path also raises the int form of OnEditClubEvent with the index. So index
			// 1 fires OnEditTagsEvent and then OnEditClubEvent carrying 1.
			EventManager.Instance.InvokeInt<OnEditClubEvent>(index);
		}
	}

	/// <summary>
	/// Reapplies the header layout after a theme change, using the player name's visibility to tell
	/// whether the header was expanded or collapsed.
	/// </summary>
	private void HandleThemeChange()
	{
		if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
		{
			return;
		}
		if (playerNameComponent.gameObject.activeInHierarchy)
		{
			SetExpanded();
		}
		else
		{
			SetCollapsed();
		}
	}

	private void HandleExpansion(bool expand, bool inMotion)
	{
		// Updates during the resize motion are ignored, and only the final state, with inMotion
		// false, switches the layout.
		if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>() && !inMotion)
		{
			if (expand)
			{
				SetExpanded();
			}
			else
			{
				SetCollapsed();
			}
		}
	}

	private void SetExpanded()
	{
		if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
		{
			playerNameComponent.gameObject.SetActive(value: true);
			imageSmallLine.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Unlike SetExpanded, this has no workflow check; both callers check SignatureFitState before
	/// calling it.
	/// </summary>
	private void SetCollapsed()
	{
		playerNameComponent.gameObject.SetActive(value: false);
		imageSmallLine.gameObject.SetActive(value: true);
	}
}
