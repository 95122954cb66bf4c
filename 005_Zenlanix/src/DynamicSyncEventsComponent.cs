/*
 * Holds a SyncEventsComponent reference that can be assigned at runtime through Initialize.
 */
using UnityEngine;

public class DynamicSyncEventsComponent : MonoBehaviour
{
    [SerializeField]
    private SyncEventsComponent syncEventsComponent;

    public void Initialize(SyncEventsComponent @dynamic)
    {
        syncEventsComponent = @dynamic; 
    }
}
