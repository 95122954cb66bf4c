/*
 * Scene component holding the heatmap camera prefab and its parent transform.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class HeatmapCameraData : MonoBehaviour
    {
        public GameObject cameraPrefab;
        public Transform cameraParent;
    }
}
