/*
 * Drives one session row of a Unity tree view and the shot-group rows beneath it. Initialize
 * checks the model and event container types and attaches handlers to the two toggles, the global
 * tracer and resize events, the container's comparison and tree-expansion events, and
 * right-clicks. It then starts a coroutine that builds a child view model per shot group over
 * several frames and applies the current compare mode to them. Comparison selection on this row
 * cascades to every child shot-group view model. OnDestroy removes the same handlers, and a
 * right-click opens an unload menu for the session.
 */
using Zenlanix.EventSystem;

namespace Zenlanix.PathTree.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DataStructures.Shot;
    using Zenlanix.PathTree.EventContainers;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUIExtensions;
    using UnityEngine.Events;

    public class SessionNodeController : NodeController
    {
        // Prefab stuff
        [SerializeField] private Toggle toggleComparison;
        [SerializeField] private Toggle toggleCaret;

        // Session
        private SessionNodeViewModel sessionNodeViewModel;

        //other stuff
        private ShotGroupNodeEventContainer mainEventContainer;

        // input from user
        [SerializeField] private MouseInputHandler mouseInputHandler;

        // unload Popup
        [SerializeField] private GameObject unloadMenu;
        [SerializeField] private Image background;
        [SerializeField] private Image border;
        /// <summary>
        /// Copied from OnToggleTracersEvent.CompareMode in Initialize and replaced by
        /// ToggleGroupTracers; WaitInsertChildren reads it to choose which compare mode the new
        /// children get.
        /// </summary>
        private bool groupTracerMode;
        /// <summary>
        /// Set from outside through SetSelectionHoverState; while true, a comparison toggle change
        /// is also recorded as a user selection on the view model.
        /// </summary>
        private bool userComparisonHover;

        /// <summary>
        /// The casts run before Subscribe, so a model or container of the wrong type throws
        /// InvalidCastException before any handler is attached.
        /// </summary>
        public override void Initialize(NodeViewModel model, Transform childNodesParent, EventContainer eventContainer)
        {
            base.Initialize(model, childNodesParent,eventContainer);

            this.sessionNodeViewModel = model as SessionNodeViewModel;
            if (this.sessionNodeViewModel == null)
                throw new InvalidCastException("model could not be cast to SessionNodeViewModel");

            this.mainEventContainer = eventContainer as ShotGroupNodeEventContainer;
            if (this.mainEventContainer == null)
                throw new InvalidCastException("model could not be cast to ShotGroupNodeEventContainer");

            // Subscribe gets the inherited eventContainer field, not the local cast; the cast
            // above only enforces that the container is a ShotGroupNodeEventContainer.
            this.Subscribe(this.toggleCaret, this.toggleComparison, this.eventContainer);
            // The compare mode is read once here; later changes arrive through HandleCompareMode,
            // which is subscribed to the same event.
            this.groupTracerMode = EventManager.Instance.GetEvent<OnToggleTracersEvent>().CompareMode;
            HandleExpansion(EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded, false);
            
            // Children are built in a coroutine, so they appear only after this frame ends, not
            // during Initialize.
            StartCoroutine(this.WaitInsertChildren());
        }

        private void OnDestroy()
        {
            this.Unsubscribe(this.toggleCaret, this.toggleComparison, this.eventContainer);
        }

        private void HandleExpansion(bool expand, bool inMotion)
        {
        }

        private IEnumerator WaitInsertChildren()
        {
            yield return new WaitForEndOfFrame();
            // create viewmodel for children
            foreach (ShotGroup shotG in this.sessionNodeViewModel.Session.ShotGroups)
            {
                // Each shot group gets a view model parented to this session's view model and
                // built with the child game-object factory.
                ShotGroupNodeViewModel shotGroupNodeVM = new ShotGroupNodeViewModel(this.sessionNodeViewModel, shotG, this.childNodeGameObjectFactory, true);
                // Inserting at index 0 reverses the order: groups A, B, C end up as children C, B,
                // A.
                this.sessionNodeViewModel.InsertChild(shotGroupNodeVM, 0); //Insert first
            }

            // Invoking onValueChanged calls the listeners directly, here SetNodeExpansion, without
            // setting the toggle's isOn. With zero groups, false goes to SetNodeExpansion, which
            // forces the caret on and returns.
            if (this.sessionNodeViewModel.Session.ShotGroups.Count != 0)
                this.toggleCaret.onValueChanged?.Invoke(true);
            else
                this.toggleCaret.onValueChanged?.Invoke(false);

            yield return new WaitForEndOfFrame();

            // HandleCompareMode shows or hides the comparison toggle and cascades selection to the
            // children. After one more frame, SetCompareMode is pushed to every child group with
            // updateAnyway set.
            if (groupTracerMode)
            {
                this.HandleCompareMode(true);
                yield return new WaitForEndOfFrame();
                this.SelectDeselectChildrenActiveGroup(true,true);
            }

            else
            {
                this.HandleCompareMode(false);
                yield return new WaitForEndOfFrame();
                this.SelectDeselectChildrenActiveGroup(false,true);
            }
        }

        /// <summary>
        /// Only children that are ShotGroupNodeViewModel are touched; any other child type is
        /// skipped.
        /// </summary>
        private void SelectDeselectChildren(bool isOn, bool updateAnyway = false)
        {
            foreach (Node node in this.sessionNodeViewModel.Children)
                if (node is ShotGroupNodeViewModel)
                    ((ShotGroupNodeViewModel)node).SetSelectForComparison(isOn, updateAnyway: updateAnyway);
        }

        /// <summary>
        /// Same walk as SelectDeselectChildren, but it sets each group's compare mode instead of
        /// its comparison selection.
        /// </summary>
        private void SelectDeselectChildrenActiveGroup(bool isOn,bool updateAnyway = false)
        {
            foreach (Node node in this.sessionNodeViewModel.Children)
                if (node is ShotGroupNodeViewModel)
                    ((ShotGroupNodeViewModel)node).SetCompareMode(isOn, updateAnyway: updateAnyway);
        }

        /// <summary>
        /// Subscribe to all events.
        /// </summary>
        /// <param name="toggleCaret">Expansion of the node.</param>
        /// <param name="toggleComparison">Node selection.</param>
        /// <param name="shotGroupNodeEventContainer">Event container that stores all the links to other elements of the tree.</param>
        private void Subscribe(Toggle toggleCaret, Toggle toggleComparison, EventContainer shotGroupNodeEventContainer)
        {
            // subscribe to UI events
            toggleCaret.onValueChanged.AddListener(this.SetNodeExpansion);
            toggleComparison.onValueChanged.AddListener(this.SetSelectForComparison);
            // These are global EventManager events, so Unsubscribe must remove the same method
            // groups or a destroyed row would keep receiving them.
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += this.HandleCompareMode;
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += HandleExpansion;

            // subscribe to other events
            shotGroupNodeEventContainer.SubscribeToOnComparisonOfShotGroups(this.HandleOnComparisonOfShotGroups);
            shotGroupNodeEventContainer.SubscribeToOnShotTreeExpansion(this.HandleShotTreeExpansion);
            
            // A right-click on this row opens the unload menu.
            this.mouseInputHandler.OnRightClick += this.HandleRightClick;
        }

        /// <summary>
        /// Unsubscribe to all events.
        /// </summary>
        /// <param name="toggleCaret">Expansion of the node.</param>
        /// <param name="toggleComparison">Node selection.</param>
        /// <param name="shotGroupNodeEventContainer">Event container that stores all the links to other elements of the tree.</param>
        private void Unsubscribe(Toggle toggleCaret, Toggle toggleComparison, EventContainer shotGroupNodeEventContainer)
        {
            // unsubscribe to UI events
            toggleCaret.onValueChanged.RemoveListener(this.SetNodeExpansion);
            toggleComparison.onValueChanged.RemoveListener(this.SetSelectForComparison);
            // Delegate removal matches on target and method, so these lines must name exactly the
            // handlers that Subscribe added.
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= this.HandleCompareMode;
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= HandleExpansion;
            // unsubscribe to other events
            shotGroupNodeEventContainer.UnsubscribeToOnComparisonOfShotGroups(this.HandleOnComparisonOfShotGroups);
            shotGroupNodeEventContainer.UnsubscribeToOnShotTreeExpansion(this.HandleShotTreeExpansion);
            this.mouseInputHandler.OnRightClick -= this.HandleRightClick;
        }

        /// <summary>
        /// Each child shot-group node gets a ShotGroupNodeEventContainer built from this node's
        /// container and view model.
        /// </summary>
        protected override EventContainer ConstructChildEventContainer()
        {
            return new ShotGroupNodeEventContainer(this.eventContainer, this.nodeViewModel);
        }

        #region Event handling

        private void HandleShotTreeExpansion(bool expand, bool inMotion)
        {
            this.sessionNodeViewModel.SetShotTreeExpansion(expand, inMotion);
        }

        /// <summary>
        /// The comparison arguments are ignored; any comparison change refreshes the whole session
        /// view model.
        /// </summary>
        private void HandleOnComparisonOfShotGroups(DataStructures.Shot.ShotGroupDataModel.ShotGroupsForComparison args)
        {
            this.sessionNodeViewModel.UpdateSession();
        }

        /// <summary>
        /// Runs on user clicks and also when HandleCompareMode invokes the toggle's listeners. The
        /// hover flag decides whether the change also counts as a user selection. The value then
        /// cascades to the children with updateAnyway left false.
        /// </summary>
        private void SetSelectForComparison(bool isSelectedForComparison)
        {
            if (this.userComparisonHover)
            {
                this.sessionNodeViewModel.SetSelectionFromUser(isSelectedForComparison);
            }

           
            this.sessionNodeViewModel.SetSelectForComparison(isSelectedForComparison);
            this.SelectDeselectChildren(isSelectedForComparison);
        }

        /// <summary>
        /// With zero shot groups the caret is pinned on; turning it off sets it back to true, and
        /// the nested call returns at once because the count is still zero.
        /// </summary>
        private void SetNodeExpansion(bool isExpanded)
        {
            //If the session has no shotGroups, disable the caret and leave it always expanded
            if (this.sessionNodeViewModel.Session.ShotGroups.Count == 0)
            {
                this.toggleCaret.isOn = true;
                return;
            }

            if (isExpanded)
            {
                // When expansion is refused and the node was not expanded, isOn is set back to
                // false. That change fires this method again with false.
                if (this.nodeViewModel.CanExpand())
                    this.sessionNodeViewModel.Expand();
                //in the case that we can't expand and the node wasn't expanded before turn the toggle off
                else if (!this.nodeViewModel.Expanded)
                    this.toggleCaret.isOn = false; // call again because we cannot expand yet or the node did not expand
            }
            else
            {
                // The mirror case: a refused collapse on an expanded node puts the caret back on,
                // which fires this method again with true.
                if (this.nodeViewModel.CanCollapse())
                    this.sessionNodeViewModel.Collapse();
                //in the case that we can't collapse and it was expanded before turn toggle caret ongoing
                else if (this.nodeViewModel.Expanded)
                    this.toggleCaret.isOn = true;
            }
        }

        #endregion

        /// <summary>
        /// Changes go through toggleComparison.isOn, so SetSelectForComparison and its cascade to
        /// the children run only when the toggle's value actually changes.
        /// </summary>
        public void ToggleGroupTracers(bool isOn)
        {
            this.groupTracerMode = isOn;

            // With tracers off, the toggle is cleared only when both the view model and the toggle
            // are selected.
            if (!this.groupTracerMode)
            {
                //Not idea, don't want to put actual session logic here, but it works
                if (this.sessionNodeViewModel.IsSelectedForComparison && this.toggleComparison.isOn)
                    this.toggleComparison.isOn = false;
            }
            else
            {
                // With tracers on, the toggle is switched on only when the view model has a
                // session.
                if (this.sessionNodeViewModel.Session != null)
                {
                    this.toggleComparison.isOn = true;
                }
            }
        }

        #region RightClickPopUp
        private void HandleRightClick()
        {
            OpenUnloadMenu();
        }

        private void OpenUnloadMenu()
        {
            // The menu is created as a child of this row, and SetAsLastSibling makes it draw above
            // the row's other children.
            GameObject gameObject = Instantiate(unloadMenu, transform);
            gameObject.transform.SetAsLastSibling();
            var getUnloadMenu=gameObject.GetComponent<UnloadMenu>();
            getUnloadMenu.Initialize(sessionNodeViewModel.Session);
            // The localPosition assignment comes last and wins, so the menu sits at this row's
            // origin.
            gameObject.transform.position = Vector3.zero;
            gameObject.transform.localPosition = Vector3.zero;

        }
        #endregion

        /// <summary>
        /// Also subscribed to OnToggleTracersEvent. Invoke bypasses the toggle's isOn, so
        /// SetSelectForComparison(isCompare) and its cascade run even when the toggle already holds
        /// that value.
        /// </summary>
        private void HandleCompareMode(bool isCompare)
        {
            this.toggleComparison.gameObject.SetActive(isCompare);
            sessionNodeViewModel.ComparisonToggleShown = isCompare;
            this.toggleComparison.onValueChanged?.Invoke(isCompare);
        }


        /// <summary>
        /// Called from outside this class to report whether the pointer is over the comparison
        /// toggle.
        /// </summary>
        public void SetSelectionHoverState(bool hover)
        {
            this.userComparisonHover = hover;
        }
    }
}
