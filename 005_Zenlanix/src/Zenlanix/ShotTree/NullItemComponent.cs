/*
 * Drives one row of a virtualized tree view for a null navigator item, showing its selected and
 * activated flags through a background toggle, the background alpha and a bold name. Bind must run
 * first, because the handlers read the stored item. It applies the current selection and
 * subscribes to the item's property changes, leaving a closure in Unsubscribe that detaches that
 * handler.
 */
using System;
using Battlehub.UIControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.ShotTree
{
    public class NullItemComponent : MonoBehaviour
    {
        public Action Unsubscribe;
        public INavigatorItemActions actions;
        [SerializeField] public TreeViewExpander Expander;
        [SerializeField] private TMP_Text Name;
        [SerializeField] private TMP_Text Carry;
        [SerializeField] private Toggle EnabledToggle;
        [SerializeField] private Image EyeImage;

        [SerializeField] public Toggle BackgroundToggle;
        [SerializeField] private Image BackgroundImage;

        [SerializeField] public Image TopShadow;
        [SerializeField] public Image BotShadow;

        [SerializeField] public GameObject PoundSign;

        private PerformanceShot shot;
        private NullNavigatorItem nullNavigatorItem;

        private const string Activated = "Activated";
        private const string Selected = "Selected";

        internal void Bind(NullNavigatorItem nullNavigatorItem, VirtualizingTreeViewItemDataBindingArgs e, bool isSelected)
        {
            this.nullNavigatorItem = nullNavigatorItem;
            onSelection(isSelected || this.nullNavigatorItem.Selected, this.nullNavigatorItem.Activated);
            
            var activator = NavigatorPropertyListeners();
            nullNavigatorItem.PropertyChanged += activator;
            // The handler is kept in a local so the closure removes the same delegate instance
            // that was added; Unsubscribe is replaced on each Bind.
            Unsubscribe = () => nullNavigatorItem.PropertyChanged -= activator;
            // Marks the row as a leaf with nothing to expand.
            e.HasChildren = false;
        }
        
        private System.ComponentModel.PropertyChangedEventHandler NavigatorPropertyListeners()
        {
            return (sender, args) =>
            {
                var vm = nullNavigatorItem;
                // Property names other than Activated and Selected are ignored.
                switch (args.PropertyName)
                {
                    case Activated:
                        onActivation(vm.Selected, vm.Activated);
                        break;
                    case Selected:
                        onSelection(vm.Selected, vm.Activated);
                        break;
                }
            };
        }

        public void onSelection(bool isSelected, bool activated)
        {
            // Either flag counts, so passing false still shows the row as selected when the item
            // itself is selected.
            var selected = isSelected || nullNavigatorItem.Selected;
            if(BackgroundToggle != null)
            {
                // A selected row's toggle cannot be clicked again.
                BackgroundToggle.interactable = !selected;
                BackgroundToggle.isOn = selected;
            }
            
            SetBackground(BackgroundImage, selected, activated);
        }

        public void onActivation(bool selected, bool act)
        {
            SetBackground(BackgroundImage, selected, act);
        }
        
        /// <summary>
        /// The alpha is 0.5 when the row is selected or activated and 0 otherwise, and the zero
        /// duration applies it immediately. The name is bold only when the row is selected, not
        /// when it is merely activated.
        /// </summary>
        private void SetBackground(Image bg, bool selected, bool activated = false)
        {
            BoldText(selected);
            if (selected)
            {
                bg.CrossFadeAlpha(0.5f, 0f, false);
            }
            else
            {
                if (activated)
                {
                    bg.CrossFadeAlpha(0.5f, 0f, false);
                }
                else
                {
                    bg.CrossFadeAlpha(0f, 0f, false);
                }
            }
        }

        private void BoldText(bool bold)
        {
            Name.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
        }
    }
}
