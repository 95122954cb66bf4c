/*
 * Zenject factory that builds a TagsMenuController from a parent element and a container element.
 */
using Zenlanix.Tools.Components.LeftMenu.Tags;
using UnityEngine;
using Zenject;
using UnityEngine.UIElements;

namespace Zenlanix.UI.Base.Factory {
    public class TagsMenuControllerFactory : PlaceholderFactory<VisualElement, VisualElement, TagsMenuController> {

        private readonly VisualElement _parent;
        private readonly VisualElement _container;

        public TagsMenuControllerFactory() {

        }

        /// <summary>
        /// Each call makes a new controller with new, so the container injects nothing into it.
        /// </summary>
        public TagsMenuController Create(VisualElement parent, VisualElement container) {
            return new TagsMenuController(parent, container);
        }
    }
}
