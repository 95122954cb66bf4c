/*
 * A Zenject factory that builds a page from its type. It looks up the prefab registered under the
 * type's name in the screen collector and instantiates it under the parent with injection. It then
 * creates an instance of the page type from the container and attaches the prefab instance to it
 * before running the page's setup steps.
 */
using System;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment
{
    public class CastomPageFactory : PlaceholderFactory<Type, UIScreenCollector, Transform, BasePage>
    {
        private DiContainer _container;

        public CastomPageFactory(DiContainer container)
        {
            _container = container;
        }

        public override BasePage Create(Type type, UIScreenCollector collector, Transform parent)
        {
            GameObject prefab = collector.GetCanvas(type.Name);
            IPageComponent pageComponent = _container.InstantiatePrefabForComponent<IPageComponent>(prefab, parent);

            // The cast throws an InvalidCastException if the requested type is not a BasePage.
            BasePage basePage = (BasePage)_container.Instantiate(type);
            // The page object is created without a GameObject, so InitData attaches the prefab
            // instance before the theme, renaming and Initialize steps run.
            basePage.InitData(pageComponent.GetPage());
            basePage.UpdateColorTheme();
            // Renaming the instance to the type name replaces the "(Clone)" suffix that Unity adds
            // on instantiation.
            basePage.GetPageObject().name = type.Name;
            basePage.IsDestructible = true;
            basePage.Initialize();
            return basePage;
        }
    }
}
