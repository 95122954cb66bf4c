/*
 * Pop-up menu that lists tags as labels at a given position. Each show clears the labels from the
 * previous call, creates one label controller per tag from a prefab under the content element,
 * then moves the menu to the requested coordinates and displays it; Hide only turns off its
 * display.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Tags;
using Zenlanix.Tools.ShotTree.Models;
using JetBrains.Annotations;
using QuickEye.UIToolkit;
using ShotTree;
using UnityEngine;
using UnityEngine.UIElements;

namespace Zenlanix.Tools.Components.LeftMenu.Tags
{
    public class TagsMenuController : UITKComponentBase
    {
        private VisualElement _content;
        public TagsMenuController(VisualElement viewElement, VisualElement container) : base(viewElement)
        {
            _content = container;
        }
        
        private List<TagLabelController> _tags;

        public void Hide()
        {
            Container.SetDisplay(false);
        }
        
        public void SetPositionAndShow(Vector2 position, List<Tag> list)
        {
            // There is nothing to clear on the first call, when no labels have been made yet.
            if (_tags != null)
            {
                // Children are copied to a list first so removing them does not change the
                // collection being enumerated.
                foreach (var element in _content.Children().ToList())
                {
                    _content.Remove(element);
                }
            }
            
            _tags = new List<TagLabelController>();
            
            foreach (var tag in list)
            {
                // Each tag gets its own prefab instance under the content element; an empty list
                // still shows an empty menu.
                var element = CreateElement("Prefabs/LeftMenu/TagLabel", _content);
                var tagLabel = new TagLabelController(element, tag);
                _tags.Add(tagLabel);
            }
            
            // The position is applied as left and top style offsets before the menu is displayed.
            Container.style.left = position.x;
            Container.style.top = position.y;
            Container.SetDisplay(true);
        }
    }
}
