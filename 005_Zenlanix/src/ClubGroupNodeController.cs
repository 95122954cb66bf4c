/*
 * Drives one club-group row of a club tree. Initialize casts the model and event container to
 * their club-group types, then wires the caret toggle to expansion and the selection toggle to
 * group selection. InsertChildren creates one club node per club in the group and listens to each
 * node's selection. Each child selection change recomputes a three-state indicator that shows
 * none, some or all clubs selected. OnDestroy removes the toggle listeners and the child selection
 * handlers.
 */
using System;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using UnityEngine;
using UnityEngine.UI;

public class ClubGroupNodeController : NodeController
{
    [SerializeField] private Toggle toggleCaret;
    [SerializeField] private Toggle toggleSelection;

    [SerializeField]
    private ThreeStateToggleComponent threeStateToggle;

    private ClubGroupNodeViewModel clubGroupNodeViewModel;
    private ClubGroupNodeEventContainer clubGroupNodeEventContainer;
    /// <summary>
    /// Holds only the last child created in InsertChildren.
    /// </summary>
    private ClubNodeViewModel clubNodeViewModel;

    public override void Initialize(NodeViewModel model, Transform childNodesParent, EventContainer eventContainer)
    {
        // Base initialization runs first, so nodeViewModel and eventContainer are set before the
        // casts below.
        base.Initialize(model, childNodesParent, eventContainer);
        insertChildren = true;
        clubGroupNodeViewModel = model as ClubGroupNodeViewModel;
        // A wrong model type fails here rather than later, in the handlers that use these fields.
        if (clubGroupNodeViewModel == null)
            throw new InvalidCastException("model could not be cast to ClubGroupNodeViewModel");
        clubGroupNodeEventContainer = eventContainer as ClubGroupNodeEventContainer;
        if (clubGroupNodeEventContainer == null)
            throw new InvalidCastException("model could not be cast to ClubGroupNodeEventContainer");

        // Listeners are added only after both casts succeed, so the handlers can rely on the typed
        // fields.
        Subscribe(toggleCaret, toggleSelection);
    }

    public override void InsertChildren()
    {
        if (insertChildren && clubGroupNodeViewModel != null)
        {
            // Appends one child per club in the list's order and hooks its OnSelect so the
            // indicator updates.
            foreach (Zenlanix.DataStructures.Club.Club club in clubGroupNodeViewModel.ClubGroup.Clubs)
            {
                clubNodeViewModel = new ClubNodeViewModel(clubGroupNodeViewModel, club, childNodeGameObjectFactory);
                clubGroupNodeViewModel.AppendChild(clubNodeViewModel);
                clubNodeViewModel.OnSelect += HandleOnChildSelected;
            }

            // Setting the caret raises onValueChanged only if the value changes. The direct
            // SetNodeExpansion call below covers a caret that was already on.
            toggleCaret.isOn = true;
            SetNodeExpansion(true);
        }
    }

    private void OnDestroy()
    {
        Unsubscribe(toggleCaret, toggleSelection);
    }

    private void Subscribe(Toggle toggleCaret, Toggle toggleSelection)
    {
        toggleCaret.onValueChanged.AddListener(SetNodeExpansion);
        toggleSelection.onValueChanged.AddListener(SetGroupSelected);
    }

    private void Unsubscribe(Toggle toggleCaret, Toggle toggleSelection)
    {
        toggleCaret.onValueChanged.RemoveListener(SetNodeExpansion);
        toggleSelection.onValueChanged.RemoveListener(SetGroupSelected);

        // Walks the current children, so only clubs still attached are detached.
        foreach (var item in clubGroupNodeViewModel.Children)
        {
            if (item is ClubNodeViewModel clubViewModel)
            {
                clubViewModel.OnSelect -= HandleOnChildSelected;
            }
        }
    }

    private void SetGroupSelected(bool isSelected)
    {
        // The early return also ends the re-entry when toggleSelection.isOn is set below and
        // raises this method again.
        if (clubGroupNodeViewModel.IsSelected == isSelected)
            return;

        clubGroupNodeViewModel.SetGroupSelected(isSelected);

        // Selecting also turns on the selection toggle and the caret, which opens the row;
        // deselecting leaves the caret alone.
        if (isSelected && !toggleSelection.isOn)
            toggleSelection.isOn = true;

        if (isSelected && !toggleCaret.isOn)
            toggleCaret.isOn = true;
    }

    private void SetNodeExpansion(bool isExpanded)
    {
        // A group with no clubs can never open, so the caret is forced back off.
        if (clubGroupNodeViewModel.ClubGroup.Clubs.Count == 0)
        {
            toggleCaret.isOn = false;
            return;
        }

        if (isExpanded)
        {
            // If expansion is refused while the node is still closed, the caret is pushed back off
            // to match the model.
            if (nodeViewModel.CanExpand())
            {
                clubGroupNodeViewModel.Expand();
            }
            else
            {
                // If we can't expand then the node must not be loaded yet. Don't collapse
                if (nodeViewModel.Expanded == false)
                {
                    toggleCaret.isOn = false;
                }
            }
        }
        else
        {
            // If collapsing is refused while the node is still open, the caret is pushed back on
            // to match the model.
            if (nodeViewModel.CanCollapse())
            {
                clubGroupNodeViewModel.Collapse();
            }
            else
            {
                // If we can't collapse then the node must not be loaded yet. Don't expand
                if (nodeViewModel.Expanded == true)
                {
                    toggleCaret.isOn = true; 
                }
            }
        }
    }

    private void HandleOnChildSelected(object sender, bool selected)
    {
        SetPartialToggle();
    }

    private void SetPartialToggle()
    {
        int selectedCount = NumberOfSelectedChildren();

        // Example: with 3 clubs, 3 selected shows full, 1 selected shows partial and 0 shows
        // empty. An empty group is never all selected, so it shows empty.
        if (AllChildrenSelected())
            threeStateToggle.HandleOnFullImageSwap();
        else if (selectedCount > 0)
            threeStateToggle.HandleOnPartialImageSwap();
        else
            threeStateToggle.HandleOnEmptyImageSwap();
    }

    private int NumberOfSelectedChildren()
    {
        int selectedCount = 0;
        foreach (var item in clubGroupNodeViewModel.Children)
        {
            // Only ClubNodeViewModel children count; any other child type is ignored.
            if (item is ClubNodeViewModel clubViewModel && clubViewModel.IsSelected)
                selectedCount++;
        }

        return selectedCount;
    }

    private bool AllChildrenSelected()
    {
        int numOfClubs = clubGroupNodeViewModel.ClubGroup.Clubs.Count;
        int selectedClubs = NumberOfSelectedChildren();

        // Compares against the size of the club list, not the number of children.
        return numOfClubs == selectedClubs && numOfClubs > 0;
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        // Each club child gets a ClubNodeEventContainer chained to this row's container and model.
        return new ClubNodeEventContainer(eventContainer, nodeViewModel);
    }

}
