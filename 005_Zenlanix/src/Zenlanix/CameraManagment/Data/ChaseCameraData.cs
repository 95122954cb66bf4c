/*
 * Scene component holding the chase camera prefab and its parent transform.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class ChaseCameraData : MonoBehaviour
    {
        public GameObject cameraPrefab;
        public Transform cameraParent;
    }
}
