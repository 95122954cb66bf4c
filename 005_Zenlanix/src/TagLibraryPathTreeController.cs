/*
 * Builds the tag library tree from a dictionary of serialized tag groups and their tags, and can
 * clear every selection in it. ConstructTreeWithDict destroys any existing tree and initializes a
 * new root with a plain EventContainer. It then turns each key into a new TagGroup instance
 * holding the paired tag list and inserts one TagGroupNodeViewModel per group, in dictionary
 * enumeration order.
 */
using System.Collections.Generic;
using DataSystem;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Tags;
using UnityEngine;
using Zenject;

public class TagLibraryPathTreeController : NodeController
{
    public PathTreeViewModel Tree { get; private set; }
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
    }

    private void ConstructTree(TagLibrary library)
    {
        Tree?.Destroy();
        
        Tree = new PathTreeViewModel(transformChildContainer);
        Initialize(Tree.Root, transformChildContainer, new EventContainer());
    }

    public void ConstructTreeWithDict(Dictionary<SerializableTagGroup, List<Tag>> dict)
    {
        Tree?.Destroy();
        
        Tree = new PathTreeViewModel(transformChildContainer);
        Initialize(Tree.Root, transformChildContainer, new EventContainer());
        InsertGroups(dict);
    }

    private void InsertGroups(Dictionary<SerializableTagGroup, List<Tag>> dict)
    {
        List<TagGroup> groupsToInsert = new List<TagGroup>();
        
        foreach (var pair in dict)
        {
            groupsToInsert.Add(DeserializeTagGroup(pair.Key, pair.Value));
        }

        // Inserting at index i keeps the nodes in the order the dictionary yielded them.
        for (int i = 0; i < groupsToInsert.Count; i++)
        {
            TagGroup tagGroup = groupsToInsert[i];
            var tagGroupNodeViewModel = new TagGroupNodeViewModel(Tree.Root, tagGroup, childNodeGameObjectFactory);
            Tree.Root.InsertChild(tagGroupNodeViewModel, i);
        }

        // The root is expanded only when it is collapsed and allowed to expand.
        if (!Tree.Root.Expanded && Tree.Root.CanExpand())
        {
            Tree.Root.Expand();
        }
    }

    /// <summary>
    /// Root children get a TagGroupNodeEventContainer, the type TagGroupNodeController casts to in
    /// Initialize and throws without.
    /// </summary>
    protected override EventContainer ConstructChildEventContainer()
    {
        return new TagGroupNodeEventContainer(eventContainer, Tree.Root);
    }

    /// <summary>
    /// Creates a new ScriptableObject on every call. The name and color come from the serialized
    /// form, and the tag list is the same list object that was in the dictionary.
    /// </summary>
    private TagGroup DeserializeTagGroup(SerializableTagGroup serialized, List<Tag> tags)
    {
        TagGroup tagGroup = ScriptableObject.CreateInstance<TagGroup>();
        tagGroup.SetGroupName(serialized.tagGroupName);
        tagGroup.tagGroupColor = (Color)serialized.tagGroupColor;
        tagGroup.tags = tags;
        
        return tagGroup;
    }

    /// <summary>
    /// Clears the selection of each group and then of each tag under it. Tree is read without a
    /// check, so a tree must have been built first.
    /// </summary>
    public void ResetAllSelections()
    {
        foreach (var node in Tree.Root.Children)
        {
            TagGroupNodeViewModel tagGroupNodeViewModel = node as TagGroupNodeViewModel;

            if (tagGroupNodeViewModel != null)
            {
                tagGroupNodeViewModel.SetGroupSelected(false);
                
                foreach (var tagGroupNode in tagGroupNodeViewModel.Children)
                {
                    TagNodeViewModel tagNodeViewModel = tagGroupNode as TagNodeViewModel;
                    
                    if (tagNodeViewModel != null)
                    {
                        tagNodeViewModel.SetSelected(false);
                    }
                }
            }
        }
    }
    
}
