/*
 * Zenject factory that creates a DeviceSelectorController for a given parent VisualElement, with
 * no further dependencies.
 */
using UnityEngine.UIElements;
using Zenject;

namespace Zenlanix.UI.Base.Factory
{
public class DeviceSelectorControllerFactory : PlaceholderFactory<VisualElement, DeviceSelectorController>{
    public DeviceSelectorController Create(VisualElement parent) {
        return new DeviceSelectorController(parent);
    }
}
}
