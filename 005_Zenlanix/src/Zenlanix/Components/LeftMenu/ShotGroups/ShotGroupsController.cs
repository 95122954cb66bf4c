/*
 * Drives a single shot-group row in the left menu and keeps it in step with a view model from the
 * session data aggregator. SetGroupId binds the row to its group; each change the view model emits
 * then passes through OnModelUpdate, which prunes shot controllers and refreshes the view.
 * Right-clicks publish a ContextMenuClickModel for an outside menu to resolve, while a right swipe
 * slides in an inline context panel. Both routes send the chosen action to the same editing and
 * action handlers. Theme, unit and polarity changes restyle or redraw the row, and Dispose
 * detaches from the global unit settings before tearing down child shot controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenlanix.Components.LeftMenu.ShotGroups.Models;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Global.Settings;
using Zenlanix.Repositories;
using FSXMath;
using Zenlanix.Tags;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UI.Base;
using Zenlanix.UI.Base.Factory;
using Zenlanix.UnitDisplay;
using QuickEye.UIToolkit;
using ShotTree;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;

namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public partial class ShotGroupsController : UITKComponentBase
    {
        #region Queries

        [Q("Container")] private VisualElement _container;
        [Q("ExpandButton")] private VisualElement _expandButton;
        [Q("ShotGroupRow")] private VisualElement _shotGroupRow;
        [Q("TagsContainer")] private VisualElement _tagsContainer;
        [Q("ClubValue")] private Label _clubValue;
        [Q("AverageValue")] private Label _averageValue;
        [Q("ColorRow")] private VisualElement _colorRow;
        [Q("ExpandIcon")] private VisualElement _expandIcon;
        [Q("Checkbox")] private VisualElement _checkbox;
        [Q("CheckboxOn")] private VisualElement _checkboxOn;
        [Q("CheckboxOff")] private VisualElement _checkboxOff;
        [Q("ShotsContainer")] private VisualElement _shotsContainer;
        [Q("ColorColumn")] private VisualElement _colorColumn;
        [Q("ColorColumnTags")] private VisualElement _colorColumnTags;
        [Q("ColorColumnTagsContainer")] private VisualElement _colorColumnTagsContainer;
        [Q("ClickableRow")] private VisualElement _clickableRow;
        [Q("IPadContext")] private VisualElement _ipadContext;
        [Q("IPadContextBackground")] private VisualElement _iPadContextBackground;
        [Q("CloseContextButton")] private VisualElement _closeContextButton;
        [Q("ClubEditButton")] private VisualElement _clubEditButton;
        [Q("TagsEditButton")] private VisualElement _tagsEditButton;
        [Q("NormalizeEditButton")] private VisualElement _normalizeEditButton;
        [Q("DeleteContextButton")] private VisualElement _deleteContextButton;
        [Q("CloseContextIcon")] private VisualElement _closeContextIcon;
        [Q("Tag0")] private Label _tag0;
        [Q("Tag1")] private Label _tag1;
        [Q("TagCount")] private Label _tagCount;

        #endregion

      
        
        #region Private variables

        /// <summary>
        /// Derived from the shots container's display style rather than stored separately, so Show
        /// and Hide are what decide whether shots count as showing.
        /// </summary>
        private bool _isShowingShots
        {
            get => _shotsContainer.style.display.value == DisplayStyle.Flex;
        }
        
             
        /// <summary>
        /// Keyed by the performance shot Id, which OnModelUpdate uses to remove controllers whose
        /// shots have left the group.
        /// </summary>
        private Dictionary<int, ShotController> _shotsList = new Dictionary<int, ShotController>();
        private ContextMenuClickModel _swipeMenuModel;
        private PrefabLoaderFactory _prefabLoaderFactory;
        private ShotControllerFactory _shotControllerFactory;
        private IShotGroupControllerActionHandler _actionHandler;
        private IShotGroupControllerDataSource _sessionDataAggregator;
        private IShotGroupEditingActionHandler _editingActionHandler;
        private IShotGroupMobileContextActionHandler _contextActionHandler;
        private INormalizationSessionDataSource _normalizationSessionDataSource;
        private SerialDisposable _modelDisposable = new SerialDisposable();
        private ShotGroup _model;
        private ShotGroupViewModel _viewModel;
        private ThemeCoordinator _themeCoordinator;
        /// <summary>
        /// Each tweener is passed by ref to the animation helpers so a new animation on the same
        /// element takes over from the stored one.
        /// </summary>
        private Tweener _expandButtonTweener = default;
        private Tweener _iPadContextTweener = default;
        private Tweener _colorColumnTweener = default;
        private Tweener _clickableRowTweener = default;
        private bool _isAnimatingExpand;
        private Ease _ease = Ease.Linear;
        private float _duration = 0.5f;
        private float _contextFadeOutDuration = 0.25f;
        private string _prefabPath = PrefabConstants.GetFullPath("LeftMenu/ShotGroup/ShotLayoutNoARP");
        
        private Color _lightFontColorNormal = new Color(0.05f, 0.25f, 0.38f);
        private Color _lightFontColorExpanded = Color.white;
        private Color _darkFontColorNormal = Color.white;
        private const float DarkModeAlpha = .015f;
        private const float LightModeAlpha = .150f;
        
        /// <summary>
        /// Horizontal offset of the swipe context panel when hidden; ShowSwipeContext slides it to
        /// 0 and HideSwipeContext slides it back here.
        /// </summary>
        private const float LeftContextHidden = 360f;
        private const float RightContextHidden =  0.0f;

        /// <summary>
        /// Raised only when comparison is switched on, not when it is switched off.
        /// </summary>
        public Action OnVisibilityChanged;

        #endregion

        #region Public Variables/Properties

        public ShotGroup ShotGroup => _model;
        public ShotGroupViewModel ShotGroupViewModel => _viewModel;

        public VisualElement Container
        {
            get => _container;
        }

        private Subject<ContextMenuClickModel> _onRightClickSubject = new Subject<ContextMenuClickModel>();
        public IObservable<ContextMenuClickModel> OnRightClickObservable => _onRightClickSubject.AsObservable();

        private Subject<TagMenuShowModel> _onTagsMenuSelectedSubject = new Subject<TagMenuShowModel>();
        public IObservable<TagMenuShowModel> OnTagsMenuSelectedObservable => _onTagsMenuSelectedSubject.AsObservable();

        public bool IsShowingShots => _isShowingShots;

        /// <summary>
        /// Returns -1 until the first model update has assigned _model.
        /// </summary>
        public int ShotGroupId => _model?.Id ?? -1;

        #endregion
        
        /// <summary>
        /// The aggregator is stored under three interface fields, so data lookups, group actions
        /// and editing actions all go to the same object.
        /// </summary>
        public ShotGroupsController(VisualElement root,
            SessionDataAggregator sessionDataAggregator,
            PrefabLoaderFactory prefabLoaderFactory,
            ThemeCoordinator themeCoordinator,
            ShotControllerFactory shotControllerFactory,
            IShotGroupMobileContextActionHandler contextActionHandler,
            INormalizationSessionDataSource normalizationSessionDataSource) : base(root)
        {
            _sessionDataAggregator = sessionDataAggregator;
            _prefabLoaderFactory = prefabLoaderFactory;
            _shotControllerFactory = shotControllerFactory;
            _actionHandler = sessionDataAggregator;
            _editingActionHandler = sessionDataAggregator;
            _themeCoordinator = themeCoordinator;
            _contextActionHandler = contextActionHandler;
            
            // Keeps at most one swipe panel open across rows: when another model is announced as
            // the current mobile context, this row closes its own panel. It does nothing if its
            // panel is not interactive or no swipe model is held.
            _contextActionHandler.OnMobileContextShownObservable.Subscribe(contextClickMenuModel =>
            {
                if(_ipadContext.pickingMode == PickingMode.Ignore || _swipeMenuModel == null) return;
                if (_swipeMenuModel != contextClickMenuModel)
                {
                    HideSwipeContext();
                }
            });

            _themeCoordinator.OnThemeChangeObservable.Subscribe(OnThemeChange).AddTo(bec);
            
            /* Listen for clicks on UI buttons and components */
            _expandButton.OnClickAsObservable().Subscribe(_=> ToggleShotGroup()).AddTo(bec);
            _checkbox.OnClickAsObservable().Subscribe(_ => OnToggleComparison()).AddTo(bec);
            _clubEditButton.OnClickAsObservable().Subscribe(_ => OnContextSwipeSelected(ContextMenuChoices.ChangeClubs)).AddTo(bec);
            _tagsEditButton.OnClickAsObservable().Subscribe(_ => OnContextSwipeSelected(ContextMenuChoices.ManageTags)).AddTo(bec);
            _normalizeEditButton.OnClickAsObservable().Subscribe(_ => OnContextSwipeSelected(ContextMenuChoices.ApplyNormalization)).AddTo(bec);
            _deleteContextButton.OnClickAsObservable().Subscribe(_ => OnContextSwipeSelected(ContextMenuChoices.Delete)).AddTo(bec);
            _closeContextButton.OnClickAsObservable().Subscribe(_ => HideSwipeContext()).AddTo(bec);
            // Starts the panel hidden, off to the side and non-interactive, using a zero-length
            // move so nothing animates on creation.
            _ipadContext.SetDisplay(false);
            _ipadContext.MoveToAndSetInteractivity(new Vector2(LeftContextHidden, 0),false, ref _iPadContextTweener, 0f);
            // Tapping the club or average value makes this the active group, subject to the guards
            // in OnSetAsActiveGroup.
            _averageValue.OnClickAsObservable().Subscribe(_ => OnSetAsActiveGroup());
            _clubValue.OnClickAsObservable().Subscribe(_ => OnSetAsActiveGroup());
            _clickableRow.OnContextClickAsObservable().Subscribe(evt => OnContextClick(evt.position));

            _shotsContainer.SetDisplay(false);

            // Uses visibility rather than display, so the tags container stays hidden but still
            // takes up layout space.
            _tagsContainer.visible = false;
            
            _normalizationSessionDataSource = normalizationSessionDataSource;
            _normalizationSessionDataSource.OnNormalizationModeToggleObservable.Subscribe(UpdateViewToggleHandler).AddTo(bec);
            
            // These are events on a long-lived service, so Dispose must remove both handlers or
            // the service would keep calling UpdateView on a torn-down row.
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;                  
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += RespondToPolarityChange;
        }

        /// <summary>
        /// Detaches from the unit settings first, then disposes the child shot controllers while
        /// their view objects still exist, and only then the model subscription and the base
        /// component.
        /// </summary>
        public override void Dispose()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;                  
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= RespondToPolarityChange;
            
            // Override to destroy children while the view objects are valid
            DisposeChildren();
            
            _modelDisposable.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Does nothing until a model has arrived. When expanded, the row takes the group colour
        /// and the colour-column tags are hidden.
        /// </summary>
        public void Show()
        {
            if (_model != null)
            {
                _shotsContainer.SetDisplay(true);
                _colorRow.SetBackgroundColor(_model.Color);
                UpdateStyleColors();
                _colorColumnTagsContainer.SetDisplay(false);
            }
        }

        /// <summary>
        /// When collapsed, the row colour is cleared. The colour-column tags are shown only if the
        /// group actually has tags.
        /// </summary>
        public void Hide()
        {
            if (_model != null)
            {
                _shotsContainer.SetDisplay(false);
                _colorRow.SetBackgroundColor(Color.clear);
                UpdateStyleColors();
                if (_model == null || _model.Tags.Count == 0)
                    return;
                _colorColumnTagsContainer.SetDisplay(true);
            }
        }

        /// <summary>
        /// Must run before any interaction, because _viewModel is null until this point. The
        /// container is named after the group Guid, and the swipe threshold is set only after
        /// SetupSwipe has run.
        /// </summary>
        public void SetGroupId(ShotGroup shotGroup)
        {
            _container.name = $"{shotGroup.Guid}";
            _viewModel = _sessionDataAggregator.GetShotGroupViewModel(shotGroup);
            _viewModel.OnChangeObservable.ObserveOnMainThread().Subscribe(OnModelUpdate).AddTo(bec);
            _viewModel.SetCreated(true);
            OnSwipeDirectionObservable.Subscribe(OnSwipeDirection).AddTo(bec);
            SetupSwipe(_clickableRow);
            _swipeThreshold = 7f;
        }

        /// <summary>
        /// Ignored in compare mode and while the swipe panel is open, which is when its picking
        /// mode is Position. A disabled group can be made active only in the Live view.
        /// </summary>
        private void OnSetAsActiveGroup()
        {
            if(_viewModel.IsCompareModeOn || _ipadContext.pickingMode == PickingMode.Position)
                return;
            if (!_model.Enabled && _viewModel.SessionViewType != SessionViewType.Live)
                return;
            
            _actionHandler.SetActiveShotGroup(_model);
        }

        /// <summary>
        /// No menu is shown in historical sessions or when the session has no shot groups. The
        /// click model carries a choice stream; this row subscribes to it and then publishes the
        /// model, so whoever displays the menu reports the choice back here.
        /// </summary>
        private void OnContextClick(Vector2 position)
        {
            if (_viewModel.SessionViewType == SessionViewType.Historical)
                return;

            if (_viewModel.Value.Session.ShotGroups.Count <= 0)
                return;
            
            ContextMenuClickModel clickModel = new ContextMenuClickModel() { Position = position };
            clickModel.OnChoiceMadeObservable.Subscribe(choice =>
            {
                switch (choice)
                {
                    case ContextMenuChoices.ChangeClubs:
                        _editingActionHandler.OnChangeClub(_model);
                        break;
                    case ContextMenuChoices.ManageTags:
                        _editingActionHandler.OnManageTags(_model);
                        break;
                    case ContextMenuChoices.ApplyNormalization:
                        _editingActionHandler.OnChangeNormalization(_model);
                        break;
                    case ContextMenuChoices.Delete:
                        _actionHandler.DeleteShotGroup(_model);
                        break;
                    case ContextMenuChoices.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(choice), choice, null);
                }
            });
            _onRightClickSubject.OnNext(clickModel);
        }
        
        private void UpdateViewToggleHandler(bool isOn)
        {
            UpdateView();
        }

        /// <summary>
        /// The first guard stops a second swipe from rebuilding the model while the panel is
        /// already open. The new model is registered as the current mobile context so other rows
        /// close theirs.
        /// </summary>
        private void OnContextSwipe(Vector2 position)
        {
            if(_ipadContext.pickingMode == PickingMode.Position) return;
           
            if (_viewModel.SessionViewType == SessionViewType.Historical)
                return;
            
            if (_viewModel.Value.Session.ShotGroups.Count <= 0)
                return;
            
            _swipeMenuModel = new ContextMenuClickModel() { Position = position, IsMobileContext = true };
            _contextActionHandler.SetCurrentMobileContextModel(_swipeMenuModel);
            ShowSwipeContext();
        }
        
        /// <summary>
        /// Runs the same dispatch as the right-click menu and then always closes the panel, so None
        /// simply dismisses it.
        /// </summary>
        private void OnContextSwipeSelected(ContextMenuChoices choice)
        {
            switch (choice)
            {
                case ContextMenuChoices.ChangeClubs:
                    _editingActionHandler.OnChangeClub(_model);
                    break;
                case ContextMenuChoices.ManageTags:
                    _editingActionHandler.OnManageTags(_model);
                    break;
                case ContextMenuChoices.ApplyNormalization:
                    _editingActionHandler.OnChangeNormalization(_model);
                    break;
                case ContextMenuChoices.Delete:
                    _actionHandler.DeleteShotGroup(_model);
                    break;
                case ContextMenuChoices.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(choice), choice, null);
            }
            HideSwipeContext();
        }
        
        /// <summary>
        /// Tints the row with the group colour at alpha 0.015 in dark mode or 0.15 in light mode.
        /// It fades the colour column and clickable row out over 0.25 s, then slides the panel from
        /// 360 to 0 over 0.5 s with OutCubic easing.
        /// </summary>
        private void ShowSwipeContext()
        {
            _ipadContext.SetDisplay(true);
            UpdateStyleColors();
            _colorRow.SetBackgroundColor(_model.Color, _themeCoordinator.ColorMode == ColorMode.Dark? DarkModeAlpha : LightModeAlpha);
            _colorColumn.FadeToAndSetInteractive(0f, false, ref _colorColumnTweener, _contextFadeOutDuration);
            _clickableRow.FadeToAndSetInteractive(0f, false, ref _clickableRowTweener, _contextFadeOutDuration);
            _ipadContext.MoveToAndSetInteractivity(new Vector2(0f, 0), true, ref _iPadContextTweener, _duration, Ease.OutCubic);
        }

        /// <summary>
        /// Clears _swipeMenuModel first so the mobile-context subscription stops treating this row
        /// as open. The clickable row becomes interactive again, but the colour column is faded
        /// back in as non-interactive.
        /// </summary>
        private void HideSwipeContext()
        {
            _swipeMenuModel = null;
            _colorColumn.FadeToAndSetInteractive(1f, false,ref _colorColumnTweener, _contextFadeOutDuration);
            _clickableRow.FadeToAndSetInteractive(1f, true, ref _clickableRowTweener, _contextFadeOutDuration);
            _ipadContext.MoveToAndSetInteractivity(new Vector2(LeftContextHidden, 0),false, ref _iPadContextTweener, 0.5f);
            UpdateView();
        }
        
        /// <summary>
        /// Only right swipes open the panel. The position passed on is the row's right edge: for
        /// example, a row at x 20 that is 300 wide gives x 320.
        /// </summary>
        private void OnSwipeDirection(SwipeDirection swipeDirection)
        {
            if (swipeDirection == SwipeDirection.Right)
            {
                var position = _clickableRow.Position();
                position.x += _clickableRow.resolvedStyle.width;
                OnContextSwipe(position);
            }
        }

        /// <summary>
        /// Flips the current comparable flag, then applies the new value to every child shot's
        /// visibility so the shots match the group.
        /// </summary>
        private void OnToggleComparison()
        {
            bool isComparison = !_viewModel.IsComparable;
            SetToggleComparison(isComparison);
            foreach (var controller in _shotsList.Values)
            {
                controller.SetShotVisibility(isComparison);
            }
        }

        private void SetToggleComparison(bool isComparable)
        {
            _actionHandler.EnableShotGroupForComparison(_viewModel, isComparable);
            if (isComparable)
            {
                OnVisibilityChanged?.Invoke();
            }
        }
        
        /// <summary>
        /// A deleted view model disposes the whole row and stops. Otherwise, controllers whose shot
        /// is no longer in the model are unhooked, removed and disposed; controllers with a null
        /// shot are left in place.
        /// </summary>
        private void OnModelUpdate(ShotGroup model)
        {
            if(model == null) return;
            
            if (_viewModel.IsDeleted)
            {
                Dispose();
                return;
            }

            _model = model;
            if (_shotsList.Count > 0)
            {
                List<ShotController> controllerToRemove = _shotsList.Values
                    .Where(shot => !_model.Shots.Contains(shot.PerformanceShot) && shot.PerformanceShot != null)
                    .ToList();
                if (controllerToRemove.Count > 0)
                {
                    controllerToRemove.ForEach((controller) =>
                    {
                        if (controller.PerformanceShot != null)
                        {
                            // The handler is removed before Dispose so a disposed controller
                            // cannot call back into this row.
                            controller.OnVisibilityChanged -= UpdateShotGroupVisibility;
                            _shotsList.Remove(controller.PerformanceShot.Id);
                            controller.Dispose();
                        }
                    });
                }
            }

            UpdateView();
        }

        /// <summary>
        /// Skips the update until both the row element and a model exist. The tint alpha follows
        /// the same dark and light values used by ShowSwipeContext.
        /// </summary>
        private void OnThemeChange(ThemeChangeEventModel model)
        {
            if (model == null || _shotGroupRow == null || _model == null)
                return;
            
            _shotGroupRow.SetBackgroundColor(_model.Color, _themeCoordinator.ColorMode == ColorMode.Dark? DarkModeAlpha : LightModeAlpha);
            UpdateStyleColors();
        }

        /// <summary>
        /// In the light branch the inner dark-mode checks are always false, so text and expand icon
        /// are white when expanded and dark blue when collapsed, and the close icon is always dark
        /// blue. In dark mode all four are white. The panel background is set with alpha 0.
        /// </summary>
        private void UpdateStyleColors()
        {
            if (_themeCoordinator == null) return;
            
            if (_themeCoordinator.ColorMode == ColorMode.Light)
            {
                _clubValue.style.color = _themeCoordinator.ColorMode == ColorMode.Dark ? _darkFontColorNormal : (_viewModel.IsExpanded ? new StyleColor(_lightFontColorExpanded) : new StyleColor(_lightFontColorNormal));
                _averageValue.style.color = _themeCoordinator.ColorMode == ColorMode.Dark ?  _darkFontColorNormal :  (_viewModel.IsExpanded ? new StyleColor(_lightFontColorExpanded) : new StyleColor(_lightFontColorNormal));
                _expandIcon.style.unityBackgroundImageTintColor = _themeCoordinator.ColorMode == ColorMode.Dark ? _darkFontColorNormal :  (_viewModel.IsExpanded ? new StyleColor(_lightFontColorExpanded) : new StyleColor(_lightFontColorNormal));
                _closeContextIcon.style.unityBackgroundImageTintColor = new StyleColor(_lightFontColorNormal);
            }
            else
            {
                _clubValue.style.color = _darkFontColorNormal;
                _averageValue.style.color = _darkFontColorNormal;
                _expandIcon.style.unityBackgroundImageTintColor = _darkFontColorNormal;
                _closeContextIcon.style.unityBackgroundImageTintColor = _darkFontColorNormal;
            }
            
            _iPadContextBackground.SetBackgroundColor(_themeCoordinator.GetColor("--panel-background-color"), 0f);
        }
        
        private void RespondToUnitChange(UnitSystem unitSystem)
        {     
            UpdateView();             
        }                                      
        
        private void RespondToPolarityChange(Polarity polarityUnit)
        {
            UpdateView();
        }
        
        /// <summary>
        /// Tags are split on whitespace. A single-token tag is returned unchanged. Otherwise the
        /// first token is kept and everything after it is replaced by the rounded value plus a
        /// lowercase unit suffix. The value is treated as metres and converted to yards only for
        /// imperial units: for example, "Target 150" with 137.16 becomes "Target 150" followed by
        /// the yds suffix, and any third token is dropped.
        /// </summary>
        private string ConvertTargetModeTagsByUnitSystem(string tag, float valueToConvert)
        {
            var convertedValue = valueToConvert;
            var currentTag = tag;
            
            var tokens = currentTag.Split();
            var numberString = tokens[0];
            
            if (tokens.Length > 1)
            {
                var isImperial = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial;
                convertedValue = isImperial ? convertedValue.M2YDS() : convertedValue;
                
                var roundedValue = (int) Math.Round(convertedValue);

                currentTag = $"{numberString} {roundedValue}";
                currentTag = isImperial
                    ? currentTag.AppendSuffix(DistanceUnits.YDS.ToString().ToLower())
                    : currentTag.AppendSuffix(DistanceUnits.M.ToString().ToLower());
            }
            return currentTag;
        }
        

        /// <summary>
        /// An empty group is forced out of comparison. A group with shots re-applies its current
        /// comparable state, which fires OnVisibilityChanged when that state is on.
        /// </summary>
        private void UpdateShotGroupVisibility()
        {
            bool isShotGroupVisiable = _model.Shots.Count > 0 && _viewModel.IsComparable;
            SetToggleComparison(isShotGroupVisiable);
        }
        
        /// <summary>
        /// Shot controllers finish initialising asynchronously, so each true emission marks the
        /// view model dirty to make it emit again and re-render with the controller ready.
        /// </summary>
        private void WaitForIsInitializedOnShotController(ShotController controller)
        {
            controller.IsInitialized.Where(init => init).Subscribe(init =>
            {
                //We need to refresh the rule set when the initialization comes back async
                if (!init) return;
                _viewModel.SetAsDirty();
            });
        }
        
        /// <summary>
        /// Unhooks and disposes every controller but leaves the dictionary entries in place.
        /// </summary>
        private void DisposeChildren()
        {
            if (_shotsList != null)
            {
                foreach (var shot in _shotsList.Values)
                {
                    shot.OnVisibilityChanged -= UpdateShotGroupVisibility;
                    shot.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Forwards the pointer event and tag list to subscribers, who are responsible for showing
        /// the tags menu.
        /// </summary>
        private void OnTagsMenuSelected(PointerDownEvent evt, List<Tag> tagsList)
        {
            _onTagsMenuSelectedSubject.OnNext(new TagMenuShowModel() {Evt = evt, TagsList = tagsList});
        }
        
        /// <summary>
        /// Expands by marking the view model dirty; the visual change happens when the resulting
        /// update comes back through OnModelUpdate.
        /// </summary>
        private void ForceShow()
        {
            _viewModel.IsExpanded = true;
            _viewModel.SetAsDirty();
        }

        /// <summary>
        /// Groups with no shots cannot be expanded. The toggle is applied through the view model,
        /// as in ForceShow.
        /// </summary>
        private void ToggleShotGroup()
        {
            if (_model.Shots.Count == 0) return;
           
            _viewModel.IsExpanded = !_viewModel.IsExpanded;
            _viewModel.SetAsDirty();
        }

        /// <summary>
        /// Snaps the expand button to a start angle, 0 when opening and 90 when closing, and then
        /// tweens it toward 90 or -90. An instant call uses a zero duration. When the tween
        /// completes it clears _isAnimatingExpand.
        /// </summary>
        private void AnimateOpenOrClosed(bool toOpen, bool instant = false)
        {
            if (toOpen)
            {
                _expandButton.Rotation(0);
                _expandButton.RotateToAndSetInteractivity(90f, true, ref _expandButtonTweener, instant ? 0f : _duration, _ease);
                _expandButtonTweener.OnComplete(() => _isAnimatingExpand = false);
            }
            else
            {
                _expandButton.Rotation(90f);
                _expandButton.RotateToAndSetInteractivity(-90f, true, ref _expandButtonTweener, instant ? 0f : _duration, _ease);
                _expandButtonTweener.OnComplete(() => _isAnimatingExpand = false);
            }
        }
    }
}
