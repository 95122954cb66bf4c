/*
 * Instantiates one club row from a prefab per club in the list, under a fixed parent, and hands
 * back the components in list order. The club data is not passed to them here, so the caller pairs
 * rows with clubs by index. Awake rejects missing inspector references at startup.
 */
#nullable enable
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.DataStructures.Club;
using Zenlanix;
using Zenlanix.PathTree;

public class ClubNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabClubNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    private void Awake()
    {
        if(prefabClubNode == null)
            throw new ArgumentNullException("prefabClubNode was null on Awake");

        if(parentGameObject == null)
            throw new ArgumentNullException("parentGameObject was null on Awake");
    }

    public List<ClubNodeComponent> InstantiateClubNodes(List<Club> clubs)
    {
        if(clubs == null)
            throw new ArgumentNullException("clubs was null!");

        List<ClubNodeComponent> clubNodes = new List<ClubNodeComponent>();
        foreach (Club club in clubs)
        {
            // Plain Instantiate gives no injection. A prefab without ClubNodeComponent throws, and
            // copies made in earlier iterations stay in place.
            ClubNodeComponent clubNodeComponent = Instantiate(prefabClubNode, parentGameObject.transform).GetComponent<ClubNodeComponent>();
            if (clubNodeComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabClubNode)} does not have script attached: {nameof(ClubNodeComponent)}");

            clubNodes.Add(clubNodeComponent);
        }

        return clubNodes;
    }
}
