/*
 * Tilts itself one degree about x on Awake and gives any colliding object named Projectile an
 * angular drag of 10.
 */
using UnityEngine;

public class GreenEncounter : MonoBehaviour {

    private const string ProjectileObjectName = "Projectile";

    private const float AngularDrag = 10f;

    void Awake () {
        transform.localEulerAngles += new Vector3(1, 0, 0);
    }
	
	void OnCollisionEnter(Collision collision)
	{
	    if (collision.gameObject.name == ProjectileObjectName)
	    {
	        collision.gameObject.GetComponent<Rigidbody>().angularDrag = AngularDrag;
	    }
	}
}
