/*
 * Makes one table shot row from a prefab for each shot in the list, under a fixed parent, and
 * returns the components in list order without binding them to the shots. Awake checks both
 * inspector references, so a missing one fails at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix;


public class TableShotNodeFactory : MonoBehaviour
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

    public List<TableShotNodeComponent> InstantiateTableShotNodes(List<PerformanceShot> shots)
    {
        if(shots == null)
            throw new ArgumentNullException("shots was null!");

        List<TableShotNodeComponent> shotNodes = new List<TableShotNodeComponent>();
        foreach (var shot in shots)
        {
            // A prefab without TableShotNodeComponent throws here, and rows made earlier in the
            // call remain under the parent.
            TableShotNodeComponent shotComponent = Instantiate(prefabShotNode, parentGameObject.transform).GetComponent<TableShotNodeComponent>();

            if(shotComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabShotNode)} does not have script attached: {nameof(TableShotNodeComponent)}");

            shotNodes.Add(shotComponent);
        }

        return shotNodes;
    }
}
