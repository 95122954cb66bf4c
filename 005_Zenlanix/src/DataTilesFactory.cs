/*
 * Creates data tiles from a prefab under a given parent through the Zenject container, so the new
 * tile's injected members are filled.
 */
using Zenject;
using UnityEngine;

public class DataTilesFactory : PlaceholderFactory<GameObject, Transform, DataTileComponent>
{
    private DiContainer _container;

    public DataTilesFactory(DiContainer container)
    {
        _container = container;
    }

    public override DataTileComponent Create(GameObject prefab, Transform parent)
    {
        return _container.InstantiatePrefabForComponent<DataTileComponent>(prefab, parent);
    }
}
