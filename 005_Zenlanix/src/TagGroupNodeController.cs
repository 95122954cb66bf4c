/*
 * Controls one tag group row in the tag library tree. A caret toggle opens or closes the group, a
 * selection toggle selects it, and a three-state toggle shows whether none, some or all of its
 * tags are selected. Initialize casts the model and the event container, throwing
 * InvalidCastException on a mismatch, and wires the two toggles. InsertChildren then creates one
 * TagNodeViewModel per tag, listens to each child's OnSelect and opens the group. The three-state
 * image is worked out again from the children each time one of them reports a selection change.
 */
using System;
using Zenlanix.EventSystem;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using UnityEngine;
using UnityEngine.UI;

public class TagGroupNodeController : NodeController
{
    [SerializeField]
    private Toggle toggleCaret;
    [SerializeField]
    private Toggle toggleSelection;
    [SerializeField]
    private ThreeStateToggleComponent threeStateToggle;
        
    private TagGroupNodeViewModel tagGroupNodeViewModel;
    private TagGroupNodeEventContainer tagGroupNodeEventContainer;
    private TagNodeViewModel tagNodeViewModel;

    public override void Initialize(NodeViewModel model, Transform childNodesParent, EventContainer eventContainer)
    {
        base.Initialize(model, childNodesParent, eventContainer);
        insertChildren = true;
        tagGroupNodeViewModel = model as TagGroupNodeViewModel;

        if (tagGroupNodeViewModel == null)
        {
            throw new InvalidCastException("model could not be cast to TagGroupNodeViewModel");
        }
            
        tagGroupNodeEventContainer = eventContainer as TagGroupNodeEventContainer;

        if (tagGroupNodeEventContainer == null)
        {
            throw new InvalidCastException("model could not be cast to TagGroupNodeEventContainer");
        }
        
        Subscribe(toggleCaret, toggleSelection);
    }

    /// <summary>
    /// Each run appends a new child for every tag. The tagNodeViewModel field ends up holding the
    /// last one created.
    /// </summary>
    public override void InsertChildren()
    {
        if (insertChildren && tagGroupNodeViewModel != null)
        {
            foreach (var tag in tagGroupNodeViewModel.TagGroup.GetTags())
            {
                tagNodeViewModel = new TagNodeViewModel(tagGroupNodeViewModel, tag, childNodeGameObjectFactory);
                tagGroupNodeViewModel.AppendChild(tagNodeViewModel);
                tagNodeViewModel.OnSelect += HandleOnChildSelected;
            }

            // If the caret was off, turning it on fires its listener, so SetNodeExpansion runs
            // from there as well as from the explicit call below.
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

        // Only the children present when this runs have their OnSelect handler detached.
        foreach (var node in tagGroupNodeViewModel.Children)
        {
            TagNodeViewModel tagNodeViewModel = node as TagNodeViewModel;

            if (tagNodeViewModel != null)
            {
                tagNodeViewModel.OnSelect -= HandleOnChildSelected;
            }
        }
    }

    private void SetGroupSelected(bool isSelected)
    {
        // Setting the toggles below fires their listeners again, and this equality check stops
        // that from repeating the work.
        if (tagGroupNodeViewModel.IsSelected == isSelected)
        {
            return;
        }

        tagGroupNodeViewModel.SetGroupSelected(isSelected);

        if (isSelected && !toggleSelection.isOn)
        {
            toggleSelection.isOn = true;
        }

        // Selecting the group also opens it. Turning the caret on runs SetNodeExpansion through
        // its listener.
        if (isSelected && !toggleCaret.isOn)
        {
            toggleCaret.isOn = true;
        }
    }
        
    /// <summary>
    /// Keeps the caret matched to what the model allows. An empty group forces it off, and a
    /// refused expand or collapse puts the caret back to the model's actual state. Example:
    /// switching the caret on while CanExpand is false and the node is collapsed sets it back off.
    /// </summary>
    private void SetNodeExpansion(bool isExpanded)
    {
        if (tagGroupNodeViewModel.TagGroup.GetTags().Count == 0)
        {
            toggleCaret.isOn = false;
            return;
        }
        
        if (isExpanded) 
        {
            if (nodeViewModel.CanExpand()) 
            {
                tagGroupNodeViewModel.Expand();
            }
            else if (!nodeViewModel.Expanded)
            {
                toggleCaret.isOn = false;
            }
        }
        else 
        {
            if (nodeViewModel.CanCollapse()) 
            {
                tagGroupNodeViewModel.Collapse();
            }
            else if (nodeViewModel.Expanded)
            {
                toggleCaret.isOn = true;
            }
        }
    }
    
    private void HandleOnChildSelected(object sender, bool selected)
    {
        SetPartialToggle();
    }

    /// <summary>
    /// Picks the full, partial or empty image. Example: with 3 tags, 3 selected shows full, 1
    /// selected shows partial and 0 shows empty.
    /// </summary>
    private void SetPartialToggle()
    {
        int childrenSelected = NumberOfSelectedChildren();

        if (AllChildrenSelected())
        {
            threeStateToggle.HandleOnFullImageSwap();
        }
        else if (childrenSelected > 0)
        {
            threeStateToggle.HandleOnPartialImageSwap();
        }
        else 
        {
            threeStateToggle.HandleOnEmptyImageSwap();
        }
    }

    /// <summary>
    /// Counts only children that are TagNodeViewModel and report IsSelected.
    /// </summary>
    private int NumberOfSelectedChildren()
    {
        var selectedCount = 0;

        foreach (var node in tagGroupNodeViewModel.Children)
        {
            TagNodeViewModel tagNodeViewModel = node as TagNodeViewModel;

            if (tagNodeViewModel != null && tagNodeViewModel.IsSelected)
            {
                selectedCount++;
            }
        }

        return selectedCount;
    }

    /// <summary>
    /// Compares against the group's tag count rather than its child count. Because at least one tag
    /// is required, an empty group never shows as full.
    /// </summary>
    private bool AllChildrenSelected()
    {
        var count = tagGroupNodeViewModel.TagGroup.GetTags().Count;
        var countSelected = NumberOfSelectedChildren();
        
        return count == countSelected && count > 0;
    }

    /// <summary>
    /// Children get a tag event container tied to this node's view model. That is how the parent's
    /// collapse, expand and selection reach TagNodeController.
    /// </summary>
    protected override EventContainer ConstructChildEventContainer()
    {
        return new TagNodeEventContainer(eventContainer, nodeViewModel);
    }
}
