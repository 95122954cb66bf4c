/*
 * Scene component holding the UI camera prefab and its parent transform.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class UICameraData : MonoBehaviour
    {
        public GameObject cameraPrefab;
        public Transform cameraParent;
    }
}
