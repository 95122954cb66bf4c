/*
 * Creates one tag row from a prefab for each tag, under a fixed parent, and returns the components
 * in list order for the caller to bind. Awake checks the inspector references, so a missing one
 * fails when the object wakes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Tags;

public class TagNodeFactory : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabTagNode = null!;
    [SerializeField]
    private GameObject parentGameObject = null!;

    private void Awake()
    {
        if(prefabTagNode == null)
            throw new ArgumentNullException("prefabTagNode was null on Awake");

        if(parentGameObject == null)
            throw new ArgumentNullException("parentGameObject was null on Awake");
    }

    public List<TagNodeComponent> InstantiateTagNodes(List<Tag> tags)
    {
        if(tags == null)
            throw new ArgumentNullException("tags was null!");

        List<TagNodeComponent> tagNodes = new List<TagNodeComponent>();
        foreach (Tag tag in tags)
        {
            // A prefab lacking TagNodeComponent throws here, and earlier rows from this call are
            // left in place.
            TagNodeComponent tagNodeComponent = Instantiate(prefabTagNode, parentGameObject.transform).GetComponent<TagNodeComponent>();

            if(tagNodeComponent == null)
                throw new NullReferenceException($"GameObject instantiated with {nameof(prefabTagNode)} does not have script attached: {nameof(TagNodeComponent)}");

            tagNodes.Add(tagNodeComponent);
        }

        return tagNodes;
    }
}
