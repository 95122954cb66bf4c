/*
 * Tree node view model for a club, holding its own selection state. SetSelected acts only on a
 * real change: it raises OnSelect, then triggers session filtering by the club through the event
 * manager. The parent must be a ClubGroupNodeViewModel; its IsSelected is forwarded through
 * OnParentSelected at construction and read by ParentIsSelected.
 */
using System;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using UnityEngine;

namespace Zenlanix.PathTree.ViewModel
{
    public class ClubNodeViewModel : NodeViewModel
    {
        public bool IsSelected { get; private set; }
        
        public Club Club
        {
            get { return Object as Club; }
        }

        public EventHandler<bool> OnSelect;
        public EventHandler<bool> OnParentSelected;

        public ClubNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory) : base(parent, nodeObject, nodeGameObjectFactory)
        {
            HandleOnParentSelected(this,(Parent as ClubGroupNodeViewModel).IsSelected);
        }
        
        
        
        public void SetSelected(bool isSelected)
        {
            // Repeating the current value raises no event and starts no filtering.
            if (IsSelected != isSelected)
            {
                IsSelected = isSelected;
                OnSelect?.Invoke(this, isSelected);
                EventManager.Instance.GetEvent<OnFilterSessionsByItemEvent>().InvokeFiltering(Club, isSelected);
            }
        }

        public void HandleOnParentSelected(object sender,bool selected)
        {
            OnParentSelected?.Invoke(this, selected);
        }
        
        public bool ParentIsSelected()
        {
            return (Parent as ClubGroupNodeViewModel).IsSelected;
        }

    }
}
