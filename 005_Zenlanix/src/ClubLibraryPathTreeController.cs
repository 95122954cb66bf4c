/*
 * Builds a club library tree from a sorted map of club type keys to club names.
 * ConstructTreeWithDict destroys any earlier tree, binds this controller to a new root and inserts
 * one club-group node per map entry. Each entry becomes a ClubTypeGroup, named from the serialized
 * ClubLibrary, holding one Club per name. ResetAllSelections walks the built tree and clears group
 * and club selections.
 */
using System.Collections.Generic;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.PathTree;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using TMPro;
using UnityEngine;
using Zenject;

public class ClubLibraryPathTreeController : NodeController
{
    [SerializeField] private ClubLibrary clubLibrary;
    /// <summary>
    /// Null until a tree is built; ResetAllSelections expects it to be set.
    /// </summary>
    public PathTreeViewModel tree { get; private set; }
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
    }

    public void ConstructTreeWithDict(SortedDictionary<int, List<string>> dict)
    {
        tree?.Destroy();

        tree = new PathTreeViewModel(transformChildContainer);
        // Initialize must run before InsertGroups so the root is bound to this controller and its
        // child container.
        Initialize(tree.Root, transformChildContainer, new EventContainer());
        InsertGroups(dict);
    }

    private void ConstructTree(ClubLibrary library)
    {
        tree?.Destroy();

        tree = new PathTreeViewModel(transformChildContainer);

        Initialize(tree.Root, transformChildContainer, new EventContainer());
    }

    private void InsertGroups(SortedDictionary<int, List<string>> dict)
    {
        var clubGroups = CreateClubTypeGroups(dict);

        // SortedDictionary yields keys in ascending order, and each group is inserted at its own
        // index, so rows appear in key order.
        for (var index = 0; index < clubGroups.Count; index++)
        {
            ClubTypeGroup clubTypeGroup = clubGroups[index];
            var newNode = new ClubGroupNodeViewModel(tree.Root, clubTypeGroup, childNodeGameObjectFactory);
            tree.Root.InsertChild(newNode, index);
        }

        if (!tree.Root.Expanded)
        {
            tree.Root.Expand();
        }
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        return new ClubGroupNodeEventContainer(eventContainer, tree.Root);
    }

    //On return to shots, clubs need to be unselected
    public void ResetAllSelections()
    {
        foreach (var child in tree.Root.Children)
        {
            if (child is ClubGroupNodeViewModel clubGroup)
            {
                // Clears the group flag first, then each club node one by one.
                clubGroup.SetGroupSelected(false);

                foreach (var club in clubGroup.Children)
                {
                    if (club is ClubNodeViewModel clubNode)
                    {
                        clubNode.SetSelected(false);
                    }
                }
            }
        }
    }

    public List<ClubTypeGroup> CreateClubTypeGroups(SortedDictionary<int, List<string>> dict)
    {
        var clubGroups = new List<ClubTypeGroup>();

        foreach (var item in dict)
        {
            var clubTypeGroup = new ClubTypeGroup();
            // The type key is used to look up the group's display name in the library's club
            // groups.
            clubTypeGroup.SetClubTypeName(clubLibrary.GetClubGroups[item.Key].GetClubTypeName);
            var clubs = new List<Club>();

            // Example: an entry with key 2 and two names gives one group holding two clubs, each
            // with ClubType 2.
            foreach (var clubName in item.Value)
            {
                var club = new Club();
                club.ClubName = clubName;
                club.ClubType = item.Key;
                clubs.Add(club);
            }

            clubTypeGroup.Clubs = clubs;
            clubGroups.Add(clubTypeGroup);
        }

        return clubGroups;
    }
}
