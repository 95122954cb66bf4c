/*
 * Shows one tag as a label whose text is the tag name and whose background is the colour of the
 * tag's group.
 */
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
    public class TagLabelController : UITKComponentBase
    {
        [Q("Label")]
        private ScalableLabel _label;
        
        public VisualElement Container;
        private Tag _model;
        
        public TagLabelController(VisualElement root, Tag model) : base(root)
        {
            _model = model;
            Container = root;

            _label.TextValue = _model.name;
            // The tag group's colour is cast to a Unity Color so the label background can use it.
            _label.SetBackgroundColor((Color)_model.tagGroup.tagGroupColor);
        }
    }
}
