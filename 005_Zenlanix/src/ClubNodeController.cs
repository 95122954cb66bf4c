/*
 * Connects one club node's view model to a selection toggle and to its parent's events. Initialize
 * runs the base setup, checks the toggle, casts the model and event container to their club types
 * and then subscribes. Parent collapse and expand hide and show the view model, parent selection
 * is forwarded to it, and toggle changes set its selection. OnDestroy removes the same handlers.
 * Because ConstructChildEventContainer throws, the base Initialize fails unless
 * canConstructChildren is false on this component.
 */
using System;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;

public class ClubNodeController : NodeController
{
    [SerializeField] private Toggle toggleSelected;

    private ClubNodeViewModel clubNodeViewModel;

    private ClubNodeEventContainer clubNodeEventContainer;

    public override void Initialize(NodeViewModel model, Transform childContainer, EventContainer eventContainer)
    {


        // The base call stores the model and container and throws on a null model or container, so
        // the checks below only catch a missing toggle or a wrong type.
        base.Initialize(model, childContainer, eventContainer);

        if (toggleSelected == null)
        {
            throw new ArgumentNullException("toggleSelected was null on Initialize");
        }

        // An `as` cast gives null for any other NodeViewModel subtype, so a wrong model type is
        // reported below as a null argument.
        clubNodeViewModel = model as ClubNodeViewModel;

        if (clubNodeViewModel == null)
        {
            throw new ArgumentNullException("clubNodeViewModel was null on Initialize");
        }

        clubNodeEventContainer = eventContainer as ClubNodeEventContainer;

        if (clubNodeEventContainer == null)
        {
            throw new ArgumentNullException("clubNodeEventContainer was null on Initialize");
        }

        Subscribe(clubNodeEventContainer, toggleSelected);


    }

    private void OnDestroy()
    {
        Unsubscribe(clubNodeEventContainer, toggleSelected);
    }

    /// <summary>
    /// Receives the toggleSelected field from Initialize despite the parameter name, and the
    /// container parameter shadows the field of the same name.
    /// </summary>
    private void Subscribe(ClubNodeEventContainer clubNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.AddListener(SetSelected);


        clubNodeEventContainer.SubscribeToOnParentCollapse(HandleOnParentCollapse);
        clubNodeEventContainer.SubscribeToOnParentExpand(HandleOnParentExpand);
        clubNodeEventContainer.SubscribeToOnParentSelected(HandleOnParentSelected);
    }

    /// <summary>
    /// Removes exactly the four handlers that Subscribe added, using the same field values passed
    /// from OnDestroy.
    /// </summary>
    private void Unsubscribe(ClubNodeEventContainer clubNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.RemoveListener(SetSelected);


        clubNodeEventContainer.UnsubscribeToOnParentCollapse(HandleOnParentCollapse);
        clubNodeEventContainer.UnsubscribeToOnParentExpand(HandleOnParentExpand);
        clubNodeEventContainer.UnsubscribeToOnParentSelected(HandleOnParentSelected);
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        // Reached only if base Initialize runs with canConstructChildren set to true.
        throw new NotSupportedException("Club nodes do not construct child event containers");
    }

    private void HandleOnParentCollapse(object sender, EventArgs args)
    {
        clubNodeViewModel.Hide();
    }

    private void HandleOnParentExpand(object sender, EventArgs args)
    {
        clubNodeViewModel.Show();
    }

    /// <summary>
    /// Passes the sender and the parent's bool through unchanged, so the view model decides how
    /// parent selection affects this node.
    /// </summary>
    private void HandleOnParentSelected(object sender, bool args)
    {
        clubNodeViewModel.HandleOnParentSelected(sender,args);
    }

    private void SetSelected(bool isSelected)
    {
        clubNodeViewModel.SetSelected(isSelected);
    }
}
