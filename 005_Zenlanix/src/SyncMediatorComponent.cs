/*
 * Links two display objects so they share one SyncMediator. Initialize, called from Awake and also
 * public, fetches the SyncEventsComponent on each object. It then builds a mediator over both
 * objects and hands that mediator to each component.
 */
using System.Collections.Generic;
using Zenlanix.Tools;
using Zenlanix.Workflows;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// Should be placed upon two objects which are intended to share Session Configuration.
/// </summary>
public class SyncMediatorComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject objectDisplayOne;
    [SerializeField]
    private GameObject objectDisplayTwo;

    private SyncMediator syncMediator;

    private SyncEventsComponent syncOne;
    private SyncEventsComponent syncTwo;

    private bool initialized = false;

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        Logger.Log($"Starting Session Configuration Sync (objects): 1 - {objectDisplayOne} ; 2 - {objectDisplayTwo}");

        // If either object is missing, the method returns after logging and no mediator is
        // created.
        if (objectDisplayOne == null || objectDisplayTwo == null)
            return;

        syncOne = objectDisplayOne.GetComponent<SyncEventsComponent>();
        syncTwo = objectDisplayTwo.GetComponent<SyncEventsComponent>();

        Logger.Log(1 , $"SyncEventsComponent: 1 - {syncOne} ; 2 - {syncTwo}");

        // Each call builds a new mediator, so calling Initialize again relinks both components to
        // a fresh one.
        syncMediator = new SyncMediator(new List<GameObject> { objectDisplayOne, objectDisplayTwo });

        syncOne.Initialize(syncMediator);
        syncTwo.Initialize(syncMediator);
    }
}
