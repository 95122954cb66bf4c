/*
 * Instantiates one shot row from a prefab for each shot in the list, under a fixed parent, and
 * returns the components in list order. The shots are only counted, so the caller binds each
 * component to its shot. Awake rejects missing inspector references at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix;

public class ShotNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabShotNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    private void Awake()
    {
        if(prefabShotNode == null)
            throw new ArgumentNullException($"prefabShotNode was null on Awake");

        if(parentGameObject == null) 
            throw new ArgumentNullException($"parentGameObject was null on Awake");
    }

    public List<ShotNodeComponent> InstantiateShotNodes(List<PerformanceShot> shots)
    {
        if(shots == null)
            throw new ArgumentNullException("shots was null!");

        List<ShotNodeComponent> shotNodes = new List<ShotNodeComponent>();
        foreach (var shot in shots)
        {
            // A prefab without ShotNodeComponent throws here, and any rows made earlier in this
            // call stay in place.
            ShotNodeComponent shotComponent = Instantiate(prefabShotNode, parentGameObject.transform).GetComponent<ShotNodeComponent>();

            if(shotComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabShotNode)} does not have script attached: {nameof(ShotNodeComponent)}");

            shotNodes.Add(shotComponent);
        }

        return shotNodes;
    }
}
