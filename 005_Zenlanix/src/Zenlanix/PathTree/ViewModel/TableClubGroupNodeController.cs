/*
 * Controls one shot-group row of the table and fills it with shot rows. Initialize casts the model
 * and event container, hands the view model its child container and the current shot parameter,
 * then inserts a placeholder child and streams the group's shots in one per 0.05 seconds. It then
 * wires the caret toggle and the event container, and reads the table height from the grandparent
 * transform. Shot creation and deletion callbacks are queued onto the Unity main thread before
 * they touch the tree. When the group is empty and not the active one, whether after a deletion or
 * after losing active status, it is removed from its parent node and from the data system.
 */
using System;
using System.Collections.Generic;
using Castle.Core.Internal;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.EventSystem;
using Zenlanix.Events;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableClubGroupNodeController : NodeController
    {
        [SerializeField]
        private Toggle toggleComparison;

        [SerializeField]
        private Toggle toggleCaret;

        public delegate void OnSetTableParameters(List<ShotParameter> parameters);

        private TableClubGroupNodeViewModel tableClubGroupNodeViewModel;

        private TableClubGroupNodeEventContainer tableClubGroupNodeEventContainer;

        private DataSystemFacade _dataSystemFacade;

        private TableViewLoadedSessionsReference _tableViewLoadedSessionsReference;
        
        private const float Delay = 0.05f; // Delay between each object creation in seconds
         private float _currentTableHeight = 0f;

        /// <summary>
        /// Holds the shots not yet turned into rows; each timer tick in InsertShot dequeues one.
        /// </summary>
        private Queue<PerformanceShot> _shotQueue;
        
        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        public override void Initialize(NodeViewModel model, EventContainer eventContainer)
        {
            base.Initialize(model, eventContainer);
            tableClubGroupNodeViewModel = model as TableClubGroupNodeViewModel;
            if (tableClubGroupNodeViewModel == null)
                throw new InvalidCastException($"model could not be cast to {typeof(TableClubGroupNodeViewModel)}");

            tableClubGroupNodeEventContainer = eventContainer as TableClubGroupNodeEventContainer;
            if (tableClubGroupNodeEventContainer == null)
                throw new InvalidCastException($"model could not be cast to {typeof(TableClubGroupNodeEventContainer)}");
            tableClubGroupNodeViewModel.childContainerTransform = transformChildContainer;
            tableClubGroupNodeViewModel.SetShotParameter(eventContainer.currentShotParameter);

            // Returns immediately; the shot rows arrive later, one per timer tick.
            InsertShot(tableClubGroupNodeViewModel);

            Subscribe(toggleCaret, tableClubGroupNodeEventContainer);
            SetTableParameters(tableClubGroupNodeViewModel.TableParameters);
            
            // get TableViewLoadedSessionsReference component
            try
            {
                // If the parent or grandparent transform is missing, reading .parent on null
                // throws and the failure is logged; if the component is simply absent,
                // GetComponent returns null and the height stays 0.
                _tableViewLoadedSessionsReference = transform.parent.parent.GetComponent<TableViewLoadedSessionsReference>();
            }
            catch (Exception e)
            {
                this.Log($"Failed to get component: {typeof(TableViewLoadedSessionsReference)}");
            }

            // set initial height
            if (_tableViewLoadedSessionsReference != null)
            {
                _currentTableHeight = _tableViewLoadedSessionsReference.CurrentHeight();
            }
        }

        /// <summary>
        /// Unity calls this when the object is destroyed; it removes the handlers that Subscribe
        /// registered, using the same method groups.
        /// </summary>
        private void OnDestroy()
        {
            Unsubscribe(toggleCaret, tableClubGroupNodeEventContainer);
        }

        private void InsertShot(TableClubGroupNodeViewModel tableClubGroupNodeViewModel)
        {
            // insert the dummy node
            tableClubGroupNodeViewModel.InsertChild(new NodeViewModel(), 0);

            var shotGroup = tableClubGroupNodeViewModel.ShotGroup;
            var shots = shotGroup.Shots;
            // The loading state is raised only when there are shots; the timer lowers it after the
            // last one is dequeued.
            if (!shots.IsNullOrEmpty())
            {
                EventManager.Instance.InvokeBool<TableLoadingStateEvent>(true);                
            }

            _shotQueue?.Clear();
            _shotQueue = new Queue<PerformanceShot>(shots);
            // Interval fires every Delay seconds and Take stops after one tick per queued shot, so
            // 20 shots finish about 1 second later. With no shots it completes at once.
            // AddTo(this) disposes the subscription when this component's GameObject is destroyed.
            Observable.Interval(TimeSpan.FromSeconds(Delay)).Take(_shotQueue.Count).Subscribe(_ =>
            {
                if (tableClubGroupNodeViewModel == null) return;    // in case this was destroyed before we got here
                var newShotNode = new TableShotNodeViewModel(tableClubGroupNodeViewModel, _shotQueue.Dequeue(), childNodeGameObjectFactory, _dataSystemFacade);
                // Each new row goes in directly after the placeholder, so a queue of A, B, C ends
                // up ordered placeholder, C, B, A.
                tableClubGroupNodeViewModel.InsertChild(newShotNode, 1);

                // Sends true while shots remain and false on the tick that empties the queue.
                EventManager.Instance.InvokeBool<TableLoadingStateEvent>(!_shotQueue.IsNullOrEmpty());
            }).AddTo(this);
        }

        private void Subscribe(Toggle toggleCaret, TableClubGroupNodeEventContainer tableClubGroupNodeEventContainer)
        {
            toggleCaret.onValueChanged.AddListener(SetNodeExpansion);
            tableClubGroupNodeEventContainer.SubscribeToOnParentCollapse(HandleOnParentCollapse);
            tableClubGroupNodeEventContainer.SubscribeToOnParentExpand(HandleOnParentExpand);
            tableClubGroupNodeEventContainer.SubscribeToOnActiveChange(HandleOnActiveManagerChange, _dataSystemFacade);
            tableClubGroupNodeEventContainer.SubscribeToOnShotParameterChange(SetShotParameter);
            tableClubGroupNodeEventContainer.SubscribeToOnShotUpdated(HandleOnShotUpdated);
            tableClubGroupNodeEventContainer.SubscribeToOnComparisonOfShotGroups(HandleOnComparisonOfShotGroups);
            tableClubGroupNodeEventContainer.SubscribeToOnShotDeleted_SecondaryThread(HandleOnShotDeletedThreadSafe, _dataSystemFacade);
            tableClubGroupNodeEventContainer.SubscribeToOnShotCreated_SecondaryThread(HandleOnNewShotThreadSafe, _dataSystemFacade);
        }

        private void Unsubscribe(Toggle toggleCaret, TableClubGroupNodeEventContainer tableClubGroupNodeEventContainer)
        {
            toggleCaret.onValueChanged.RemoveListener(SetNodeExpansion);
            tableClubGroupNodeEventContainer.UnsubscribeToOnActiveChange(HandleOnActiveManagerChange, _dataSystemFacade);
            tableClubGroupNodeEventContainer.UnsubscribeToOnShotParameterChange(SetShotParameter);
            tableClubGroupNodeEventContainer.UnsubscribeToOnShotUpdated(HandleOnShotUpdated);
            tableClubGroupNodeEventContainer.UnsubscribeToOnComparisonOfShotGroups(HandleOnComparisonOfShotGroups);
            
            tableClubGroupNodeEventContainer.UnsubscribeToOnShotDeleted_SecondaryThread(HandleOnShotDeletedThreadSafe, _dataSystemFacade);
            tableClubGroupNodeEventContainer.UnsubscribeToOnShotCreated_SecondaryThread(HandleOnNewShotThreadSafe, _dataSystemFacade);
        }

        protected override EventContainer ConstructChildEventContainer()
        {
            // Shot rows below this node get an event container built on this node's container and
            // view model.
            return new TableShotNodeEventContainer(eventContainer, nodeViewModel);
        }

        private void HandleOnParentCollapse(object sender, EventArgs args)
        {
            tableClubGroupNodeViewModel.Hide();
        }

        private void HandleOnParentExpand(object sender, EventArgs args)
        {
            tableClubGroupNodeViewModel.Show();
        }

        private void HandleOnComparisonOfShotGroups(ShotGroupsForComparison args)
        {
            tableClubGroupNodeViewModel.UpdateShotGroup();
        }

        /// <summary>
        /// Only changes triggered by a ShotGroup matter; this group becomes active when it is the
        /// newly active group and inactive otherwise.
        /// </summary>
        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
            if(args.TriggeredBy == typeof(ShotGroup))
            {
                SetActiveGroup(args.ActiveShotGroup == tableClubGroupNodeViewModel.ShotGroup);
            }
        }
        
        /// <summary>
        /// Runs the actual insertion on the Unity main thread, because UI and tree objects are
        /// modified there.
        /// </summary>
        private void HandleOnNewShotThreadSafe(object sender, PerformanceShot newShot)
        {
            // handle the incoming shot in a thread safe manner
            UnityMainThreadDispatcher.Instance().Enqueue(delegate
            {
                HandleOnNewShot(sender, newShot);
            });
        }
        
        private void HandleOnNewShot(object sender, PerformanceShot newShot)
        {
            // do not proceed with adding, or collapsing and expanding, if this is not the active group or if this is the dummy group used for displaying empty table to the user
            if (tableClubGroupNodeViewModel.IsActiveGroup)
            {
                // The caret is cleared without notification so that SetNodeExpansion does not run
                // here; setting it back on through the notifying setter after the insert runs
                // SetNodeExpansion(true), which calls Expand.
                if (toggleCaret.isOn)
                {
                    toggleCaret.SetIsOnWithoutNotify(false);
                }

                var shot = new TableShotNodeViewModel(tableClubGroupNodeViewModel, newShot, childNodeGameObjectFactory, _dataSystemFacade);
                tableClubGroupNodeViewModel.InsertChild(shot, 1);

                if (tableClubGroupNodeViewModel.CanExpand())
                {
                    if (!toggleCaret.isOn)
                    {
                        toggleCaret.isOn = true;
                    }
                }
            }
            else if (tableClubGroupNodeViewModel.CanCollapse())
            {
                if (!toggleCaret.isOn)
                {
                    toggleCaret.isOn = false;
                }
            }
        }
        
        
        /// <summary>
        /// Deletion work is queued onto the Unity main thread for the same reason as creation.
        /// </summary>
        private void HandleOnShotDeletedThreadSafe(PerformanceShot shot, ShotGroup group)
        {
            // handle the incoming shot deletion in a thread safe manner
            UnityMainThreadDispatcher.Instance().Enqueue(delegate
            {
                HandleOnShotDeleted(shot, group);
            });
        }

        /// <summary>
        /// A null shot is ignored, and deletions from other groups are skipped by the Equals check.
        /// </summary>
        private void HandleOnShotDeleted(PerformanceShot shot, ShotGroup shotGroup)
        {
            if (shot != null)
            {
                if (shotGroup.Equals(tableClubGroupNodeViewModel.ShotGroup)) //This session is the one deleted from
                {
                    //Update the list of shots
                    var remove = tableClubGroupNodeViewModel.RemoveChild(shot);
                    if (remove == null)
                    {
                        Zenlanix.Tools.Logger.LogError("removedNode was null!");
                    }

                    // Despite its name, this variable holds the active ShotGroup returned by the
                    // facade, not a flag.
                    var isActiveGroup = _dataSystemFacade.GetActiveShotGroup();
                    // A group emptied by this deletion is kept while it is still active, so the
                    // user's current group never disappears under them.
                    if (shotGroup.Shots.Count == 0 && !shotGroup.Equals(isActiveGroup))
                    {
                        // remove the child shot group only if it is not the active shot group
                        tableClubGroupNodeViewModel.Parent.RemoveChild(shotGroup);
                        _dataSystemFacade.DeleteShotGroup(shotGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only when the updated shot belongs to this group, so updates to other groups
        /// leave this row untouched.
        /// </summary>
        private void HandleOnShotUpdated(PerformanceShot shot)
        {
            // refresh the child node view model if shot exists in its shot group
            if (tableClubGroupNodeViewModel.ShotGroup.Shots.Contains(shot))
            {
                tableClubGroupNodeViewModel.UpdateShotGroup();
            }
        }
        
        private void SetShotParameter(ShotParameter shotParameter)
        {
            tableClubGroupNodeViewModel.SetShotParameter(shotParameter);
        }

        private void SetTableParameters(List<ShotParameter> parameters)
        {
            tableClubGroupNodeViewModel.SetTableParameters(parameters);
        }

        private void SetActiveGroup(bool isActiveGroup)
        {
            // The early return turns repeated notifications with the same state into no-ops.
            if(tableClubGroupNodeViewModel.IsActiveGroup == isActiveGroup)
            {
                return;
            }
            
            tableClubGroupNodeViewModel.SetActiveGroup(isActiveGroup);
            
            var thisShotGroup = tableClubGroupNodeViewModel.ShotGroup;
            // Losing active status while empty removes the group, the same rule the deletion
            // handler applies.
            if (!isActiveGroup && thisShotGroup.Shots.Count == 0)
            {
                tableClubGroupNodeViewModel.Parent.RemoveChild(thisShotGroup);
                _dataSystemFacade.DeleteShotGroup(thisShotGroup);
            }
        }

        private void SetNodeExpansion(bool isExpanded)
        {
            // no expansion can happen when the shot group is empty
            if (tableClubGroupNodeViewModel.ShotGroup.Shots.Count == 0)
            {
                toggleCaret.isOn = true;
                return;
            }
            
            // auto collapse and expand must bypass
            if(isExpanded)
            {
                // this means true
                if (nodeViewModel.CanExpand())
                {
                    tableClubGroupNodeViewModel.Expand();
                }
                // this means false, must be being forced, go for it
                else if(!nodeViewModel.Expanded)
                {
                    // Reverting the caret keeps the toggle in step with the model; the assignment
                    // fires onValueChanged again and re-enters this method with the opposite
                    // value.
                    toggleCaret.isOn = false;
                }
            }
            else // "isExpanded" equals false
            {
                // this means false
                if (nodeViewModel.CanCollapse())
                {
                    tableClubGroupNodeViewModel.Collapse();
                }
                // this means true, must be being forced, go for it
                else if (nodeViewModel.Expanded)
                {
                    toggleCaret.isOn = true;
                }
            }
        }
    }
}
