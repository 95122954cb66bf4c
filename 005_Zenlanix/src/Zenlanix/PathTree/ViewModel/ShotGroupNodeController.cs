/*
 * Controls one shot-group row in the Unity tree, with a DataSystemFacade injected by Zenject.
 * Initialize checks the model and container types, subscribes to toggle, container, ShotGroup
 * property and global tracer events, and starts a coroutine that builds child shot view models
 * when the group has shots. A list of child ShotNodeControllers is kept beside the view model
 * children; it is used to check which shots are enabled and to push selection down to them.
 * Shot-created and shot-deleted events are queued onto UnityMainThreadDispatcher before they touch
 * the tree. An empty group is removed and deleted when it is not the active group.
 */
namespace Zenlanix.PathTree.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DataStructures.Shot;
    using DataSystem;
    using EventContainers;
    using EventSystem;
    using Extensions;
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUIExtensions;
    using UnityEngine.Events;
    using UnitDisplay;
    using System.ComponentModel;
    using Zenject;

    public class ShotGroupNodeController : NodeController
    {
        #region Injected fields
        /// <summary>
        /// Stays null until Initialize casts it; Unsubscribe checks for null so that OnDestroy
        /// after a failed Initialize skips the container calls.
        /// </summary>
        private ShotGroupNodeEventContainer _shotGroupNodeEventContainer;
        /// <summary>
        /// Filled by AddNodeToTheList and shrunk in HandleOnShotDeleted.
        /// HandleOnComparisonOfShotGroups and the selection methods walk it, so it holds only
        /// children whose game object carries a ShotNodeController.
        /// </summary>
        private List<ShotNodeController> _shotNodeControllerList = new List<ShotNodeController>();
        private ShotGroupNodeViewModel _shotGroupNodeViewModel;
        #endregion

        #region SerializedFields
        [SerializeField] private Toggle _toggleComparison;
        [SerializeField] private Toggle _toggleCaret;
        [SerializeField] private Toggle _toggleQuickSelect;
        #endregion

        #region FlagFields
        private bool _userComparisonHover;
        /// <summary>
        /// Starts from OnToggleTracersEvent.CompareMode and is updated by ToggleGroupTracers. While
        /// false, several handlers clear the group's comparison selection instead of setting it.
        /// </summary>
        private bool _compareMode;
        #endregion
        #region Utilities
        private DataSystemFacade _dataSystemFacade;
        #endregion

        #region Initialization
        /// <summary>
        /// Subscribe and WaitRecoverShots pass this facade along, so they rely on this injection
        /// having happened before Initialize.
        /// </summary>
        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            this._dataSystemFacade = dataSystemFacade;
        }

        /// <summary>
        /// Runs in the editor when serialized values change and passes the three toggle references
        /// to HandleNullChecks.
        /// </summary>
        private void OnValidate()
        {
            //Check if the prefab is properly assigned 
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { this._toggleComparison, this._toggleCaret, this._toggleQuickSelect });
        }
        /// <summary>
        /// The ToggleGroupTracers subscription is made in Initialize rather than in Subscribe, so
        /// it is removed here on its own.
        /// </summary>
        private void OnDestroy()
        {
            this.Unsubscribe(this._toggleCaret, this._toggleComparison, this._toggleQuickSelect, this._shotGroupNodeEventContainer);
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= ToggleGroupTracers;
        }
        public override void Initialize(NodeViewModel model, Transform childNodesParent, EventContainer eventContainer)
        {
            base.Initialize(model, childNodesParent, eventContainer);

            this._shotGroupNodeViewModel = model as ShotGroupNodeViewModel;
            if (this._shotGroupNodeViewModel == null)
            {
                throw new InvalidCastException("model could not be cast to ShotGroupNodeViewModel");
            }

            this._shotGroupNodeEventContainer = eventContainer as ShotGroupNodeEventContainer;
            if (this._shotGroupNodeEventContainer == null)
            {
                throw new InvalidCastException("model could not be cast to ShotGroupNodeEventContainer");
            }

            this.Subscribe(this._toggleCaret, this._toggleComparison, this._toggleQuickSelect, this._shotGroupNodeEventContainer);

            // The row starts with the container's current shot parameter; later changes arrive
            // through SetShotParameter.
            this._shotGroupNodeViewModel.SetShotParameter(eventContainer.currentShotParameter);

            //turn the expand toggle caret on when initialized if we don't have any shots
            if (this._shotGroupNodeViewModel.ShotGroup.Shots.Count == 0)
            {
                this._toggleCaret.isOn = true;
            }

            this._compareMode = EventManager.Instance.GetEvent<OnToggleTracersEvent>().CompareMode;
            
            // The same global event also reaches HandleComparisonModeChange through Subscribe, so
            // both handlers run on each tracer toggle.
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += ToggleGroupTracers;

            // The coroutine runs only when the group has shots; an empty group gets no child rows.
            if (this._shotGroupNodeViewModel.ShotGroup.Shots.Count > 0)
                this.StartCoroutine(this.WaitRecoverShots());
        }

        /// <summary>
        /// Stores the flag read by the comparison and new-shot handlers, and forwards the mode to
        /// the view model.
        /// </summary>
        public void ToggleGroupTracers(bool isOn)
        {
            this._compareMode = isOn;
            this._shotGroupNodeViewModel.SetCompareMode(isOn);
        }

        public void SetSelectionHoverState(bool hover)
        {
            this._userComparisonHover = hover;
        }

        private IEnumerator WaitRecoverShots()
        {
            // Children are built only after the frame in which Initialize ran has finished.
            yield return new WaitForEndOfFrame();

            _dataSystemFacade.GetActiveShot();

            // create viewmodel for children
            foreach (var shot in this._shotGroupNodeViewModel.ShotGroup.Shots)
            {
                // Inserting each shot at index 0 while the list appends gives opposite orders:
                // shots s1, s2, s3 become view model children s3, s2, s1, but list entries s1, s2,
                // s3.
                ShotNodeViewModel shotNodeViewModel = new ShotNodeViewModel(this._shotGroupNodeViewModel, shot, this.childNodeGameObjectFactory, _dataSystemFacade);
                this._shotGroupNodeViewModel.InsertChild(shotNodeViewModel, 0); //Insert first
                this.AddNodeToTheList(shotNodeViewModel);
            }

            //Always expand at initialization
            if (this._shotGroupNodeViewModel.ShotGroup.Shots.Count != 0)
                this._toggleCaret.isOn = true;

            yield return null;
        }
        #endregion

        #region Subscriptions

        /// <summary>
        /// Subscribe to all events.
        /// </summary>
        /// <param name="toggleCaret">Expansion of the node.</param>
        /// <param name="toggleComparison">Node selection.</param>
        /// <param name="toggleQuickSelect">Quick selector.</param>
        /// <param name="shotGroupNodeEventContainer">Event container that stores all the links to other elements of the tree.</param>
        private void Subscribe(
            Toggle toggleCaret,
            Toggle toggleComparison,
            Toggle toggleQuickSelect,
            ShotGroupNodeEventContainer shotGroupNodeEventContainer)
        {

            // subscribe to UI events
            toggleCaret.onValueChanged.AddListener(this.SetNodeExpansion);
            toggleComparison.onValueChanged.AddListener(this.SetSelectForComparison);
            toggleQuickSelect.onValueChanged.AddListener(this.SetQuickSelect);

            // subscribe to other events
            shotGroupNodeEventContainer.SubscribeToOnParentCollapse(this.HandleParentCollapse);
            shotGroupNodeEventContainer.SubscribeToOnParentExpand(this.HandleParentExpand);
            // The active-change and shot created or deleted subscriptions also take the facade, so
            // Unsubscribe passes it again when removing them.
            shotGroupNodeEventContainer.SubscribeToOnActiveChange(this.HandleOnActiveManagerChange, this._dataSystemFacade);
            shotGroupNodeEventContainer.SubscribeToOnShotParameterChange(this.SetShotParameter);
            shotGroupNodeEventContainer.SubscribeToOnShotUpdated(this.HandleOnShotUpdated);
            shotGroupNodeEventContainer.SubscribeToOnComparisonOfShotGroups(this.HandleOnComparisonOfShotGroups);
            // These two events are raised off the main thread; their handlers only queue the real
            // work onto the main-thread dispatcher.
            shotGroupNodeEventContainer.SubscribeToOnShotDeleted_SecondaryThread(this.HandleOnShotDeletedThreadSafe, this._dataSystemFacade);
            shotGroupNodeEventContainer.SubscribeToOnShotCreated_SecondaryThread(this.HandleOnNewShotThreadSafe, this._dataSystemFacade);
            shotGroupNodeEventContainer.SubscribeToOnShotTreeExpansion(this.HandleShotTreeExpansion);
            // Listens to property changes on the group model itself; HandleShotGroupPropertyChange
            // reacts to Enabled and Color.
            this._shotGroupNodeViewModel.ShotGroup.PropertyChanged += this.HandleShotGroupPropertyChange;
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += HandleComparisonModeChange;
        }

        /// <summary>
        /// Unsubscribe to all events.
        /// </summary>
        /// <param name="toggleCaret">Expansion of the node.</param>
        /// <param name="toggleComparison">Node selection.</param>
        /// <param name="toggleQuickSelect">Quick selector.</param>
        /// <param name="shotGroupNodeEventContainer">Event container that stores all the links to other elements of the tree.</param>
        private void Unsubscribe(
            Toggle toggleCaret,
            Toggle toggleComparison,
            Toggle toggleQuickSelect,
            ShotGroupNodeEventContainer shotGroupNodeEventContainer)
        {
            // unsubscribe to UI events
            toggleCaret.onValueChanged.RemoveListener(this.SetNodeExpansion);
            toggleComparison.onValueChanged.RemoveListener(this.SetSelectForComparison);
            toggleQuickSelect.onValueChanged.RemoveListener(this.SetQuickSelect);

            // The null checks let OnDestroy run after Initialize threw before the casts or before
            // Subscribe. Removing UI listeners that were never added does nothing.
            if (shotGroupNodeEventContainer != null)
            {
                // unsubscribe to other events
                shotGroupNodeEventContainer.UnsubscribeToOnParentCollapse(this.HandleParentCollapse);
                shotGroupNodeEventContainer.UnsubscribeToOnParentExpand(this.HandleParentExpand);
                shotGroupNodeEventContainer.UnsubscribeToOnActiveChange(this.HandleOnActiveManagerChange, this._dataSystemFacade);
                shotGroupNodeEventContainer.UnsubscribeToOnShotParameterChange(this.SetShotParameter);
                shotGroupNodeEventContainer.UnsubscribeToOnShotUpdated(this.HandleOnShotUpdated);
                shotGroupNodeEventContainer.UnsubscribeToOnComparisonOfShotGroups(this.HandleOnComparisonOfShotGroups);
                shotGroupNodeEventContainer.UnsubscribeToOnShotDeleted_SecondaryThread(this.HandleOnShotDeletedThreadSafe, this._dataSystemFacade);
                shotGroupNodeEventContainer.UnsubscribeToOnShotCreated_SecondaryThread(this.HandleOnNewShotThreadSafe, this._dataSystemFacade);
                shotGroupNodeEventContainer.UnsubscribeToOnShotTreeExpansion(this.HandleShotTreeExpansion);
            }
            
            if (this._shotGroupNodeViewModel != null)
            {
                this._shotGroupNodeViewModel.ShotGroup.PropertyChanged -= this.HandleShotGroupPropertyChange;
            }
            
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= HandleComparisonModeChange;
        }

        /// <summary>
        /// Each child shot node gets a ShotNodeEventContainer built from this node's container and
        /// view model.
        /// </summary>
        protected override EventContainer ConstructChildEventContainer()
        {
            return new ShotNodeEventContainer(this.eventContainer, this.nodeViewModel);
        }
        #endregion

        #region event handling
        /// <summary>
        /// Expanding the parent shows this row.
        /// </summary>
        private void HandleParentExpand(object sender, EventArgs args)
        {
            this._shotGroupNodeViewModel.Show();
        }

        /// <summary>
        /// Collapsing the parent hides this row.
        /// </summary>
        private void HandleParentCollapse(object sender, EventArgs args)
        {
            this._shotGroupNodeViewModel.Hide();
        }

        /// <summary>
        /// Refreshes the group, then counts the group as all disabled unless some child controller
        /// reports an enabled shot; an empty list counts as all disabled. Only in compare mode is
        /// the comparison toggle then set to match.
        /// </summary>
        private void HandleOnComparisonOfShotGroups(DataStructures.Shot.ShotGroupDataModel.ShotGroupsForComparison args)
        {
            this._shotGroupNodeViewModel.UpdateShotGroup();
            bool allDisabled = true;
            for (int i = 0; i < this._shotNodeControllerList.Count; i++)
            {
                if (this._shotNodeControllerList[i].IsShotEnabled())
                    allDisabled = false;
            }

            if (!_compareMode)
                return;

            if (allDisabled)
                this._toggleComparison.isOn = false;
            else
                this._toggleComparison.isOn = true;
        }

        /// <summary>
        /// Only changes triggered by a ShotGroup matter; this row becomes active exactly when it
        /// holds the active group.
        /// </summary>
        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
            if (args.TriggeredBy == typeof(ShotGroup))
            {
                this.SetActiveGroup((args.ActiveShotGroup == this._shotGroupNodeViewModel.ShotGroup));
            }
        }

        /// <summary>
        /// Unity objects are touched only on the main thread, so the work is queued and done later
        /// by HandleOnNewShot.
        /// </summary>
        private void HandleOnNewShotThreadSafe(object sender, PerformanceShot newShot)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => { this.HandleOnNewShot(sender, newShot); });
        }
        private void HandleOnNewShot(object sender, PerformanceShot newShot)
        {
            // This is to fix bug where a user saves a session with a single quick selected shot in it then return. 
            // Upon quitting the session all the shots are deactivated, then on return all the shots are activated.
            if (this._shotGroupNodeViewModel.IsQuickSelected)
            {
                this._shotGroupNodeViewModel.SetQuickSelect(false);
            }

            // Only the active group adds a row for the new shot. It is inserted at index 0, so the
            // newest shot is listed first.
            if (this._shotGroupNodeViewModel.IsActiveGroup)
            {
                if (this._toggleCaret.isOn)
                {
                    // The caret is reset without firing SetNodeExpansion, so the later isOn = true
                    // is a real change that fires it and expands the row to show the new child.
                    this._toggleCaret.SetIsOnWithoutNotify(false);
                }

                ShotNodeViewModel newShotNodeViewModel = new ShotNodeViewModel(this._shotGroupNodeViewModel, newShot, this.childNodeGameObjectFactory,_dataSystemFacade);

                this._shotGroupNodeViewModel.InsertChild(newShotNodeViewModel, 0); //Insert first
                this.AddNodeToTheList(newShotNodeViewModel);
                if (this._shotGroupNodeViewModel.CanExpand() && !this._toggleCaret.isOn)
                    this._toggleCaret.isOn = true;

                // The new child starts with the group's current shot-tree expansion, applied with
                // inMotion false.
                newShotNodeViewModel.NotifyShotTreeExpansion(this._shotGroupNodeViewModel.IsShotTreeExpanded, false);
                // Outside compare mode, a new shot clears the group's comparison selection in both
                // branches.
                if(!_compareMode)
                {
                    if (this._shotGroupNodeViewModel.IsSelectedForComparison && this._toggleComparison.isOn)
                        this._toggleComparison.isOn = false;
                }
               
            }
            else
            {
                if (this._shotGroupNodeViewModel.CanCollapse() && !this._toggleCaret.isOn)
                    this._toggleCaret.isOn = false;
                if (!_compareMode)
                {
                    if (this._shotGroupNodeViewModel.IsSelectedForComparison && this._toggleComparison.isOn)
                        this._toggleComparison.isOn = false;
                }
                if (this._shotGroupNodeViewModel.ShotGroup.Shots.Contains(newShot))
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                     
                    });
                }
            }

            // The comparison system is recalculated after every new shot, whichever branch ran.
            ServiceLocator.Instance.ComparisonSystem.Recalculate();
        }

        /// <summary>
        /// Same main-thread queuing as HandleOnNewShotThreadSafe.
        /// </summary>
        private void HandleOnShotDeletedThreadSafe(PerformanceShot shot, ShotGroup group)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => { this.HandleOnShotDeleted(shot, group); });
        }
        /// <summary>
        /// Acts only on a non-null shot from this row's own group. It drops the child controller
        /// from the list, then removes the child view model, and logs an error if RemoveChild
        /// returns null.
        /// </summary>
        private void HandleOnShotDeleted(PerformanceShot shot, ShotGroup shotGroup)
        {
            if (shot != null)
            {
                if (shotGroup.Equals(this._shotGroupNodeViewModel.ShotGroup))
                {
                    ShotNodeViewModel removedNode = this._shotGroupNodeViewModel.FindChild(shot) as ShotNodeViewModel;
                    if (removedNode != null)
                    {
                        this._shotNodeControllerList.Remove(removedNode.GetGameObject().GetComponent<ShotNodeController>());
                        if (this._shotGroupNodeViewModel.RemoveChild(shot) == null)
                            Tools.Logger.LogError("removedNode was null!");
                    }

                    // Example: deleting the last shot of an inactive group removes the row and
                    // deletes the group, but the active group stays even when it is empty.
                    ShotGroup active = this._dataSystemFacade.GetActiveShotGroup();
                    if (shotGroup.Shots.Count == 0 && !shotGroup.Equals(active))
                    {
                        this._shotGroupNodeViewModel.Parent.RemoveChild(shotGroup);
                        this._dataSystemFacade.DeleteShotGroup(shotGroup);
                    }

                    // The comparison is recalculated whenever the deleted shot came from this
                    // group, whether or not a child node was found.
                    ServiceLocator.Instance.ComparisonSystem.Recalculate();
                }
            }
        }

        /// <summary>
        /// Enabled is mirrored into the comparison toggle, which fires SetSelectForComparison when
        /// the value changes. Color refreshes the view model, and all other properties are ignored.
        /// </summary>
        private void HandleShotGroupPropertyChange(object sender, PropertyChangedEventArgs property)
        {
            switch (property.PropertyName)
            {
                case nameof(ShotGroup.Enabled):
                    this._toggleComparison.isOn = this._shotGroupNodeViewModel.ShotGroup.Enabled;
                    break;
                case nameof(ShotGroup.Color):
                    this._shotGroupNodeViewModel.UpdateShotGroup();
                    break;
            }
            
        }

        /// <summary>
        /// Only updates to shots in this group refresh it.
        /// </summary>
        private void HandleOnShotUpdated(PerformanceShot shot)
        {
            if (this._shotGroupNodeViewModel.ShotGroup.Shots.Contains(shot))
            {
                this._shotGroupNodeViewModel.UpdateShotGroup();
            }
        }

        private void HandleShotTreeExpansion(bool expand, bool inMotion)
        {
            this._shotGroupNodeViewModel.SetShotTreeExpansion(expand, inMotion);
        }

        /// <summary>
        /// Compare mode is passed with a second argument of true, but nothing is applied while
        /// LineRenderingSystem.GeneratingReport is true.
        /// </summary>
        private void HandleComparisonModeChange(bool compareMode)
        {
            if(!LineRenderingSystem.GeneratingReport)
                this._shotGroupNodeViewModel.SetCompareMode(compareMode, true);
        }
        #endregion
        #region UI event handling
        private void SetQuickSelect(bool isQuickSelected)
        {
            this._shotGroupNodeViewModel.SetQuickSelect(isQuickSelected);

        }
        private void SetShotParameter(ShotParameter shotParameter)
        {
            this._shotGroupNodeViewModel.SetShotParameter(shotParameter);
        }

        /// <summary>
        /// The early return keeps repeated active-change events from redoing the work. Activation
        /// also turns the caret on, which expands the row.
        /// </summary>
        private void SetActiveGroup(bool isActiveGroup)
        {
            if (this._shotGroupNodeViewModel.IsActiveGroup == isActiveGroup)
                return;

            this._shotGroupNodeViewModel.SetActiveGroup(isActiveGroup);

            if (isActiveGroup && !this._toggleCaret.isOn)
                this._toggleCaret.isOn = true;

            // Only the last child gets isLastChild: with three siblings, index 2 equals 3 - 1. A
            // FindChildIndex result of -1 also gives false.
            bool isLastChild = this._shotGroupNodeViewModel.Parent.FindChildIndex(this._shotGroupNodeViewModel) == new List<Node>(this._shotGroupNodeViewModel.Parent.Children).Count - 1;
            this._shotGroupNodeViewModel.SetShadow(isLastChild);

            ShotGroup shotGroup = this._shotGroupNodeViewModel.ShotGroup;
            // On deactivation, an empty group is removed from its parent, deleted through the
            // facade and its view model destroyed. Otherwise its comparison selection is cleared
            // outside compare mode.
            if (!isActiveGroup)
            {
                int numGroups = shotGroup.Session.ShotGroups.Count;
                if (shotGroup.Shots.Count == 0)
                {
                    this._shotGroupNodeViewModel.Parent.RemoveChild(shotGroup);
                    this._dataSystemFacade.DeleteShotGroup(shotGroup);
                    this._shotGroupNodeViewModel.Destroy();
                }
                else
                {
                    // we don't want a group to be independently highlighted for comparison
                    if (this._shotGroupNodeViewModel.IsSelectedForComparison && !_compareMode && this._toggleComparison.isOn)
                        this._toggleComparison.isOn = false;
                }
            }
        }

        /// <summary>
        /// When the group is deselected, every selected child shot also has its selection toggle
        /// cleared.
        /// </summary>
        private void SetSelectForComparison(bool isSelectedForComparison)
        {
            if (this._userComparisonHover)//this happens to "false" if the user's mouse is away while a different type of comparison is being processed 
            {
                this.SetSelectionByUser(isSelectedForComparison);
            }
            
            this._shotGroupNodeViewModel.SetSelectForComparison(isSelectedForComparison);
            if (isSelectedForComparison == false)
            {
                //This is to make sure visibility for shots doesn't get stuck when the group was selected for comparison and then deselected
                for (int i = 0; i < this._shotNodeControllerList.Count; i++)
                {
                    ShotNodeController shotNode = this._shotNodeControllerList[i];
                    if(shotNode.IsSelected)
                        shotNode.SetSelectionToggle(isToggleSelected: false);
                }
            }
        }

        /// <summary>
        /// Records the user's choice on the group and enables or disables every shot in the
        /// controller list to match.
        /// </summary>
        private void SetSelectionByUser(bool selection)
        {
            this._shotGroupNodeViewModel.SetSelectionFromUser(selection);
            for (int i = 0; i < this._shotNodeControllerList.Count; i++)
            {
                this._shotNodeControllerList[i].EnableShot(selection);
            }
        }
        /// <summary>
        /// With zero shots the caret is pinned on. Refused expand or collapse requests put the
        /// toggle back, which fires this method again with the restored value.
        /// </summary>
        private void SetNodeExpansion(bool isExpanded)
        {
            //If the shot group has no shots, disable the cary and leave it always expanded
            if (this._shotGroupNodeViewModel.ShotGroup.Shots.Count == 0)
            {
                this._toggleCaret.isOn = true;
                return;
            }

            if (isExpanded)
            {
                if (this.nodeViewModel.CanExpand())
                    this._shotGroupNodeViewModel.Expand();
                //in the case that we can't expand and the node wasn't expanded before turn the toggle off
                else if (!this.nodeViewModel.Expanded)
                    this._toggleCaret.isOn = false; // call again because we cannot expand yet or the node did not expand
            }
            else
            {
                if (this.nodeViewModel.CanCollapse())
                    this._shotGroupNodeViewModel.Collapse();
                //in the case that we can't collapse and it was expanded before turn toggle caret ongoing
                else if (this.nodeViewModel.Expanded)
                    this._toggleCaret.isOn = true;
            }
        }
        #endregion

        /// <summary>
        /// Nodes without a game object or without a ShotNodeController are skipped, so the list can
        /// be shorter than the view model's children.
        /// </summary>
        private void AddNodeToTheList(ShotNodeViewModel shotNodeViewModel)
        {
            GameObject gameShotNode = shotNodeViewModel.GetGameObject();
            ShotNodeController shotNodeController;
            //we follow the contract
            if (gameShotNode != null &&
                gameShotNode.TryGetComponent(out shotNodeController))
            {
                this._shotNodeControllerList.Add(
                    shotNodeController);
            }
        }
    }
}
