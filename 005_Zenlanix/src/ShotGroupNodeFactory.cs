/*
 * Creates one shot-group row per shot group in the list under a fixed parent and returns their
 * components in list order. Unlike the plain-Instantiate factories, copies are made through a
 * Zenject-bound nested factory, so injected dependencies on the prefab's components are filled.
 * Awake checks the inspector references, and the injected factory must be in place before
 * InstantiateShotGroupNodes runs.
 */
using Zenlanix.PathTree.ViewModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class ShotGroupNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabShotGroupNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    ShotGroupFactory _shotGroupFactory = default!;
    [Inject]
    private void Constructor(ShotGroupFactory shotGroupFactory)
    {
        _shotGroupFactory = shotGroupFactory;
    }

    private void Awake()
    {
        if(prefabShotGroupNode == null) 
            throw new ArgumentNullException("prefabShotGroupNode was null on Awake");

        if(parentGameObject == null) 
            throw new ArgumentNullException("parentGameObject was null on Awake");
    }

    public List<ShotGroupNodeComponent> InstantiateShotGroupNodes(List<ShotGroup> shotGroups)
    {
        if(shotGroups == null)
            throw new ArgumentNullException("shotGroups was null!");

        List<ShotGroupNodeComponent> shotGroupNodes = new List<ShotGroupNodeComponent>();
        foreach (var shot in shotGroups)
        {
            // The nested factory returns null when the prefab lacks ShotGroupNodeComponent, and
            // the check below turns that into an exception. An empty list yields an empty result.
            ShotGroupNodeComponent shotComponent = _shotGroupFactory.Create(prefabShotGroupNode, parentGameObject.transform);

            if (shotComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabShotGroupNode)} does not have script attached: {nameof(ShotNodeComponent)}");

            shotGroupNodes.Add(shotComponent);
        }

        return shotGroupNodes;
    }

    /// <summary>
    /// Overrides Create to instantiate the given prefab through the DiContainer under the given
    /// parent, instead of using Zenject's default binding.
    /// </summary>
    public class ShotGroupFactory : PlaceholderFactory<GameObject, Transform, ShotGroupNodeComponent>
    {
        DiContainer _container;
        public ShotGroupFactory(DiContainer container)
        {
            _container = container;
        }

        public override ShotGroupNodeComponent Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent).GetComponent<ShotGroupNodeComponent>();
        }
    }
}
