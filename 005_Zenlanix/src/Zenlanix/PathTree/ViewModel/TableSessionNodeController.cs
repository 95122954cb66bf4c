/*
 * Controls a session row of the table. Initialize casts the model and event container, wires the
 * caret and comparison toggles, and starts a coroutine that waits until the end of the frame. The
 * coroutine then creates one club-group child per shot group, hands each child the table's scroll
 * references and watches its comparison selection. It finishes by expanding the row. Child
 * selections drive a three-state checkbox image (full, partial or empty), and OnDestroy removes
 * the toggle, event-container and child subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableSessionNodeController : NodeController
    {
        [SerializeField]
        private Toggle toggleComparison;

        [SerializeField]
        private Toggle toggleCaret;

        [SerializeField]
        private ThreeStateToggleComponent threeStateToggle;

        private TableSessionNodeViewModel tableSessionNodeViewModel;

        private TableClubGroupNodeEventContainer mainEventContainer;

        public override void Initialize(NodeViewModel model, Transform childNodesParent, EventContainer eventContainer)
        {
            base.Initialize(model, childNodesParent, eventContainer);
            this.tableSessionNodeViewModel = model as TableSessionNodeViewModel;
            if (this.tableSessionNodeViewModel == null)
                throw new System.InvalidCastException($"model could not be cast to {typeof(TableSessionNodeViewModel)}");

            this.mainEventContainer = eventContainer as TableClubGroupNodeEventContainer;
            if (mainEventContainer == null)
                throw new System.InvalidCastException($"model could not be cast to {typeof(TableClubGroupNodeEventContainer)}");

            // The children do not exist until the coroutine resumes, so right after Initialize the
            // node has no child groups.
            StartCoroutine(WaitInsertChildren());
            Subscribe(toggleCaret, toggleComparison, this.eventContainer);
        }

        private void OnDestroy()
        {
            Unsubscribe(toggleCaret, toggleComparison, eventContainer);
        }

        private IEnumerator WaitInsertChildren()
        {
            // Execution resumes after the current frame has been rendered.
            yield return new WaitForEndOfFrame();

            foreach (var shotGroup in tableSessionNodeViewModel.Session.ShotGroups)
            {
                var newShotGroupNode = new TableClubGroupNodeViewModel(tableSessionNodeViewModel, childNodeGameObjectFactory, shotGroup, 
                    tableSessionNodeViewModel.TableParameters);
                // Each group is inserted at index 0, so groups G1, G2, G3 end up ordered G3, G2,
                // G1.
                tableSessionNodeViewModel.InsertChild(newShotGroupNode, 0);

                newShotGroupNode.SetTableHorizontalScrollbar(tableSessionNodeViewModel.GetTableHorizontalScrollbar());
                newShotGroupNode.SetTableParentScrollRect(tableSessionNodeViewModel.GetTableParentScrollRect());

                // Subscribe to observe when child is selected
                newShotGroupNode.OnSelectForComparison += HandleOnChildSelected;
            }

            // Setting isOn notifies only when the value changes, so the explicit call makes sure
            // expansion runs even when the caret was already on.
            toggleCaret.isOn = true;
            SetNodeExpansion(true);
        }

        private void Subscribe(Toggle toggleCaret, Toggle toggleComparison, EventContainer shotGroupNodeEventContainer)
        {
            toggleCaret.onValueChanged.AddListener(SetNodeExpansion);
            toggleComparison.onValueChanged.AddListener(SetSelectForComparison);

            shotGroupNodeEventContainer.SubscribeToOnComparisonOfShotGroups(HandleOnComparisonOfShotGroups);
        }

        private void Unsubscribe(Toggle toggleCaret, Toggle toggleComparison, EventContainer shotGroupNodeEventContainer)
        {
            toggleCaret.onValueChanged.RemoveListener(SetNodeExpansion);
            toggleComparison.onValueChanged.RemoveListener(SetSelectForComparison);

            shotGroupNodeEventContainer.UnsubscribeToOnComparisonOfShotGroups(HandleOnComparisonOfShotGroups);

            // Only TableClubGroupNodeViewModel children had the handler attached, so other
            // children are skipped.
            foreach (Node child in tableSessionNodeViewModel.Children)
            {
                TableClubGroupNodeViewModel shotGroupChild = child as TableClubGroupNodeViewModel;
                if (shotGroupChild != null)
                {
                    shotGroupChild.OnSelectForComparison -= HandleOnChildSelected;
                }
            }
        }

        protected override EventContainer ConstructChildEventContainer()
        {
            return new TableClubGroupNodeEventContainer(eventContainer, nodeViewModel);
        }

        private void HandleOnComparisonOfShotGroups(ShotGroupsForComparison args)
        {
            // Comparing shot groups refreshes the whole session view model.
            tableSessionNodeViewModel.UpdateSession();
        }

        private void HandleOnChildSelected(object sender, bool selected)
        {
            SetPartialToggle();
        }

        private void SetSelectForComparison(bool isSelectedForComparison)
        {
            tableSessionNodeViewModel.SetSelectForComparison(isSelectedForComparison);
        }

        private void SetNodeExpansion(bool isExpanded)
        {
            // this session tree node isn't interested in responding to non-shots
            if(tableSessionNodeViewModel.Session.ShotGroups.Count == 0)
            {
                toggleCaret.isOn = true;
                return;
            }

            // auto collapse and expand must bypass
            if (isExpanded)
            {
                // this means true
                if (nodeViewModel.CanExpand())
                {
                    tableSessionNodeViewModel.Expand();
                }
                // this means false, must be being forced, go for it
                else if (!nodeViewModel.Expanded)
                {
                    // Reverting the caret re-enters this method through onValueChanged with the
                    // opposite value; the same pattern is used by the club-group controller.
                    toggleCaret.isOn = false;
                }
            }
            else // "isExpanded" equals false
            {
                // this means false
                if (nodeViewModel.CanCollapse())
                {
                    tableSessionNodeViewModel.Collapse();
                }
                // this means true, must be being forced, go for it
                else if (nodeViewModel.Expanded)
                {
                    toggleCaret.isOn = true;
                }
            }
        }

        private void SetPartialToggle()
        {
            // With three shot groups, two selected children give the partial image, three give the
            // full image and none give the empty image.
            int numSelected = NumberOfSelectedChildren();
            if (AllChildrenSelected() == true)
            {
                threeStateToggle.HandleOnFullImageSwap();
            }
            else if (numSelected > 0)
            {
                threeStateToggle.HandleOnPartialImageSwap();
            }
            else
            {
                threeStateToggle.HandleOnEmptyImageSwap();
            }
        }

        private int NumberOfSelectedChildren()
        {
           // Counts only TableClubGroupNodeViewModel children whose IsSelectedForComparison is
           // true.
           int numberOfSelectedChildren = 0;

            foreach (Node child in tableSessionNodeViewModel.Children)
            {
                TableClubGroupNodeViewModel groupChild = child as TableClubGroupNodeViewModel;
                if (groupChild != null)
                {
                    if (groupChild.IsSelectedForComparison == true)
                    {
                        ++numberOfSelectedChildren;
                    }
                }
            }

            return numberOfSelectedChildren;
        }

        private bool AllChildrenSelected()
        {
            bool allChildrenSelected = false;
            // The total comes from the session's shot groups, while the selected count comes from
            // the child nodes, so the two agree only when every shot group has a child node.
            int numberOfClubs = tableSessionNodeViewModel.Session.ShotGroups.Count;

            int numberOfClubsSelected = NumberOfSelectedChildren();

            if (numberOfClubs == numberOfClubsSelected)
            {
                allChildrenSelected = true;
            }

            return allChildrenSelected && numberOfClubs > 0; //numberOfClubs > 0 has been added to handle the edge case where NumberOfClubs = 0, hence NumberOfClubsSelected = 0 as well.
            //In that case, since all clubs == all children selected then it'll always be true, hence the addition.
        }
    }
}
