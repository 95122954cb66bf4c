/*
 * Holds a tag group's selection state and passes it down to the group's tag nodes.
 */
using System;
using Assets.Scripts;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Tags;
using UnityEngine;

/// <summary>
/// View logic for the TagGroup PathTree node
/// </summary>
public class TagGroupNodeViewModel : NodeViewModel
{
    public event BooleanDelegate OnSelectGroup;

    public bool IsSelected { get; private set; }
    public TagGroup TagGroup => Object as TagGroup;

    public TagGroupNodeViewModel(NodeViewModel parent,
        object nodeObject,
        NodeGameObjectFactory nodeGameObjectFactory)
        : base(parent, nodeObject, nodeGameObjectFactory)
    {

    }

    public void SetGroupSelected(bool isSelected)
    {
        // A repeat call with the same value does nothing. On a change, each TagNodeViewModel child
        // is set first, other child types are skipped, and OnSelectGroup fires last.
        if (IsSelected != isSelected)
        {
            IsSelected = isSelected;

            //toggle all child nodes to selected state
            foreach (var child in Children)
            {
                var nodeViewModel = child as TagNodeViewModel;
                if (nodeViewModel != null)
                {
                    nodeViewModel.SetSelected(IsSelected);
                }
            }
            
            OnSelectGroup?.Invoke(this, isSelected);
        }
    }
}
