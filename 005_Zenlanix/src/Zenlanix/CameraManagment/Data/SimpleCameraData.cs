/*
 * Scene component holding a simple camera prefab and its parent transform.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class SimpleCameraData : MonoBehaviour
    {
        public GameObject cameraPrefab;
        public Transform cameraParent;
    }
}
