/*
 * Draws a childless placeholder row in the shot tree that only reflects selection: the name turns
 * bold while selected and the background is shown at full alpha.
 */
using System;
using Battlehub.UIControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.ShotTree
{
    public class ShotGoesHereItemComponent : MonoBehaviour
    {
        public Action Unsubscribe;

        public INavigatorItemActions actions;

        [SerializeField]
        public TreeViewExpander Expander;

        [SerializeField]
        private TMP_Text Name;

        [SerializeField]
        public Toggle BackgroundToggle;

        [SerializeField]
        private Image BackgroundImage;

        [SerializeField]
        public Image TopShadow;

        [SerializeField]
        public Image BotShadow;

        private ShotGoesHereNavigatorItem shotGoesHereNavigatorItem;

        /// <summary>
        /// The item's own Selected flag counts as well as isSelected, so the row is highlighted
        /// when either one says so.
        /// </summary>
        internal void Bind(ShotGoesHereNavigatorItem shotGoesHereNavigatorItem, VirtualizingTreeViewItemDataBindingArgs e,
                           bool isSelected)
        {
            this.shotGoesHereNavigatorItem = shotGoesHereNavigatorItem;
            onSelection(isSelected || this.shotGoesHereNavigatorItem.Selected, this.shotGoesHereNavigatorItem.Activated);

            e.HasChildren = false;
        }

        public void onSelection(bool isSelected, bool activated)
        {
            bool selected = isSelected || shotGoesHereNavigatorItem.Selected;

            if (BackgroundToggle != null)
            {
                // A selected row's toggle is made non-interactable, so clicking it again cannot
                // switch the selection off from here.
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
        /// Every call shows the background at full alpha instantly; only the bold name follows the
        /// selected flag.
        /// </summary>
        private void SetBackground(Image bg, bool selected, bool activated = false)
        {
            BoldText(selected);
            bg.CrossFadeAlpha(1f, 0f, false);
        }

        private void BoldText(bool bold)
        {
            Name.fontStyle = bold ? FontStyles.Bold : FontStyles.Normal;
        }
    }
}
