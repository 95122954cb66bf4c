/*
 * Controls a single tag row. Its toggle sets the tag view model's selection, and a
 * TagNodeEventContainer delivers the parent group's collapse, expand and selection to it.
 * Initialize runs the base setup, then throws ArgumentNullException unless the toggle is assigned
 * and the model and container are of the expected types. After that it subscribes, and OnDestroy
 * removes the same handlers.
 */
using System;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using UnityEngine;
using UnityEngine.UI;

public class TagNodeController : NodeController
{
    [SerializeField]
    private Toggle toggleSelected;
        
    private TagNodeViewModel tagNodeViewModel;
    private TagNodeEventContainer tagNodeEventContainer;

    private void OnDestroy()
    {
        Unsubscribe(tagNodeEventContainer, toggleSelected);
    }
        
    public override void Initialize(NodeViewModel model, Transform childContainer, EventContainer eventContainer)
    {
        base.Initialize(model, childContainer, eventContainer);

        if (toggleSelected == null)
        {
            throw new ArgumentNullException("toggleSelected was null on Initialize");
        } 

        tagNodeViewModel = model as TagNodeViewModel;
        
        if (tagNodeViewModel == null)
        {
            throw new ArgumentNullException("tagNodeViewModel was null on Initialize");
        }
        
        tagNodeEventContainer = eventContainer as TagNodeEventContainer;

        if (tagNodeEventContainer == null)
        {
            throw new ArgumentNullException("tagNodeEventContainer was null on Initialize");
        }
            
        Subscribe(tagNodeEventContainer, toggleSelected);
    }

    private void Subscribe(TagNodeEventContainer shotNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.AddListener(SetSelected);
        shotNodeEventContainer.SubscribeToOnParentCollapse(HandleOnParentCollapse);
        shotNodeEventContainer.SubscribeToOnParentExpand(HandleOnParentExpand);
        shotNodeEventContainer.SubscribeToOnParentSelected(HandleOnParentSelected);
    }
    
    private void Unsubscribe(TagNodeEventContainer shotNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.RemoveListener(SetSelected);
        shotNodeEventContainer.UnsubscribeToOnParentCollapse(HandleOnParentCollapse);
        shotNodeEventContainer.UnsubscribeToOnParentExpand(HandleOnParentExpand);
        shotNodeEventContainer.UnsubscribeToOnParentSelected(HandleOnParentSelected);
    }

    /// <summary>
    /// Tag rows are leaves, so no child event container can be built.
    /// </summary>
    protected override EventContainer ConstructChildEventContainer()
    {
        throw new NotSupportedException();
    }

    private void HandleOnParentCollapse(object sender, EventArgs args)
    {
        tagNodeViewModel.Hide();
    }
    
    private void HandleOnParentExpand(object sender, EventArgs args)
    {
        tagNodeViewModel.Show();
    }
    
    private void HandleOnParentSelected(object sender, bool args)
    {
        // Passes the parent's sender and selected flag to the view model unchanged.
        tagNodeViewModel.HandleOnParentSelected(sender, args);
    }

    private void SetSelected(bool isSelected)
    {
        // The toggle's listener, which writes the new state straight to the view model.
        tagNodeViewModel.SetSelected(isSelected);
    }
}
