/*
 * Zenject factory that creates a ContextMenuPCController for a parent VisualElement with new,
 * passing no other dependencies.
 */
using Zenlanix.Components.LeftMenu.ShotGroups;
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.UI.Base.Factory
{
    public class ContextMenuPCControllerFactory : PlaceholderFactory<VisualElement, ContextMenuPCController>
    {
        public ContextMenuPCController Create(VisualElement parent){
            return new ContextMenuPCController(parent);
        }
    }
}
