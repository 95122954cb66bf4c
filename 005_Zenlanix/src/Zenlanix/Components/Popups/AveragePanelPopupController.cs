/*
 * Drives the average-parameter popup built with UI Toolkit. Fields marked with Q are bound to
 * named elements, and Awake wires the click, wheel and pointer-up handlers, then leaves the
 * container hidden and fully transparent. SetData stores the popup model that holds the current
 * parameter. SetCategoryData then rebuilds one toggle per parameter across four section containers
 * and fades the popup in. Toggle selections are forwarded into _onSelectedButtonChangeSubject,
 * which the coordinator observes. Closing fades the popup out and emits the close signal only
 * after the fade duration, while display index changes retarget the UI document's panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using DG.Tweening;
using QuickEye.UIToolkit;
using UniRx;
using Zenlanix.Global.Settings;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu.AveragePanel;
using Zenlanix.UnitDisplay;
using SegmentAnalytics;
using MonitorSelection;
using Zenject;

namespace Zenlanix.Components.Popups
{
    public class AveragePanelPopupController : PrefabControllerBase
    {
        /// <summary>
        /// Multiplies the wheel delta in OnScrollWheel and is also used as the scroll view's
        /// vertical page size.
        /// </summary>
        [SerializeField] 
        private float _scrollSensitivity = 70;
        /// <summary>
        /// Emitted by OnCloseSelected only once the fade-out timer elapses.
        /// </summary>
        private Subject<Unit> _onCloseSelectedSubject = new Subject<Unit>();
        /// <summary>
        /// Handed to every toggle controller and also fed by OnButtonSelected.
        /// </summary>
        private Subject<AveragePanelToggleController> _onSelectedButtonChangeSubject = new Subject<AveragePanelToggleController>();
        public IObservable<Unit> OnCloseSelectedObservable => _onCloseSelectedSubject.AsObservable();
        public IObservable<AveragePanelToggleController> OnSelectedButtonChangeObservable => _onSelectedButtonChangeSubject.AsObservable();

        /// <summary>
        /// Full-screen backdrop; a click on it closes the popup.
        /// </summary>
        [Q("ScreenArea")] 
        private VisualElement _screenArea;
        [Q("AveragePanel")]
        private AspectRatioPanel _averagePanel;
        [Q("CloseButton")]
        private Button _closeButton;

        [Q("ClubData")]
        private VisualElement _clubData;
        [Q("BallLaunchData")]
        private VisualElement _ballLaunchData;
        [Q("BallFlightData")]
        private VisualElement _ballFlightData;
        [Q("GroupData")]
        private VisualElement _groupData;
        
        [Q("PanelTitle")]
        private AspectRatioPanel _panelTitle;
        [Q("ClubDataTitle")]
        private AspectRatioPanel _clubDataTitle;
        [Q("BallLaunchDataTitle")]
        private AspectRatioPanel _ballLaunchDataTitle;
        [Q("BallFlightDataTitle")]
        private AspectRatioPanel _ballFlightDataTitle;
        [Q("GroupDataTitle")]
        private AspectRatioPanel _groupDataTitle;
        
        [Q("ClubDataContent")]
        private VisualElement _clubDataContent;
        [Q("BallLaunchDataContent")]
        private VisualElement _ballLaunchDataContent;
        [Q("BallFlightDataContent")]
        private VisualElement _ballFlightDataContent;
        [Q("GroupDataContent")]
        private VisualElement _groupDataContent;
        
        [Q("ScrollView")]
        private ScrollView _scrollView;

        /// <summary>
        /// Holds the selected parameter that decides which toggle starts checked, so SetData must
        /// run before SetCategoryData.
        /// </summary>
        private AveragePanelPopupModel _model;
        private Dictionary<string, AveragePanelDataModel> _models;
        /// <summary>
        /// Recreated on each UpdateView; OnMouseUp refreshes every controller in it.
        /// </summary>
        private List<AveragePanelToggleController> _buttonsList;
        
        // Analytics
        private AnalyticsCoordinator _analyticsCoordinator;
        
        /// <summary>
        /// Passed by ref to every fade, so fading in and fading out share one tween handle.
        /// </summary>
        private Tweener _tweener;
        private float _scrollbarModifier = 1.05f;
        private float _fadeDuration = 0.5f;
        
        /// <summary>
        /// Called by Zenject. Display handling is subscribed only once MultiMonitorComponent is
        /// delivered through the injection coordinator.
        /// </summary>
        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator, AnalyticsCoordinator analyticsCoordinator)
        {
            injectionCoordinator.Inject<MultiMonitorComponent>(Injection);
            _analyticsCoordinator = analyticsCoordinator;
        }
        
        private void Injection(MultiMonitorComponent component)
        {
            component.OnDisplayIndexChangeObservable
                .ObserveOnMainThread()
                .Subscribe(OnDisplayIndexChange)
                .AddTo(this);
        }
                
        /// <summary>
        /// Wires input before any data arrives; the container stays hidden until UpdateView shows
        /// it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _screenArea.OnClickAsObservable().Subscribe(x =>
            {
                OnCloseSelected();
            }).AddTo(this);
            
            _averagePanel.OnClickAsObservable(true).Subscribe((x) =>
            {
                // Prevent clicking through the panel and hitting the background screen
            }).AddTo(this);
            
            _closeButton.OnClickAsObservable().Subscribe(x =>
            {
                OnCloseSelected();
            }).AddTo(this);
            
            // Page size and wheel step share the same sensitivity value.
            _scrollView.verticalPageSize = _scrollSensitivity;
            _scrollView.OnWheelAsObservable().Subscribe(evt =>
            {
                OnScrollWheel(evt); 
            }).AddTo(this);
            
            _scrollView.OnPointerUpAsObservable().Subscribe(OnMouseUp).AddTo(this);

            // Starting hidden at opacity 0 makes the first UpdateView run the fade-in.
            Container.SetDisplay(false);
            Container.SetOpacity(0f);
        }
        
        public override void SetData(PrefabModelBase model)
        {
            // Any other model type casts to null, and CreateToggleButton later reads
            // _model.ShotParameter.
            _model = model as AveragePanelPopupModel;
        }

        /// <summary>
        /// Called by the coordinator each time categories are published, including after a language
        /// change.
        /// </summary>
        public void SetCategoryData(Dictionary<string, AveragePanelDataModel> models)
        {
            _models = models;
            UpdateView();
        }

        private void OnDisplayIndexChange(Vector2Int values)
        {
            // An x of -1 leaves the current target display unchanged.
            if (values.x == -1)
            {
                return;
            }
            this.Log($"MainDislayIndex: {values}".Orange().Bold().Target(7));
            // Only x selects the display; y is not used.
            _uiDocument.panelSettings.targetDisplay = values.x;
        }
        
        private void SwapCameraDisplays(bool isMainDisplay)
        {
            this.LogTODO();
            _uiDocument.panelSettings.targetDisplay = isMainDisplay ? 1 : 0;
        }

        /// <summary>
        /// Rebuilds every section from _models. For each known key it creates one toggle per
        /// parameter in that section's container and sets the section title; unknown keys are
        /// logged and skipped, leaving their section empty. The keys must match the names the
        /// aggregator uses.
        /// </summary>
        private void UpdateView()
        {
            _panelTitle.Text = LanguageProcessor.GetString("AVERAGE PARAMETER");
            // The list and the content containers are rebuilt on each call, so repeated data such
            // as a language change replaces the previous set.
            _clubDataContent.Clear();
            _ballLaunchDataContent.Clear();
            _ballFlightDataContent.Clear();
            _groupDataContent.Clear();
            // A new list means OnMouseUp refreshes only the toggles from this rebuild.
            _buttonsList = new List<AveragePanelToggleController>();
            
            foreach (var kvp in _models)
            {
                switch (kvp.Key)
                {
                    case "Club Data":
                        foreach (var shotParameter in kvp.Value.ShotParameters)
                        {
                            var button = CreateToggleButton(shotParameter);
                            _clubDataContent.Add(button);
                        }

                        _clubDataTitle.Text = kvp.Value.Title;
                        break;
                    case "Ball Data":
                        foreach (var shotParameter in kvp.Value.ShotParameters)
                        {
                            var button = CreateToggleButton(shotParameter);
                            _ballLaunchDataContent.Add(button);
                        }

                        _ballLaunchDataTitle.Text = kvp.Value.Title;
                        break;
                    case "Flight Data":
                        foreach (var shotParameter in kvp.Value.ShotParameters)
                        {
                            var button = CreateToggleButton(shotParameter);
                            _ballFlightDataContent.Add(button);
                        }

                        _ballFlightDataTitle.Text = kvp.Value.Title;
                        break;
                    case "Group Data":
                        foreach (var shotParameter in kvp.Value.ShotParameters)
                        {
                            var button = CreateToggleButton(shotParameter);
                            _groupDataContent.Add(button);
                        }

                        _groupDataTitle.Text = kvp.Value.Title;
                        break;
                    default:
                        this.Log(("AveragePanelPopupController - missing switch statement for: " + kvp.Key).AsWarning());
                        continue;
                }
            }
            
            // Display is set on every call, but the fade only starts from alpha 0, so a rebuild
            // while the popup is already visible, such as after a language change at alpha 1,
            // returns early without refading.
            Container.SetDisplay(true);
            
            if (Container.Alpha() > 0)
                return;
            
            Container.FadeToAndSetInteractive(1, true, ref _tweener, _fadeDuration, Ease.Linear);
        }

        /// <summary>
        /// Moves the offset by the wheel delta times sensitivity, clamped to the scroller height
        /// times _scrollbarModifier. For example, with delta.y 1 and sensitivity 70, delta is (0,
        /// -70) and the target is offset + 70. With an offset y of 380 and a scroller height of
        /// 400, the bound is 420 and 450 is clamped to 420.
        /// </summary>
        private void OnScrollWheel(WheelEvent evt)
        {
            var delta = new Vector2(0, -evt.delta.y * _scrollSensitivity);
            var targetVector2 = _scrollView.scrollOffset - delta;

            // We cache the size of the scroller on mouse input so that its different to whats in the scroller element (height = height of scroller bar and scroll width = 1).
            var scrollerHeight = _scrollView.verticalScroller.localBound.height;
            
            // Because the following calculation never can quite reach the max height of the scroll (i.e scrolling stops before getting to the bottom), we make the scroll height a little bigger than it actually is. If this calculation becomes slighlty incorrect in the future you can change _scrollbarModifier value to make the scroll bounds a little bigger/smaller.
            scrollerHeight *= _scrollbarModifier;
            
            // Constrain Y value of offset within the max height of the scroll element
            targetVector2.y = Mathf.Clamp(targetVector2.y, 0f, scrollerHeight);
            
            _scrollView.scrollOffset = targetVector2;
        }
        
        /// <summary>
        /// After any pointer release in the scroll view, every toggle redraws its state.
        /// </summary>
        private void OnMouseUp(PointerUpEvent pointerUpEvent)
        {
            foreach (AveragePanelToggleController button in _buttonsList)
            {
                button.UpdateView();
            }
        }
        
        /// <summary>
        /// Instantiates the button prefab and wraps it in a controller that is kept in
        /// _buttonsList.
        /// </summary>
        private VisualElement CreateToggleButton(ShotParameter shotParameter)
        {
            var container = CreateElement("Prefabs/AveragePanel/AvgButton");
            
            // The last argument is true only for the parameter held in the popup model, so that
            // toggle starts selected.
            var controller = new AveragePanelToggleController(container, _onSelectedButtonChangeSubject, _analyticsCoordinator, _model.ShotParameter == shotParameter);
            controller.ShotParameter = shotParameter;
            _buttonsList.Add(controller);
            // The subscription lives as long as this controller component.
            controller.OnButtonSelectedObservable
                .Subscribe(OnButtonSelected)
                .AddTo(this);
            
            return container;
        }
        
        private void OnButtonSelected(AveragePanelToggleController button)
        {
            _onSelectedButtonChangeSubject.OnNext(button);
        }

        /// <summary>
        /// The close signal is delayed by the same duration as the fade, so listeners act once the
        /// popup has faded out.
        /// </summary>
        private void OnCloseSelected()
        {
            Container.FadeToAndSetInteractive(0, true, ref _tweener, _fadeDuration, Ease.Linear);
            Observable.Timer(System.TimeSpan.FromSeconds(_fadeDuration))
                .Subscribe(x =>
                {
                    _onCloseSelectedSubject.OnNext();
                });
        }
    }
}
