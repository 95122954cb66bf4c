/*
 * Checks serialized fields in Awake, then on Start sends its terrain box collider to listeners of
 * OnDeclareTerrainBoxColliderEvent.
 */
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;

public class TerrainPhysicsColliderComponent : MonoBehaviour
{
    [SerializeField]
    private BoxCollider _terrainBoxCollider;

    private void Awake()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Start()
    {
        EventManager.Instance.GetEvent<OnDeclareTerrainBoxColliderEvent>().InvokeObject(_terrainBoxCollider);
    }
}
