/*
 * When a collider whose name contains Projectile enters this trigger, moves it to layer 17, sets
 * its Rigidbody angular drag to 50 and sets its material render queue to 1499.
 */
using UnityEngine;

public class HoleHitDetector : MonoBehaviour
{
    private const int holeRenderQueue = 1499;
    private const string ProjectileName = "Projectile";
    private const float AngularDrag = 50;
    private const int Layer = 17;

    void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains(ProjectileName))
        {
            other.gameObject.layer = Layer;
            other.gameObject.GetComponent<Rigidbody>().angularDrag = AngularDrag;
            other.GetComponent<MeshRenderer>().material.renderQueue = holeRenderQueue;
        }
    }
}
