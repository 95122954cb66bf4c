/*
 * Tree node view model for a club type group: its selection state is pushed down to each club
 * child and then announced through an event.
 */
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.DataStructures.Club;
using Zenlanix;
using System;
using NativeShare.Scripts;
using Zenlanix.PathTree;

public class ClubGroupNodeViewModel : NodeViewModel
{
	public bool IsSelected { get; private set; }

	/// <summary>
	/// Null when the node's object is not a ClubTypeGroup.
	/// </summary>
	public ClubTypeGroup ClubGroup => Object as ClubTypeGroup;
    public event BooleanDelegate? OnSelectGroup;

	public ClubGroupNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory)
        : base(parent, nodeObject, nodeGameObjectFactory) { }

    public void SetGroupSelected(bool isSelected)
    {
        // Acting only on a change stops repeated calls from re-cascading to the children or
        // raising the event again.
        if(IsSelected != isSelected)
        {
            IsSelected = isSelected;

            // The new state is stored first, so the children are updated before listeners hear of
            // the group change. Children that are not club nodes are skipped.
            foreach (Node node in Children)
            {
                if (node as ClubNodeViewModel is ClubNodeViewModel clubNodeViewModel)
                    clubNodeViewModel.SetSelected(IsSelected);
            }

            OnSelectGroup?.Invoke(this, isSelected);
        }
    }
}
