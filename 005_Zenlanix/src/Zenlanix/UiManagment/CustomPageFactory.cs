/*
 * Creates a page at runtime from its type. The prefab is looked up in the collector under the
 * type's short name and instantiated through Zenject under the parent. The page class is then
 * built by the container and set up in order: data, colour theme, object name, destructible flag,
 * then Initialize.
 */
using System;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Zenlanix.UiManagment
{
    public class CustomPageFactory : PlaceholderFactory<System.Type, UIScreenCollector, Transform, BasePage>
    {
        private DiContainer _container;

        public CustomPageFactory(DiContainer container)
        {
            _container = container;
        }

        public override BasePage Create(Type type, UIScreenCollector collector, Transform parent)
        {
            var page = collector.GetCanvas(type.Name);
            var component = _container.InstantiatePrefabForComponent<IPageComponent>(page, parent);

            var instance = _container.Instantiate(type);
            
            // Throws InvalidCastException if the type is not a BasePage. Naming the object after
            // the type lets UiManager.GetElement(name) find it by type name.
            var castedInstance = (BasePage) instance;
            castedInstance.InitData(component.GetPage());
            castedInstance.UpdateColorTheme();
            castedInstance.GetPageObject().name = type.Name;
            castedInstance.IsDestructible = true;
            castedInstance.Initialize();
            return castedInstance;
        }
    }
}
