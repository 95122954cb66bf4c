/*
 * Tree node view model for a tag, with its own selection state. SetSelected acts only on a real
 * change: it raises OnSelect, then triggers session filtering by the tag through the event
 * manager. The parent must be a TagGroupNodeViewModel; its IsSelected is forwarded through
 * OnParentSelected at construction and read by ParentIsSelected.
 */
using System;
using Zenlanix.EventSystem;
using Zenlanix.Tags;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.PathTree.ViewModel
{
    public class TagNodeViewModel : NodeViewModel
    {
        public bool IsSelected { get; private set; }
        
        public Tag Tag
        {
            get { return Object as Tag; }
        }

        public EventHandler<bool> OnSelect;
        public EventHandler<bool> OnParentSelected;

        public TagNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory) : base(parent, nodeObject, nodeGameObjectFactory)
        {
            HandleOnParentSelected(this, (Parent as TagGroupNodeViewModel).IsSelected);
        }
        
        public void SetSelected(bool isSelected)
        {
            // Repeating the current value raises no event and starts no filtering.
            if (IsSelected != isSelected)
            {
                IsSelected = isSelected;
                OnSelect?.Invoke(this, isSelected);
                EventManager.Instance.GetEvent<OnFilterSessionsByItemEvent>().InvokeFiltering(Tag, isSelected);
            }
        }

        public void HandleOnParentSelected(object sender, bool selected)
        {
            OnParentSelected?.Invoke(this, selected);
        }

        public bool ParentIsSelected()
        {
            return (Parent as TagGroupNodeViewModel).IsSelected;
        }
    }
}
