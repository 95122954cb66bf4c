/*
 * Zenject factory that instantiates the given prefab under a parent through the container, so its
 * dependencies are injected, and returns its EllipseComponent.
 */
using Zenlanix.Tools;
using UnityEngine;
using Zenject;

public class EllipseFactory : PlaceholderFactory<GameObject, Transform, EllipseComponent>
{
	private DiContainer _container;

	public EllipseFactory(DiContainer container)
	{
		_container = container;
	}

	public override EllipseComponent Create(GameObject prefab, Transform parent)
	{
		return _container.InstantiatePrefabForComponent<EllipseComponent>(prefab, parent);
	}
}
