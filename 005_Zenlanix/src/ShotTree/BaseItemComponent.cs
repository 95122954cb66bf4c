/*
 * Base Unity component for shot tree items. Every hook is an empty virtual method that subclasses
 * override to bind item data, react to selection or activation, and style their background.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.ShotTree;

namespace ShotTree {

    public class BaseItemComponent : MonoBehaviour
    {
        /// <summary>
        /// Subclasses set this so that a later call can detach whatever they subscribed to during
        /// binding.
        /// </summary>
        public Action Unsubscribe;     
        public INavigatorItemActions actions;

        internal virtual void Bind(BaseNavigatorItem baseNavigatorItem, Battlehub.UIControls.VirtualizingTreeViewItemDataBindingArgs e, bool isSelected, bool isExpanded)
        {
        }

        public virtual void onSelection(bool isSelected, bool activated)
        {
        }

        public virtual void onActivation(bool selected, bool act) { }


       public virtual void SetBackground(Image bg, bool selected, bool activated) { }
    }

}
