/*
 * Builds and maintains the left-menu entry for one performance session, keeping a child controller
 * for each of its shot groups. Each view-model change arrives on the main thread: a deleted
 * session tears itself down, otherwise the title and date are set on the first model and the child
 * controllers are reconciled against the model's shot groups by id. Historical sessions put groups
 * in an expandable list with a header, date and compare checkbox; other view types hide the header
 * and place groups straight into the container. Child right-click and tag-menu events are
 * forwarded on this controller's streams, and child visibility changes recompute whether the
 * session is compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenlanix;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Components.LeftMenu.ShotGroups.Models;
using Zenlanix.Global;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools.ShotTree.Models;
using Newtonsoft.Json;
using QuickEye.UIToolkit;
using SegmentAnalytics;
using ShotTree;
using UnityEngine.UIElements;
using UniRx;
using Vector2 = UnityEngine.Vector2;
using Color = UnityEngine.Color;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public class SessionController : UITKComponentBase
    {        
        private PrefabLoaderFactory _prefabLoaderFactory;
        private SessionViewModel _viewModel;
        private PerformanceSession _model;
        
        [Q("Container")]
        private VisualElement _container;

        [Q("Content")]
        private VisualElement _content;
        
        [Q("ExpandButton")]
        private AspectRatioPanel _expandButton;
        
        [Q("ExpandIcon")]
        private VisualElement _expandIcon;

        [Q("ShotGroupsContainer")]
        private VisualElement _shotsContainer;

        [Q("ShotGroupRow")]
        private VisualElement _shotGroupRow;
        
        [Q("DateLabel")]
        private AspectRatioPanel _dateLabel;

        [Q("ShotCount")]
        private Label _shotCount;

        [Q("SessionTitle")]
        private ScalableLabel _sessionTitle;
       
        [Q("ClickableRow")]
        private VisualElement _clickableRow;
        
        [Q("Checkbox")]
        private AspectRatioPanel _checkbox;
        [Q("CheckboxOn")]
        private AspectRatioPanel _checkboxOn;
        [Q("CheckboxOff")]
        private AspectRatioPanel _checkboxOff;

        private Tweener _expandButtonTweener;
        
        /// <summary>
        /// Expand or collapse rotation lasts half a second with linear easing unless instant is
        /// requested.
        /// </summary>
        private float _duration = 0.5f;
        private Ease _ease = Ease.Linear;
        
        private Color _lightFontColorNormal = new Color(0.05f, 0.25f, 0.38f);
        private Color _lightFontColorExpanded = Color.white;
        private Color _darkFontColorNormal = Color.white;

        private Subject<ContextMenuClickModel> _onContextMenuSelectedSubject = new Subject<ContextMenuClickModel>();
        private Subject<TagMenuShowModel> _onTagsMenuSelectedSubject = new Subject<TagMenuShowModel>();
        public IObservable<ContextMenuClickModel> OnContextMenuSelectedObservable => _onContextMenuSelectedSubject.AsObservable();
        public IObservable<TagMenuShowModel> OnTagsMenuSelectedObservable => _onTagsMenuSelectedSubject.AsObservable();

        /// <summary>
        /// Holds this controller's subscriptions; child subscriptions go to each child's own
        /// Disposables instead.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();
        private IShotGroupControllerActionHandler _actionHandler;
 
        public SessionViewModel ViewModel => _viewModel;
        private Subject<ContextMenuClickModel> _onRightClickSubject = new Subject<ContextMenuClickModel>();
        public IObservable<ContextMenuClickModel> OnRightClickObservable => _onRightClickSubject.AsObservable();
        /// <summary>
        /// Children are looked up by ShotGroupId, so at most one controller per group id is kept by
        /// UpdateView.
        /// </summary>
        private HashSet<ShotGroupsController> _shotGroupsControllers = new HashSet<ShotGroupsController>();
        private ILeftMenuDASessionDataSource _dataSource;
        
        public SessionController(SessionViewModel viewModel, VisualElement container, PrefabLoaderFactory prefabLoaderFactory, ILeftMenuDASessionDataSource dataSource, IShotGroupControllerActionHandler sessionGroupActionHandler, Zenlanix.UI.Base.Factory.ShotGroupsControllerFactory shotGroupsControllerFactory) : base(container)
        {
            _viewModel = viewModel;
            _prefabLoaderFactory = prefabLoaderFactory;
            _shotGroupsControllerFactory = shotGroupsControllerFactory;
            _dataSource = dataSource;
            _shotGroupsControllers = new HashSet<ShotGroupsController>();
            _actionHandler = sessionGroupActionHandler;
            
            // Updates are moved onto the main thread because they touch UI elements.
            _viewModel.OnChangeObservable.ObserveOnMainThread().Subscribe(OnViewModelUpdate).AddTo(_disposables);
            // Called after subscribing so any change it emits reaches OnViewModelUpdate.
            _viewModel.SetAsDirty();
            _dataSource.OnActiveShotGroupSetObservable.Subscribe(OnActiveShotGroupChange).AddTo(_disposables);

            _expandButton.OnClickAsObservable(false)
                .Subscribe(_ => ToggleShotGroup())
                .AddTo(_disposables);

            _checkbox.OnClickAsObservable(false)
                .Subscribe(_ => OnToggleComparison())
                .AddTo(_disposables);
        }

        private void OnViewModelUpdate(PerformanceSession model)
        {
            // Null models are ignored, leaving the current view in place.
            if (model is null)
            {
                return;
            }

            if (_viewModel.IsDeleted)
            {
                // Deletion detaches the UI, disposes every child and then this controller, so
                // nothing further renders for this session.
                Container.RemoveFromHierarchy();
                ClearAllControllers();
                Dispose();
                return;
            }

            // Title and date are set from the first non-null model only; later models refresh
            // counts and groups.
            if (_model is null)
            {
                // Created holds a tick count as text; long.Parse throws if it is not numeric.
                var created = new DateTime(long.Parse(model.Created));
                var createdString = FormatTranslatedDate(created);
                _sessionTitle.text = model.Name;
                _dateLabel.Text = createdString;
            }

            _model = model;
            UpdateView();
        }

        private string FormatTranslatedDate(DateTime created)
        {
            // Expects the formatted date to split into month, day and year on spaces; only the
            // month is translated and then given an uppercase first letter, e.g. a translation
            // "march" shows as "March".
            var dateParts = DateTimeHelper.FormatDateTime(created, DateTimeHelper.DATE_FORMAT_MONTH_DAY_YEAR).Split(' ');
            var month = dateParts[0];
            var day = dateParts[1];
            var year = dateParts[2];
            month = LanguageProcessor.GetString(month);
            month = char.ToUpper(month[0]) + month.Substring(1);
            return month + " " + day + " " + year;
        }

        private void ClearAllControllers()
        {
            foreach (var controller in _shotGroupsControllers)
            {
                // The visibility handler is unhooked before disposal so a disposed child cannot
                // recompute comparison.
                controller.OnVisibilityChanged -= UpdateShotGroupsForComparison;
                controller.Dispose();
            }
            _shotGroupsControllers.Clear();
        }
        
        private void UpdateView()
        {
            _shotCount.text = _model.ShotCount.ToString();
            // Starts as a copy of all current children; every child whose group is still in the
            // model is removed from it, so what remains belongs to groups no longer present.
            var oldController = new HashSet<ShotGroupsController>(_shotGroupsControllers);
            foreach (var shotGroup in _model.ShotGroups)
            {
                // With existing groups A and B and a model holding B and C, C gets a new
                // controller, B is kept and A is disposed below.
                var controller = _shotGroupsControllers.FirstOrDefault(controller => controller.ShotGroupId == shotGroup.Id);
                if (controller is null)
                {
                    var instance = _prefabLoaderFactory.CreateUIElement(PrefabConstants.GetFullPath("LeftMenu/ShotGroup/ShotGroupLayout"));
                    var newController = _shotGroupsControllerFactory.Create(instance);
                    _shotGroupsControllers.Add(newController);
                    newController.SetGroupId(shotGroup);
                    // Child events are forwarded straight into this controller's subjects and
                    // unsubscribed when the child is disposed.
                    newController.OnRightClickObservable.Subscribe(_onContextMenuSelectedSubject).AddTo(newController.Disposables);
                    newController.OnTagsMenuSelectedObservable.Subscribe(_onTagsMenuSelectedSubject).AddTo(newController.Disposables);
                    newController.OnVisibilityChanged += UpdateShotGroupsForComparison;

                    // Historical sessions put groups in the collapsible list; other view types add
                    // them directly to the container.
                    if (ViewModel.SessionViewType == SessionViewType.Historical)
                    {
                        _shotsContainer.Add(instance);
                    }
                    else
                    {
                        _container.Add(instance);
                    }
                }
                else
                {
                    oldController.Remove(controller);
                }
            }
            
            foreach (var remaining in oldController)
            {
                _shotGroupsControllers.Remove(remaining);
                remaining.OnVisibilityChanged -= UpdateShotGroupsForComparison;
                remaining.Dispose();
            }

            if (ViewModel.SessionViewType != SessionViewType.Historical)
            {
                // Non-historical views get a transparent background and hide the header row and
                // content, leaving only the group entries.
                _container.SetBackgroundColor(new Color(0, 0, 0), 0f);
                _shotGroupRow.visible = false;
                _shotGroupRow.SetDisplay(false);
                _content.visible = false;
                _content.SetDisplay(false);
            }
            else
            {
                _shotGroupRow.visible = true;
                // The checkbox appears only in compare mode, and then exactly one of the on and
                // off icons matches IsComparable.
                _checkbox.SetDisplay(_viewModel.IsCompareModeOn);
                if (_viewModel.IsCompareModeOn)
                {
                    _checkboxOn.SetDisplay(_viewModel.IsComparable);
                    _checkboxOff.SetDisplay(!_viewModel.IsComparable);
                }
            }
            
            SortActiveToTop();
        }

        private void OnActiveShotGroupChange(ShotGroupViewModel model)
        {
            SortActiveToTop();
        }

        private void SortActiveToTop()
        {
            // Moves the first active group found to index 0 of its parent; because of the break
            // only one moves, and HashSet enumeration order decides which if several are active.
            foreach (var shotGroupController in _shotGroupsControllers.Where(shotGroupsController => shotGroupsController.ShotGroupViewModel.IsActive))
            {
                var parent = ViewModel.SessionViewType == SessionViewType.Historical ? _shotsContainer : _container;
                parent.Insert(0, shotGroupController.Container);
                break;
            }
        }

        private bool _isShowingShotGroups = false;
        private bool _isAnimatingExpand = false;
        private Zenlanix.UI.Base.Factory.ShotGroupsControllerFactory _shotGroupsControllerFactory;
        
        private void ToggleShotGroup()
        {
            // Clicks during an animation are ignored; the flag is cleared when the tween
            // completes.
            if (_isAnimatingExpand)
            {
                return;
            }

            _isAnimatingExpand = true;
            // AnimateOpenOrClosed flips _isShowingShotGroups before the next lines read it, so
            // visibility follows the new state.
            AnimateOpenOrClosed(!_isShowingShotGroups, instant: false);
            _shotsContainer.visible = _isShowingShotGroups;
            _shotsContainer.SetDisplay(_isShowingShotGroups);
        }

        private void AnimateOpenOrClosed(bool toOpen, bool instant = false)
        {
            if (toOpen)
            {
                _isShowingShotGroups = true;
                // Rotation is reset to the start angle before tweening so the arrow animates from
                // a known position; opening tweens to 90.
                _expandButton.Rotation(0);
                _expandButton.RotateToAndSetInteractivity(90, true, ref _expandButtonTweener, (instant) ? 0 : _duration, _ease);
                _expandButtonTweener.OnComplete(() => _isAnimatingExpand = false);
                return;
            }

            _isShowingShotGroups = false;
            _expandButton.Rotation(90);
            // Closing starts from 90 and passes -90 to the tween helper.
            _expandButton.RotateToAndSetInteractivity(-90, true, ref _expandButtonTweener, (instant) ? 0 : _duration, _ease);
            _expandButtonTweener.OnComplete(() => _isAnimatingExpand = false);
        }

        private void OnToggleComparison()
        {
            // The checkbox inverts the session's current comparison state and hands it to the
            // action handler.
            var isComparable = !_viewModel.IsComparable;
            SetToggleComparison(isComparable);
        }

        private void UpdateShotGroupsForComparison()
        {
            // The session counts as comparable if any child group is; with no children it is
            // false.
            var isComparable = false;
            foreach (var sessionView in _shotGroupsControllers)
            {
                if (sessionView.ShotGroupViewModel.IsComparable)
                {
                    isComparable = true;
                    break;
                }
            }

            SetToggleComparison(isComparable);
        }

        private void SetToggleComparison(bool isComparable)
        {
            _actionHandler.EnableSessionComparison(_viewModel, isComparable);
        }
    }
}
