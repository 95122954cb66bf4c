/*
 * Creates one club-group row from a prefab for each club type group passed in, parents every copy
 * under one container object, and returns their components in input order for the caller to bind
 * to data. Awake checks both inspector references, so a missing one fails at startup rather than
 * on the first build call.
 */
#nullable enable
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.DataStructures.Club;
using Zenlanix;
using Zenlanix.PathTree;
using Zenject;

public class ClubGroupNodeFactory : MonoBehaviour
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

    public List<ClubGroupNodeComponent> InstantiateClubGroupNodes(List<ClubTypeGroup> clubGroups)
    {
        if(clubGroups == null)
            throw new ArgumentNullException("clubGroups was null!");

        List<ClubGroupNodeComponent> clubGroupNodes = new List<ClubGroupNodeComponent>();
        foreach (var clubGroup in clubGroups)
        {
            // Only the number of groups matters here, and an empty list returns an empty list.
            // Plain Instantiate gives the copy no injection. A prefab without the component throws
            // after earlier copies from this call are already placed under the parent.
            ClubGroupNodeComponent clubGroupNodeComponent = Instantiate(prefabClubGroupNode, parentGameObject.transform).GetComponent<ClubGroupNodeComponent>();
            if (clubGroupNodeComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabClubGroupNode)} does not have script attached: {nameof(ClubGroupNodeComponent)}");

            clubGroupNodes.Add(clubGroupNodeComponent);
        }

        return clubGroupNodes;
    }
}
