/*
 * Creates one table club-group row per shot group passed in, under a fixed parent, and returns
 * their components in input order for the caller to bind. Shot groups, not club groups, set the
 * count. Awake rejects missing inspector references at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.DataStructures.Club;
using Zenlanix;

public class TableClubGroupNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabClubGroupNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    private void Awake()
    {
        if(prefabClubGroupNode == null)
            throw new ArgumentNullException("prefabClubGroupNode was null on Awake");

        if(parentGameObject == null)
            throw new ArgumentNullException("parentGameObject was null on Awake");
    }

    public List<TableClubGroupNodeComponent> InstantiateClubGroupNodes(List<ShotGroup> shotGroups)
    {
        if(shotGroups == null)
            throw new ArgumentNullException("shotGroups was null!");

        List<TableClubGroupNodeComponent> clubGroupNodes = new List<TableClubGroupNodeComponent>();
        foreach (ShotGroup clubGroup in shotGroups)
        {
            // Plain Instantiate gives no injection. An empty list returns an empty list, and a
            // prefab lacking TableClubGroupNodeComponent throws after earlier rows already exist.
            TableClubGroupNodeComponent clubGroupNodeComponent = Instantiate(prefabClubGroupNode, parentGameObject.transform).GetComponent<TableClubGroupNodeComponent>();
            if (clubGroupNodeComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabClubGroupNode)} does not have script attached: {nameof(TableShotNodeComponent)}");

            clubGroupNodes.Add(clubGroupNodeComponent);
        }

        return clubGroupNodes;
    }
}
