/*
 * A poolable scene object; its pool reads its transform and switches it on or off when reusing it.
 */
using Zenlanix.Pooling;
using UnityEngine;


public class ClubBallPathLine : MonoBehaviour, IPoolable
{
    public Transform GetTransform()
    {
        return transform;
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        gameObject.SetActive(isObjectActive);
    }
}
