/*
 * A poolable scene object; its pool reads its transform and sets its active state, and a SetActive
 * call that throws is logged, not passed on.
 */
using Zenlanix.Pooling;
using UnityEngine;


public class ClubFaceEllipse : MonoBehaviour, IPoolable
{
    public Transform GetTransform()
    {
        return transform;
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        if (gameObject == null)
        {
            return;
        }

        try
        {
            gameObject.SetActive(isObjectActive);
        }
        catch (System.Exception)
        {
            this.Log("Club Face Ellipse game object failed to destroy.");
        }
    }
}
