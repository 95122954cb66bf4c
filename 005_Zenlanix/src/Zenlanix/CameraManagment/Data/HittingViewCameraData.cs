/*
 * Scene component holding the hitting view camera prefab and its parent transform.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class HittingViewCameraData : MonoBehaviour
    {
        public GameObject cameraPrefab;
        public Transform cameraParent;
    }
}
