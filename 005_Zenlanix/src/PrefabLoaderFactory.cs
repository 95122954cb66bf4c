/*
 * Builds prefab instances from Resources through the Zenject container, so their injections run,
 * strips the "(Clone)" suffix from their names, and wraps each result in an observable that emits
 * once. CreateWithCoordinator also finds the prefab's installer and returns the coordinator that
 * installer bound. CreateUIElement clones a UI Toolkit asset instead of a prefab.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Zenject;


public class PrefabLoaderFactory
{
    private readonly DiContainer _container;

    public PrefabLoaderFactory(DiContainer container) { _container = container; }

    public IObservable<PrefabCoordinatorBase> CreateWithCoordinator(PrefabModelBase model, Transform parent)
    {
        var loadedPrefab = _container.InstantiatePrefabResource(model.PrefabPath, parent);
        // Example: a prefab named "Menu" is instantiated as "Menu(Clone)" and renamed back to
        // "Menu".
        loadedPrefab.name = loadedPrefab.name.Replace("(Clone)", string.Empty).Trim();

        var installer = loadedPrefab.GetComponentInChildren<PrefabInstallerBase>();

        return Observable.Return(installer.Coordinator);
    }

    public IObservable<GameObject> CreatePrefab(string pathToPrefab)
    {
        var loadedPrefab = _container.InstantiatePrefabResource(pathToPrefab);
        loadedPrefab.name = loadedPrefab.name.Replace("(Clone)", string.Empty).Trim();

        return Observable.Return(loadedPrefab);
    }

    public VisualElement CreateUIElement(string pathToPrefab)
    {
        var visTree = UnityEngine.Resources.Load<VisualTreeAsset>(pathToPrefab);
        var clonedTree = visTree.CloneTree();
        // Only the first top-level element of the cloned tree is returned; an empty tree makes
        // First throw.
        return clonedTree.contentContainer.Children().First();

    }
    
    public IObservable<T> CreatePrefabWithType<T>(string pathToPrefab)
    {
        var loadedPrefab = _container.InstantiatePrefabResource(pathToPrefab);
        loadedPrefab.name = loadedPrefab.name.Replace("(Clone)", string.Empty).Trim();

        // If the component is missing, default(T) is emitted, which is null for a component type.
        loadedPrefab.TryGetComponent(out T targetObject);

        return Observable.Return(targetObject);
    }
}
