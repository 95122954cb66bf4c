/*
 * Pairs two copies of a session-configuration display so that changes on one are mirrored on the
 * other. Initialize runs from Awake and takes the SyncEventsComponent on each display root. It
 * builds a single DynamicSyncMediator over both and hands it to each of them. It then finds the
 * club and ball visualizers in each display's children, initializes them, and passes their toggle
 * lists to the mediator in pairs. Tag controllers are looked up and logged. The initialized flag
 * is set only at the end and gates ResynchronizeTags.
 */
using System.Collections;
using System.Collections.Generic;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.Workflows;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

public class DynamicSyncMediatorComponent : MonoBehaviour
{
    [SerializeField] private GameObject objectDisplayOne;
    [SerializeField] private GameObject objectDisplayTwo;
    
    private DynamicSyncMediator dynamicSyncMediator;

    private SyncEventsComponent syncOne;
    private SyncEventsComponent syncTwo;
    
    private ClubTypeVisualizer clubOne;
    private ClubTypeVisualizer clubTwo;

    private BallTypeVisualizer ballOne;
    private BallTypeVisualizer ballTwo;

    private TagGroupController tagGroupOne;
    private TagGroupController tagGroupTwo;
    
    private TagFilteringController tagOne;
    private TagFilteringController tagTwo;

    private bool initialized;
    
    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// This method is public, so it can be run again; each call builds a fresh mediator and
    /// initializes every found component again.
    /// </summary>
    public void Initialize()
    {
        Logger.Log($"Starting Session Configuration Sync (objects): 1 - {objectDisplayOne} ; 2 - {objectDisplayTwo}");

        // The log above runs first, so a missing display is still recorded; returning here leaves
        // initialized false.
        if (objectDisplayOne == null || objectDisplayTwo == null) { return; }
        
        syncOne = objectDisplayOne.GetComponent<SyncEventsComponent>();
        syncTwo = objectDisplayTwo.GetComponent<SyncEventsComponent>();
        
        Logger.Log(1, $"SyncEventsComponent: 1 - {syncOne} ; 2 - {syncTwo}");
        
        dynamicSyncMediator = new DynamicSyncMediator(new List<SyncEventsComponent>(){ syncOne, syncTwo });
        syncOne.Initialize(dynamicSyncMediator);
        syncTwo.Initialize(dynamicSyncMediator);
        
        Logger.Log(2, $"DynamicSyncMediator: {dynamicSyncMediator}");

        // The true argument also searches inactive children, so hidden panels are found.
        clubOne = objectDisplayOne.GetComponentInChildren<ClubTypeVisualizer>(true);
        clubTwo = objectDisplayTwo.GetComponentInChildren<ClubTypeVisualizer>(true);
        
        clubOne.Initialize();
        clubTwo.Initialize();
        
        // This runs after both Initialize calls, so the toggle lists are passed once initialized;
        // the first list comes from display one and the second from display two.
        dynamicSyncMediator.DynamicBatchSync<Toggle>(clubOne.togglesToSync, clubTwo.togglesToSync);
        
        Logger.Log(3, $"ClubTypeVisualizer: 1 - {clubOne} ; 2 - {clubTwo}");
        
        ballOne = objectDisplayOne.GetComponentInChildren<BallTypeVisualizer>(true);
        ballTwo = objectDisplayTwo.GetComponentInChildren<BallTypeVisualizer>(true);
        
        ballOne.Initialize();
        ballTwo.Initialize();
        
        dynamicSyncMediator.DynamicBatchSync<Toggle>(ballOne.togglesToSync, ballTwo.togglesToSync);
        
        Logger.Log(4, $"BallTypeVisualizer: 1 - {ballOne} ; 2 - {ballTwo}");

        tagOne = objectDisplayOne.GetComponentInChildren<TagFilteringController>(true);
        tagTwo = objectDisplayTwo.GetComponentInChildren<TagFilteringController>(true);
        
        Logger.Log(5, $"TagFilteringController: 1 - {tagOne} ; 2 - {tagTwo}");

        tagGroupOne = objectDisplayOne.GetComponentInChildren<TagGroupController>(true);
        tagGroupTwo = objectDisplayTwo.GetComponentInChildren<TagGroupController>(true);
        
        Logger.Log(6, $"TagGroupController: 1 - {tagGroupOne} ; 2 - {tagGroupTwo}");

        initialized = true;
    }
    
    public void ResynchronizeTags()
    {
        // Unity cannot start a coroutine on an inactive GameObject, hence the activeInHierarchy
        // check.
        if(!initialized || !gameObject.activeInHierarchy) {return;}

        StartCoroutine(ResetTags());
    }

    private IEnumerator ResetTags()
    {
        // Waits for the next fixed-update step.
        yield return new WaitForFixedUpdate();
    }
}
