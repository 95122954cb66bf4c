/*
 * Runs the main driving-range layout page. It turns header and menu buttons into EventManager
 * broadcasts and PagesController page opens, reacts to view-selection and workflow events, and
 * animates side panels open and closed. Awake needs the injected camera controller to choose a
 * canvas camera. Start then subscribes to events, stretches the main panel to the camera aspect
 * and records the full sizes of the view option and view switch panels. Each show or hide starts a
 * named coroutine that lerps a panel's sizeDelta width between zero and its full size. An entry
 * per name in _swapperAnimationInfos stops the same animation from running twice at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Reports.Components;
using Zenlanix.Saving.Components;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.Service;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
	public class DefaultLayoutPageComponent :
		HeaderDisplayerComponent,
		IPageComponent
	{
		[UnityEngine.SerializeField] private List<UnityEngine.CanvasGroup> _panelsToHide;
		[UnityEngine.SerializeField] private UnityEngine.Transform _headerButtonsParent;
		[UnityEngine.SerializeField] private UnityEngine.RectTransform _splitter;
		[UnityEngine.SerializeField] private UnityEngine.RectTransform _rightContainer;

		/// <summary>
		/// Public for assignment from outside; this class never reads it.
		/// </summary>
		public ActiveSessionPathTreeController activeSessionPathTreeController;

		public ClubConfigDataModelComponent clubConfigDataModelComponent;

		public ClubAllConfigDataModelComponent clubAllDataModelComponent;

		[UnityEngine.SerializeField] private DropDownPanelComponent dropdownComponent;

		[UnityEngine.SerializeField] private ViewsOptionPageComponent viewsOptionPageComponent;

		[UnityEngine.SerializeField] private ViewsSwitchPageComponent viewsSwitchPageComponent;

		[UnityEngine.SerializeField] private SplitScreenOptionsController _splitScreenOptionsController;

		[UnityEngine.SerializeField] private LayoutContainerComponent layoutContainerComponent;

		private LayoutDataModelComponent _layoutDataModelComponent;

		private Canvas _canvas;
		private CamerasController _camerasController;
		private EnvironmentController _environmentController;
		private UnityEngine.Vector2 _avgParameterSize;
		private UnityEngine.Vector2 _viewOptionsSize;
		private UnityEngine.Vector2 _viewSwitchSize;

		/// <summary>
		/// Keyed by the animation name constants below. A key exists only while that animation's
		/// coroutine runs, because Stop removes it at the end.
		/// </summary>
		private Dictionary<string, AnimationInfo> _swapperAnimationInfos = new Dictionary<string, AnimationInfo>();

		private class AnimationInfo
		{
			/// <summary>
			/// Progress in seconds of the current run, written once per tick.
			/// </summary>
			public float curTime;
			/// <summary>
			/// True while the named coroutine loops. StartAnimation refuses to start that name
			/// again until it goes false.
			/// </summary>
			public bool inProgress;
		}

		//Show/Hide view switch
		private const string ShowViewSwitchAnimationName = "ShowViewSwitch";

		private const string HideViewSwitchAnimationName = "HideViewSwitch";

		//Show/Hide data tiles config
		private const string ShowDataTileConfigAnimationName = "ShowDataTileConfig";
		private const string HideDataTileConfigAnimationName = "HideDataTileConfig";

		//Show/Hide view option
		private const string ShowViewOptionsAnimationName = "ShowViewOptions";

		private const string HideViewOptionsAnimationName = "HideViewOptions";

		//Show/Hide avg panel
		private const string ShowAvgParameterAnimationName = "ShowAvgParameter";

		private const string HideAvgParameterAnimationName = "HideAvgParameter";

		private const float TileBarOffset = 90;
		private const float TileBarBottomOffset = 60;
		private const float LowerPanelTopPosition = -850f;
		private const float LowerPanelDefaultPosition = -850f;
		private const float SplitterDefaultPosition = -270f;
		private const float DoTweenSlideDuration = 0.25f;
		private const float OptionsPanelEndPos = 400f;
		private const int LogoIndex = 5;

		private enum LoopAnimationType { None, Loop, LoopInOut };

		private float _cachedTilePosition;

		private float _cachedTileBottomPosition;


		/// <summary>
		/// Zenject calls this to supply the controllers. Awake and the view buttons use
		/// _camerasController and _environmentController, so injection must happen before them.
		/// </summary>
		[Inject]
		private void Constructor(CamerasController camerasController, EnvironmentController environmentController)
		{
			_camerasController = camerasController;
			_environmentController = environmentController;
		}

		private void Awake()
		{
			// The canvas is expected on this same GameObject; later lines use _canvas without a
			// null check.
			TryGetComponent(out _canvas);
			this.CheckForSerializeFieldNulls();
			// Only a canvas with no camera set in the Inspector gets the default view camera, so a
			// camera assigned in the scene is kept.
			if (_canvas.worldCamera == null)
			{
				_canvas.worldCamera = _camerasController.GetCamerasByType<DefaultViewCameraItem>().GetCamera();
			}

			_layoutDataModelComponent = GetComponent<LayoutDataModelComponent>();
			// Sets the inherited header and dropdown types before the base component uses them.
			SetupHeaderForPage();
		}

		private void Start()
		{
			// OnSelectViewEvent gets two handlers: SetView forwards the view to the options panel,
			// and OnSetIsometricView redraws the page only for the isometric view.
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += SetView;
			EventManager.Instance.GetEvent<AllowViewSwappingEvent>().boolEvent += AllowViewChange;
			EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += EndPerformanceSession;
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += OnSetIsometricView;
			// This must run after Awake has made sure the canvas has a camera, because the aspect
			// comes from that camera.
			SetCanvasResolution(_canvas.worldCamera);
			// These sizes are the targets the show animations grow to. The hide animations shrink
			// panels to width zero, so the sizes must be read here while the panels are still at
			// full size.
			_viewOptionsSize =
				viewsOptionPageComponent.
				GetComponent<RectTransformParamsSetter>().
				GetSizeDeltaAndSetParams;
			_viewSwitchSize =
				viewsSwitchPageComponent.
				GetComponent<RectTransformParamsSetter>().
				GetSizeDeltaAndSetParams;
			EventManager.Instance.GetEvent<OnSetWorkflowOfHistoryState>().boolEvent += SetWorkflowOfHistoryState;
		}

		/// <summary>
		/// Keeps the main panel's height and sets its width to height times the camera aspect. For
		/// example, a height of 1080 with a 16:9 camera gives a width of 1920.
		/// </summary>
		private void SetCanvasResolution(Camera camera)
		{
			var mainPanel = PagesController.Instance
				.GetElement<DefaultLayoutPage>()
				.page
				.GetComponent<RectTransform>();
			var newWidth = mainPanel.rect.height * camera.aspect;
			mainPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
		}

		/// <summary>
		/// Removes each handler added in Start, so the event manager holds no handlers of a
		/// destroyed page.
		/// </summary>
		private void OnDestroy()
		{
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= SetView;
			EventManager.Instance.GetEvent<AllowViewSwappingEvent>().boolEvent -= AllowViewChange;
			EventManager.Instance.GetEvent<OnSetWorkflowOfHistoryState>().boolEvent -= SetWorkflowOfHistoryState;
			EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= EndPerformanceSession;
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= OnSetIsometricView;
		}

		private void OnEnable()
		{
			HandlePageDisplay();
		}

		/// <summary>
		/// A coroutine stopped before it reaches Stop would leave its entry marked in progress, and
		/// StartAnimation would then refuse that name for good. Clearing the flags lets the panels
		/// animate again after the page is re-enabled.
		/// </summary>
		private void OnDisable()
		{
			foreach (var animationInfo in _swapperAnimationInfos.Values)
			{
				animationInfo.inProgress = false;
			}
		}

		private void OnSetIsometricView(string guid)
		{
			// Other view identifiers from the same event are ignored here.
			if (SystemGuids.IsometricViewGuid != guid) return;
			HandlePageDisplay();
		}

		///-- Bottom panel buttons --///
		public void OnEditClubHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.
				Invoke<OnEditClubEvent>();
			EventManager.Instance.
				InvokeInt<OnEditClubEvent>((int)EditTypeEnum.Club);
		}

		public void OnEditTagsHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.
				Invoke<OnEditTagsEvent>();
			EventManager.Instance.
				InvokeInt<OnEditClubEvent>((int)EditTypeEnum.Tag);
		}

		public void OnEditBallHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.
				Invoke<OnEditBallEvent>();
			EventManager.Instance.
				InvokeInt<OnEditClubEvent>((int)EditTypeEnum.Ball);
		}

		public void OnOpenAvgParameterHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			var avgParameterSelectionPage = PagesController.Instance.CreatePage<AvgParameterSelectionPage>();
			avgParameterSelectionPage.SetActive(true);
		}

		public void OnOpenAvgParameterToggleHandler()
		{
			// Toggles on whether the page is active: it opens the panel and closes the dropdown
			// when inactive, and otherwise shrinks and destroys the panel.
			if (!PagesController.Instance.CheckActive<AvgParameterSelectionPage>())
			{
				ShowAvgParameter();
				EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
				return;
			}

			HideAvgParameter();
		}

		public void OnOpenQuitGameHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			// Reuses an exit popup that already exists and creates one only if none is found.
			var exitPopup = PagesController.Instance.GetElement<ExitApplicationPage>();
			if (exitPopup == null)
			{
				exitPopup = PagesController.Instance.CreatePage<ExitApplicationPage>();
			}

			// Set on every open, so a reused popup also knows it was opened from the game.
			exitPopup.IsClosedFromGame = true;
			exitPopup.SetActive(true);
		}

		public void BackToMainMenuHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			var endSessionPopup = PagesController.Instance.CreatePage<EndSessionDialog>();
			endSessionPopup.SetActive(true);
		}

		///-- Options panel buttons--///
		public void OpenSettingsHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.
				Invoke<OnSettingsOpenEvent>();
		}

		public void OpenDeviceSettingsHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.
				Invoke<OnDeviceSettingsOpenEvent>();
		}

		public void OpenReportsHandler()
		{
			// Reuses or creates the warning popup, then leaves it to CheckStatus to decide what to
			// show; the dropdown is not closed here.
			var reportWarningPopup = PagesController.Instance.GetElement<ReportsWarningPopup>();

			if (reportWarningPopup == null)
			{
				reportWarningPopup = PagesController.Instance.CreatePage<ReportsWarningPopup>();
			}

			reportWarningPopup.GetPageComponent<ReportWarningPopupComponent>().CheckStatus();
		}

		public void OpenViewOptionsHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			// The second-display driving range is hidden while view options are open and shown
			// again in CloseViewOptionsHandler.
			_environmentController.ShowHideForSecondDisplayDrivingRange(false);
			EventManager.Instance.
				Invoke<OnOpenViewOptionsEvent>();
		}

		public void CloseViewOptionsHandler()
		{
			_environmentController.ShowHideForSecondDisplayDrivingRange(true);
			EventManager.Instance.
				Invoke<OnCloseViewOptionsEvent>();
			// OnClubViewResized is sent after closing, so listeners can re-layout once the options
			// panel is gone.
			EventManager.Instance.
				Invoke<OnClubViewResized>();
		}

		/// Views ///
		public void IsometricViewButtonHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			// The environment is switched on and cameras rendered before the broadcast, so
			// isometric-view listeners, including OnSetIsometricView here, see a drawn scene.
			_environmentController.ShowHideEnvironment(true);
			_camerasController.RenderCameras();
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent.Invoke(SystemGuids.IsometricViewGuid);
		}

		public void FlightViewButtonHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent.Invoke(SystemGuids.FlightViewString);
		}

		public void ClubViewButtonHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent.Invoke(SystemGuids.ClubViewGuid);
		}

		public void TableViewButtonHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
			EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent.Invoke(SystemGuids.TableViewGuid);
		}

		public void OpenPlayerPanelHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
		}

		public void OpenLangSettingsHandler()
		{
			EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
		}

		public void HideEnvironment()
		{
			_environmentController.ShowHideForSecondDisplayDrivingRange(false);
		}

		public void OpenDropDownMenu()
		{
			EventManager.Instance.GetEvent<OnOpenDropDownMenu>().Invoke();
		}

		public void UpdateActiveSessionObjects()
		{
			bool isActiveSessionFtp =
				ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType();
			dropdownComponent.SetActiveSessionDropdown(isActiveSessionFtp);
		}

		public void SetWorkflowOfHistoryState(bool setHistory)
		{
			// The setHistory value is not read: the dropdown type always returns to Analysis and
			// the session dropdown is refreshed from the current loading type.
			_dropdownType = DropDownPanel.DropdownType.Analysis;
			bool isActiveSessionFtp =
				ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType();
			dropdownComponent.SetActiveSessionDropdown(isActiveSessionFtp);
		}

		//for SetView event
		public void SetView(string viewName)
		{
			viewsOptionPageComponent?.SetView(viewName);
		}

		public void ShowViewSwitch()
		{
			var rectTransform = viewsSwitchPageComponent.GetComponent<RectTransform>();
			// The panel starts at width zero with its full height, so the animation only widens
			// it.
			rectTransform.sizeDelta = new Vector2(0, _viewSwitchSize.y);
			viewsSwitchPageComponent?.Show();
			// The view switch widens over 0.4 s with an overshoot from EaseOutBack. A second call
			// while it runs is ignored.
			StartAnimation(
				ShowViewSwitchAnimationName,
				0.4f,
				delegate(float a)
				{
					rectTransform.sizeDelta =
						Vector2.Lerp(
							new Vector2(0, _viewSwitchSize.y),
							_viewSwitchSize, EaseOutBack(a));
				},
				delegate { },
				delegate { },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

		public void HideViewSwitch()
		{
			var rectTransform = viewsSwitchPageComponent.GetComponent<RectTransform>();
			// Target is width zero at the current height.
			var endSizeDelta = new Vector2(0, rectTransform.sizeDelta.y);
			StartAnimation(
				HideViewSwitchAnimationName,
				0.4f,
				delegate(float a)
				{
					// The start value is the current sizeDelta read again each tick, so each step
					// covers part of the distance that remains. The final call with a=1 lands
					// exactly on endSizeDelta before Hide runs.
					rectTransform.sizeDelta =
						Vector2.Lerp(
							rectTransform.sizeDelta,
							endSizeDelta,
							EaseOutBack(a));
				},
				delegate { },
				delegate { viewsSwitchPageComponent?.Hide(); },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

		public void ShowDataTileConfig()
		{
			var dataTileOptionsPage = PagesController.Instance.CreatePage<DataTileOptionsPage>();
			dataTileOptionsPage.SetActive(true);
			// The page is also announced to PagesController by its full type name, and
			// HideDataTileConfig uses the same string.
			PagesController.Instance.OnShowComponentView("Zenlanix.UiManagment.Pages.DataTileOptionsPage");
		}

		public void HideDataTileConfig()
		{
			// This expects the page to exist already; ToggleDataTileConfig calls it only when the
			// page is active.
			var dataTileOptionsPage = PagesController.Instance.GetElement<DataTileOptionsPage>();
			dataTileOptionsPage.SetActive(false);
			PagesController.Instance.OnHideComponentView("Zenlanix.UiManagment.Pages.DataTileOptionsPage");
		}

		public void ToggleDataTileConfig()
		{
			if (!PagesController.Instance.CheckActive<DataTileOptionsPage>())
			{
				ShowDataTileConfig();
				return;
			}

			HideDataTileConfig();
		}

		public void ShowViewOptions()
		{
			var rectTransform = viewsOptionPageComponent.GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(0, _viewOptionsSize.y);

			// When GetView returns 2, the panel opens 150 units wider. For example, a recorded
			// size of (300, 80) becomes (450, 80).
			var viewOptionsTargetSize = viewsOptionPageComponent.GetView() == 2 ?
				_viewOptionsSize + new Vector2(150, 0) :
				_viewOptionsSize;
			viewsOptionPageComponent?.Show();
			StartAnimation(
				ShowViewOptionsAnimationName,
				0.4f,
				delegate(float a)
				{
					rectTransform.sizeDelta =
						Vector2.Lerp(
							new Vector2(0, _viewOptionsSize.y),
							viewOptionsTargetSize, EaseOutBack(a));
				},
				delegate { },
				delegate { },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

				public void HideViewOptions()
		{
			var rectTransform = viewsOptionPageComponent.GetComponent<RectTransform>();
			var endSizeDelta = new Vector2(0, rectTransform.sizeDelta.y);
			StartAnimation(
				HideViewOptionsAnimationName,
				0.4f,
				delegate(float a)
				{
					rectTransform.sizeDelta =
						Vector2.Lerp(rectTransform.sizeDelta, endSizeDelta,
							EaseOutBack(a));
				},
				delegate { },
				delegate { viewsOptionPageComponent?.Hide(); },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

		public void ShowAvgParameter()
		{
			var avgParameterSelectionPage =
				PagesController.Instance.CreatePage<AvgParameterSelectionPage>(
					this.layoutContainerComponent.transform);
			// Moving it to the last sibling makes it draw above the other panels in the container.
			avgParameterSelectionPage.GetPageObject().transform.SetAsLastSibling();
			_avgParameterSize =
				avgParameterSelectionPage.GetPageComponent<AvgParameterSelectionPageComponent>().
					GetComponent<RectTransformParamsSetter>().GetSizeDeltaAndSetParams;
			var rectTransform = avgParameterSelectionPage.GetPageComponent<AvgParameterSelectionPageComponent>().
				GetComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(0, _avgParameterSize.y);
			avgParameterSelectionPage.SetActive(true);
			StartAnimation(
				ShowAvgParameterAnimationName,
				0.4f,
				delegate(float a)
				{
					rectTransform.sizeDelta =
						Vector2.Lerp(
							new Vector2(0, _avgParameterSize.y),
							_avgParameterSize, EaseOutBack(a));
				},
				delegate { },
				delegate { },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

		public void HideAvgParameter()
		{
			// This expects an existing page; GetElement's result is used without a null check.
			var rectTransform =
				PagesController.Instance.GetElement<AvgParameterSelectionPage>()
					.GetPageComponent<AvgParameterSelectionPageComponent>().
					GetComponent<RectTransform>();
			var endSizeDelta = new Vector2(0, rectTransform.sizeDelta.y);
			StartAnimation(
				HideAvgParameterAnimationName,
				0.4f,
				delegate(float a)
				{
					// The page can be destroyed while the tween runs, and a destroyed
					// RectTransform compares equal to null in Unity, so the size update is skipped
					// then.
					if (rectTransform != null)
					{
						rectTransform.sizeDelta =
							Vector2.Lerp(rectTransform.sizeDelta,
								endSizeDelta,
								EaseOutBack(a));
					}
				},
				delegate { },
				delegate { PagesController.Instance.DestroyPage<AvgParameterSelectionPage>(); },
				0,
				false,
				LoopAnimationType.None,
				10);
		}

		public GameObject GetSplitter()
		{
			return _splitter.gameObject;
		}

		public ViewsOptionPageComponent GetViewsOptionPageComponent()
		{
			return viewsOptionPageComponent;
		}

		public GameObject GetPage()
		{
			return gameObject;
		}

		public LayoutDataModelComponent GetLayoutDataModelComponent()
		{
			return _layoutDataModelComponent;
		}

		protected override void SetupHeaderForPage()
		{
			_dropdownType = DropDownPanel.DropdownType.Analysis;
			_headerType = UniversalHeaderComponent.HeaderLayoutType.DrivingRange;
		}

		/// <summary>
		/// A name that is already running is ignored, not restarted. The coroutine is always
		/// started with 60 frames per second, so each tick waits about 1/60 s whatever fps is
		/// given. A null EndAnimation is wrapped, so the coroutine can call it without a null
		/// check.
		/// </summary>
		private void StartAnimation(
			string name,
			float duration,
			Action<float> action,
			Action StartAnimation = null, Action EndAnimation = null,
			float startTime = 0f, bool reverse = false,
			LoopAnimationType loopAnimationType = LoopAnimationType.None,
			int fps = 60)
		{
			if (!InProgress(name))
			{
				StartCoroutine(StartAnimationCoroutine(name,
					duration, action,
					StartAnimation, () => EndAnimation?.Invoke(),
					startTime, reverse,
					loopAnimationType, 60));
			}
		}

		private bool InProgress(string name)
		{
			return _swapperAnimationInfos.ContainsKey(name) &&
			       _swapperAnimationInfos[name].inProgress;
		}

		private float CurrentTime(string name)
		{
			if (_swapperAnimationInfos.ContainsKey(name))
			{
				return _swapperAnimationInfos[name].curTime;
			}

			return 0f;
		}

		/// <summary>
		/// Clears the flag and drops the entry, so the next run of this name starts with a new
		/// AnimationInfo.
		/// </summary>
		private void Stop(string name)
		{
			if (_swapperAnimationInfos.ContainsKey(name))
			{
				_swapperAnimationInfos[name].inProgress = false;
				_swapperAnimationInfos.Remove(name);
			}
		}

		/// <summary>
		/// Starts at 0, overshoots, then settles at 1. At x=0: 1 − 2.70158 + 1.70158 = 0. At x=0.5:
		/// 1 − 0.3377 + 0.4254 ≈ 1.088, about 9% past the target. At x=1 the result is 1.
		/// </summary>
		private float EaseOutBack(float x)
		{
			const float c1 = 1.70158f;
			const float c3 = c1 + 1;

			return 1 + c3 * Mathf.Pow(x - 1, 3f) + c1 * Mathf.Pow(x - 1, 2f);
		}

		private float EaseInOutBack(float x)
		{
			const float c1 = 1.70158f;
			var c2 = c1 * 1.525f;

			return x < 0.5 ? Mathf.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2 :
				(Mathf.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2;
		}

		private IEnumerator StartAnimationCoroutine(string name,
			float duration,
			Action<float> action,
			Action StartAnimation = null, Action EndAnimation = null,
			float startTime = 0f, bool reverse = false,
			LoopAnimationType loopAnimationType = LoopAnimationType.None,
			int fps = 60)
		{
			// The entry is created on the first run and marked in progress before the first yield,
			// so StartAnimation calls made in between see it as running.
			if (!_swapperAnimationInfos.ContainsKey(name))
			{
				_swapperAnimationInfos.Add(name, new AnimationInfo());
			}

			_swapperAnimationInfos[name].inProgress = true;
			var time = startTime;
			var tick = 1f / fps;
			StartAnimation?.Invoke();
			while (time < duration && _swapperAnimationInfos[name].inProgress)
			{
				if (!_swapperAnimationInfos.ContainsKey(name))
				{
					yield break;
				}

				_swapperAnimationInfos[name].curTime = time;
				// Progress a is time/duration, from 0 toward 1, or 1 − time/duration when
				// reversed. With 0.4 s and 1/60 s ticks that is about 24 steps.
				action?.Invoke(reverse ? 1f - time / duration : time / duration);
				yield return new WaitForSeconds(tick);
				time += tick;
				if (loopAnimationType == LoopAnimationType.Loop ||
				    loopAnimationType == LoopAnimationType.LoopInOut)
				{
					// Looping animations jump back to 0 two ticks before the end, so the loop
					// never reaches the final value; LoopInOut also swaps direction each time.
					if (time >= duration - tick - tick)
					{
						time = 0;
						if (loopAnimationType == LoopAnimationType.LoopInOut)
						{
							reverse = !reverse;
						}
					}
				}
			}

			// The action is called one more time at the exact end value, because the loop stops
			// before time reaches duration. The entry is then removed before EndAnimation, so
			// EndAnimation can start a new run with the same name.
			action?.Invoke(reverse ? 0 : 1);
			Stop(name);

			EndAnimation?.Invoke();
		}

		public void ShowHideUI(bool isEnable)
		{
			// Null list entries are skipped. Alpha 0 together with no raycasts and no interaction
			// hides panels and makes them unclickable while leaving them active.
			for (var i = 0; i < _panelsToHide.Count; i++)
			{
				if (_panelsToHide[i] != null)
				{
					_panelsToHide[i].interactable = isEnable;
					_panelsToHide[i].alpha = isEnable ? 1 : 0;
					_panelsToHide[i].blocksRaycasts = isEnable;
				}
			}
		}

		public void AllowViewChange(bool isAllow)
		{
			viewsSwitchPageComponent.AllowViewSwap(isAllow);
		}

		public Transform GetHeaderPanel()
		{
			return _headerButtonsParent;
		}

		public LayoutContainerComponent GetViewsLayoutContainer()
		{
			return layoutContainerComponent;
		}

		public Transform GetMainPanel()
		{
			// Assumes the page's main panel is its first child; with no children this throws.
			return transform.GetChild(0);
		}

		public RectTransform GetRightContainer()
		{
			return _rightContainer;
		}

		/// <summary>
		/// Returning to the main menu restores any panels hidden through ShowHideUI.
		/// </summary>
		private void EndPerformanceSession()
		{
			ShowHideUI(true);
		}
	}
}
