/*
 * Drives a right-hand side menu that moves between three widths: hidden (width 0), a minimized
 * strip (_minimizedX) and expanded (_maximizedX). Clicking or hovering either open button expands
 * it. While it is expanded, a per-frame check collapses it once the pointer is outside every
 * active container, and a click on the background blocker collapses it too. The UiManager arrives
 * through an injection coordinator callback, and Setup must be called to wire the color and
 * view-type sources. While the workflow is in SignatureFitState, show requests are ignored and
 * hide requests push the menu fully off screen.
 */
using System;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DG.Tweening;
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu
{
    public class SessionRightMenuController : PrefabControllerBase
    {
        [SerializeField]
        private Button _backgroundBlocker;
        [SerializeField]
        private Button _openButton;
        [SerializeField]
        private Button _flightViewOpenButton;
        [SerializeField]
        private CanvasGroup _defaultContainer;
        [SerializeField]
        private CanvasGroup _flightViewContainer;
        [SerializeField]
        private CanvasGroup _splitViewContainer;
        [SerializeField]
        private CanvasGroup _openCanvasGroup;
        [SerializeField]
        private CanvasGroup _flightViewOpenCanvasGroup;
        [SerializeField]
        private CanvasGroup _backgroundBlockerCanvasGroup;
        [SerializeField]
        private RectTransform _buttonContainerTransform;
        [SerializeField]
        private Image _buttonContainerBackground;
        [SerializeField]
        private RectTransform _flightViewButtonContainerTransform;
        [SerializeField]
        private Image _flightViewButtonContainerBackground;
        /// <summary>
        /// Tween length in seconds for expanding and collapsing; hiding off screen uses it only
        /// when not instant.
        /// </summary>
        [SerializeField]
        private float _duration = 0.5f;
        /// <summary>
        /// sizeDelta.x widths for the expanded and minimized states; the off-screen state uses 0.
        /// </summary>
        [SerializeField]
        private float _maximizedX = 775f;
        [SerializeField]
        private float _minimizedX = 115f;
        /// <summary>
        /// Latest view guid from the view-type source. It stays null until the first emission and
        /// is read only by ShowMinimize.
        /// </summary>
        private string _currentView;

        /// <summary>
        /// Fired when the per-frame pointer check closes the menu; the other subject fires on every
        /// open request.
        /// </summary>
        private Subject<Unit> _onPointerOverSubject = new Subject<Unit>();
        private Subject<Unit> _onPointerEnterSubject = new Subject<Unit>();

        private RectTransform _rectTransform;
        private UIColorSettings _colorSettings;
        private ISessionRightMenuColorDataSource _colorDataSource;
        private ISessionRightMenuViewTypeDataSource _viewType;
        private UiManager _uiManager;
        private IDisposable _mouseCheckSubscription;
        /// <summary>
        /// Tween handle passed by ref to every size change, so all three transitions share one
        /// handle.
        /// </summary>
        private DG.Tweening.Tweener _velocity;

        public IObservable<Unit> OnBackgroundSelectedObservable => _backgroundBlocker.OnClickAsObservable();
        public IObservable<Unit> OnOpenSelectedObservable => _openButton.OnClickAsObservable();
        public IObservable<Unit> OnOpenMouseOverObservable => _openButton.OnMouseEnterAsObservable();
        public IObservable<Unit> OnPointerOverObservable => _onPointerOverSubject.AsObservable();
        public IObservable<Unit> OnPointerEnterObservable => _onPointerEnterSubject.AsObservable();

        [Inject]
        public void Inject(InjectionCoordinator injectionCoordinator)
        {
            // _uiManager stays null until the coordinator runs this callback, and Show, Hide and
            // ShowMinimize dereference it.
            injectionCoordinator.Inject<UiManager>(Injection);
        }

        private void Injection(UiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Awake()
        {
            // If no RectTransform is found, _rectTransform stays null and Hide and
            // HideMenuFromScreen do nothing.
            TryGetComponent(out _rectTransform);

            _backgroundBlocker.OnClickAsObservable().Subscribe(_ => Hide()).AddTo(this);
            _openButton.OnClickAsObservable().Subscribe(_ => OnOpenSelected()).AddTo(this);
            _flightViewOpenButton.OnClickAsObservable().Subscribe(_ => OnOpenSelected()).AddTo(this);
            // Hovering an open button opens the menu the same way a click does.
            _openButton.OnPointerEnterAsObservable().Subscribe(_ => OnOpenSelected()).AddTo(this);
            _flightViewOpenButton.OnPointerEnterAsObservable().Subscribe(_ => OnOpenSelected()).AddTo(this);

            // The menu starts with only the open buttons interactive and is then collapsed to
            // width 0 with zero duration.
            SetButtonInteraction(openActive: true, backgroundActive: false, closedActive: false);
            HideMenuFromScreen(instant: true);
        }

        public void HideMenu()
        {
            Hide();
        }

        public void HideFromScreen()
        {
            HideMenuFromScreen(instant: false);
        }

        public void ShowMinimize()
        {
            // Outside the Reports page, the Club and Table views keep the menu as it is. With
            // _currentView equal to ClubViewGuid and no active ReportsPage the method returns;
            // with ReportsPage active it collapses.
            if (!_uiManager.CheckActive<ReportsPage>())
            {
                if (_currentView == SystemGuids.ClubViewGuid ||
                    _currentView == SystemGuids.TableViewGuid)
                {
                    return;
                }
            }

            Hide();
        }

        public void UpdateRectTransformLayouts()
        {
            // The root is rebuilt first, then both button containers.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_buttonContainerTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_flightViewButtonContainerTransform);
        }

        public void Setup(ISessionRightMenuColorDataSource colorDataSource, ISessionRightMenuViewTypeDataSource viewType)
        {
            _colorDataSource = colorDataSource;
            // AddTo ties each subscription to this object's lifetime, so a second Setup call adds
            // a second pair of subscriptions.
            _colorDataSource.OnColorSettingsChangeObservable.Subscribe(OnColorSettingsChange).AddTo(this);

            _viewType = viewType;
            _viewType.OnViewTypeChangeObservable.Subscribe(ViewChangeHandler).AddTo(this);
        }

        private void OnColorSettingsChange(UIColorSettings colorSettings)
        {
            // Null settings are ignored, and the previous background colors stay.
            if(colorSettings == null)
            {
                return;
            }

            _colorSettings = colorSettings;
            _buttonContainerBackground.color = _colorSettings.MainBackgroundColor;
            _flightViewButtonContainerBackground.color = _colorSettings.MainBackgroundColor;
        }

        private void OnOpenSelected()
        {
            // The subject fires before Show, so listeners hear it even when Show returns early in
            // SignatureFitState.
            _onPointerEnterSubject.OnNext(Unit.Default);
            Show();
        }

        private void OnCloseSelected()
        {
            _onPointerOverSubject.OnNext(Unit.Default);
            Hide();
        }

        private void Show()
        {
            if (IsSignatureFitState())
            {
                return;
            }

            // The open buttons are disabled while expanded, and the blocker is enabled so a click
            // outside collapses the menu.
            SetButtonInteraction(openActive: false, backgroundActive: true, closedActive: false);

            var size = _rectTransform.sizeDelta;
            size.x = _maximizedX;
            _canvasGroup.SetSizeAndInteractivity(
                size,
                instant: true,
                ref _velocity,
                _duration,
                DG.Tweening.Ease.OutCubic
            );

            _uiManager.OnShowComponentView("RightHandMenu");
            // Disposing the previous check first keeps repeated opens, such as a hover followed by
            // a click, from stacking several per-frame checks.
            _mouseCheckSubscription?.Dispose();
            // Each frame while expanded, if the pointer is outside all active containers,
            // OnCloseSelected runs and Hide disposes this very subscription.
            _mouseCheckSubscription = this.UpdateAsObservable().Subscribe(_ =>
            {
                if(IsMouseOverMenu())
                {
                    return;
                }

                OnCloseSelected();
            }).AddTo(this);
        }

        private void Hide()
        {
            if(_rectTransform == null)
            {
                return;
            }

            // In SignatureFitState the menu goes to width 0 instead of the strip, and the button
            // interaction set by the last HideMenuFromScreen is left unchanged.
            if(IsSignatureFitState())
            {
                _mouseCheckSubscription?.Dispose();
                HideMenuFromScreen(instant: false);
                _uiManager.OnHideComponentView("RightHandMenu");
                return;
            }

            _mouseCheckSubscription?.Dispose();

            SetButtonInteraction(openActive: true, backgroundActive: false, closedActive: false);

            var size = _rectTransform.sizeDelta;
            size.x = _minimizedX;
            _canvasGroup.SetSizeAndInteractivity(
                size,
                instant: true,
                ref _velocity,
                _duration,
                DG.Tweening.Ease.OutCubic
            );

            _uiManager.OnHideComponentView("RightHandMenu");
        }

        /// <summary>
        /// The instant flag chooses the duration, 0 or _duration. The blocker and both open buttons
        /// become non-interactive, so the user cannot reopen the menu from here until Hide restores
        /// the open buttons.
        /// </summary>
        private void HideMenuFromScreen(bool instant = false)
        {
            if (_rectTransform != null)
            {
                SetButtonInteraction(openActive: false, backgroundActive: false, closedActive: false);

                var size = _rectTransform.sizeDelta;
                size.x = 0;
                _canvasGroup.SetSizeAndInteractivity(
                    size,
                    instant: true,
                    ref _velocity,
                    instant ? 0 : _duration,
                    DG.Tweening.Ease.OutCubic
                );
            }
        }

        private void SetButtonInteraction(bool openActive, bool backgroundActive, bool closedActive)
        {
            // One open flag drives both the default and the flight-view open buttons.
            _backgroundBlockerCanvasGroup.SetInteraction(backgroundActive);
            _openCanvasGroup.SetInteraction(openActive);
            _flightViewOpenCanvasGroup.SetInteraction(openActive);
        }

        public void ShowFlightViewMenu()
        {
            if (IsSignatureFitState())
            {
                return;
            }

            // The default button container is swapped for the flight-view one, and then the menu
            // collapses to the strip.
            _flightViewButtonContainerTransform.gameObject.SetActive(true);
            _buttonContainerTransform.gameObject.SetActive(false);
            Hide();
        }

        public void HideFlightViewMenu()
        {
            _flightViewButtonContainerTransform.gameObject.SetActive(false);
            _buttonContainerTransform.gameObject.SetActive(true);
        }

        private void ViewChangeHandler(string viewGuid)
        {
            _currentView = viewGuid;
        }

        private bool IsSignatureFitState()
        {
            // Queries the global app workflow through the service locator on every call.
            return ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>();
        }

        private bool IsMouseOverMenu()
        {
            // A missing reference counts as "not over", so the per-frame check would close the
            // menu on its next frame.
            if (_rectTransform == null || _defaultContainer == null || _flightViewContainer == null || _splitViewContainer == null)
            {
                return false;
            }

            Vector2 localMousePosition;
            Vector2 mousePosition = Input.mousePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _rectTransform, 
                mousePosition, 
                null,
                out localMousePosition
            );

            // Short-circuits on the first container that contains the pointer.
            return IsMouseOverResizedContainer(_defaultContainer) ||
                IsMouseOverResizedContainer(_flightViewContainer) ||
                IsMouseOverResizedContainer(_splitViewContainer);
        }

        private bool IsMouseOverResizedContainer(CanvasGroup container)
        {
            // Inactive containers are skipped, so a hidden flight-view or split-view container
            // never keeps the menu open.
            if(container == null || !container.gameObject.activeInHierarchy)
            {
                return false;
            }

            Vector2 mousePosition = Input.mousePosition;

            // The hit test uses screen coordinates without a camera argument, and the container's
            // RectTransform is fetched on every call.
            return RectTransformUtility.RectangleContainsScreenPoint(container.GetComponent<RectTransform>(), mousePosition);
        }
    }
}
