/*
 * Instantiates one tag-group row from a prefab per tag group, under a fixed parent, and returns
 * the components in list order. Binding each row to its tag group is left to the caller. Awake
 * rejects a missing prefab or parent at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.Tags;

public class TagGroupNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabTagGroupNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    private void Awake()
    {
        if(prefabTagGroupNode == null)
            throw new ArgumentNullException("prefabTagGroupNode was null on Awake");
        if(parentGameObject == null)
            throw new ArgumentNullException("parentGameObject was null on Awake");
    }

    public List<TagGroupNodeComponent> InstantiateTagGroupNodes(List<TagGroup> tagGroups)
    {
        if(tagGroups == null)
            throw new ArgumentNullException("tagGroups was null!");

        List<TagGroupNodeComponent> tagGroupNodes = new List<TagGroupNodeComponent>();
        foreach (TagGroup tagGroup in tagGroups)
        {
            // Plain Instantiate means no injection. An empty list gives an empty result, and a
            // missing TagGroupNodeComponent throws after earlier rows are placed.
            TagGroupNodeComponent tagGroupNodeComponent = Instantiate(prefabTagGroupNode, parentGameObject.transform).GetComponent<TagGroupNodeComponent>();
            if(tagGroupNodeComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabTagGroupNode)} does not have script attached: {nameof(TagGroupNodeComponent)}");

            tagGroupNodes.Add(tagGroupNodeComponent);
        }

        return tagGroupNodes;
    }
}
