/*
 * Base behaviour for a tag chip: it sizes itself to its label, colors itself from the theme and
 * its group, and keeps a Tag record tied to a TagGroup or to the general group. Awake subscribes
 * to theme changes, applies the colors and then calls the virtual Init. OnDestroy removes the
 * theme handler. A SetAndResize call has to come before removing or editing, because it sets the
 * group reference and the Tag whose name is used to find the matching list entry.
 */
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.Components;
using Zenject;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.EventSystem;

namespace Zenlanix.Tags
{
    public class TagComponent : MonoBehaviour
    {
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        protected Image closeButtonImage;
        [SerializeField]
        protected TMP_Text textField;    
        [SerializeField]
        private float rightSideLength = 45f;
        [SerializeField]
        private LayoutElement elementInfo;
        [SerializeField]
        protected Image groupColor;
    
        private ShotGroup shotGroupReference;
        protected TagGroup tagGroupReference;
        /// <summary>
        /// This record is the one that removal and editing match by name against the group's list;
        /// each SetAndResize call replaces it.
        /// </summary>
        private Tag tag = new Tag();

        private RectTransform tagBody;

        //Constant
        protected const string TagName = "tag_";
        public Tag tagObject = new Tag();
        
        /// <summary>
        /// Fallback stripe color used when a group's color is pure white.
        /// </summary>
        protected readonly Color _generalColor = new Color(0.011764706f, 0.09803922f, 0.15294118f);
        private IUiManager _uiManager;
        private ChangeColorComponent _colorComponent;  
        
        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            // Zenject injects the UI manager, which SetAndResizeShotGroup needs to reach the
            // general tag group.
            _uiManager = uiManager;
        }

        protected void Awake()
        {
            TryGetComponent(out tagBody);
            // _colorComponent may be absent, and SetLocalColors then skips it.
            TryGetComponent(out _colorComponent);

            var colorHandler = ServiceLocator.Instance.ColorChangeController;
            colorHandler.OnChangeColorTheme += ChangeColor;
            ChangeColor();

            Init();
        }

        /// <summary>
        /// Called during Awake. Initialize your stuff in an overridden manner
        /// </summary>
        protected virtual void Init() { }

        private void SetTagGroup(TagGroup group)
        {
            tagGroupReference = group;
            SetTagColor(tagGroupReference.tagGroupColor);
        }
    
        private void SetShotGroup(ShotGroup group)
        {
            shotGroupReference = group;
        }

        protected virtual void SetTagColor(Color color)
        {
            groupColor.color = color == Color.white ? _generalColor : color;

            backgroundImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.inputBackground);
            closeButtonImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.closeButtonIcon);
            textField.color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.tagText);
        }

        protected virtual void ResizeToNewText(string tag, float fontSize)
        {
            name = TagName + tag;
            textField.SetText(tag);
            // The mesh is rebuilt before measuring, so GetRenderedValues reflects the new text and
            // not the old one.
            textField.ForceMeshUpdate();
            Vector2 textSize = textField.GetRenderedValues(false);
        
            if (elementInfo != null)
            {
                // Width is the fixed right-side allowance plus the rendered text width; with the
                // default 45 and a label 80 wide, the preferred width is 125.
                elementInfo.preferredWidth = rightSideLength + textSize.x;
                if (tagBody != null)
                    elementInfo.preferredHeight = tagBody.sizeDelta.y;
            }
            else
            {
                // Without a LayoutElement, the RectTransform itself is resized and keeps its
                // height.
                tagBody.sizeDelta = new Vector2(rightSideLength + textSize.x, tagBody.sizeDelta.y);
            }
        }

        public void RemoveFromTagGroupTags()
        {
            if (tagGroupReference != null)
            {
                List<Tag> list = tagGroupReference.GetTags();
                Tag removed = list.Find(x => x.name == tag.name);
                // The tag is taken out of the list that GetTags returns, and the removed object is
                // broadcast so listeners can react; the chip is destroyed whether or not a group
                // is set.
                list.Remove(removed);
            
                EventSystem.EventManager.Instance.GetEvent<OnRemoveTagEvent>().InvokeObject(removed);
            }
            Destroy(gameObject);
        }

        public virtual void SetToggleGroup(ToggleGroup toggleGroup)
        {
        
        }

        public void SetAndResizeTagGroup(TagGroup group, string str)
        {
            SetTagGroup(group);
            ResizeToNewText(str, textField.fontSize);
            // The group is set first so its colors apply, and the Tag keeps a serializable copy of
            // the group's name, key and color.
            SerializableTagGroup serializableTagGroup = new SerializableTagGroup(group.GetName(), group.libraryKey, group.tagGroupColor);
            tag = new Tag(str, serializableTagGroup);
        }

        public void SetAndResizeShotGroup(ShotGroup group, string str)
        {
            if (group != null)
            {
                SetShotGroup(group);
            }
            ResizeToNewText(str, textField.fontSize);
            // Whatever shot group is passed, the Tag is recorded under the general tag group from
            // the settings page's tag library.
            var generalTagGroup = _uiManager.GetElement<MainSettingsPage>().GetPageComponent<MainSettingsComponent>().TagLibraryController.GetGeneralTagGroup();
            SerializableTagGroup serializableTagGroup = new SerializableTagGroup(generalTagGroup.GetName(), generalTagGroup.libraryKey, generalTagGroup.tagGroupColor);
            tag = new Tag(str, serializableTagGroup);
        }

        protected void OnDestroy()
        {
            var colorHandler = ServiceLocator.Instance.ColorChangeController;
            colorHandler.OnChangeColorTheme -= ChangeColor;
        }
        
        protected void ChangeColor()
        {
            textField.color = ServiceLocator.Instance.ColorChangeController.GetColor<MainSettingsPage>(ContentTypes.tagText);
            SetLocalColors();
        }

        private void OnEnable()
        {
            // Reapplies the theme text color each time the chip is enabled again.
            ChangeColor();
        }

        private void SetLocalColors()
        {
            _colorComponent?.SetLocalColors();
        }

        protected void EditTag(string newTagName)
        {
            if(tagGroupReference != null)
            {
                // The group entry is found by the old name before this.tag is renamed, so both
                // stay in step; if no entry matches, only the label and the local record change.
                Tag tag = tagGroupReference.GetTags().Find(x => x.name == this.tag.name);
                textField.text = newTagName;
                if (tag != null)
                    tag.name = newTagName;
                this.tag.name = newTagName;
            }
        }
    }
}
