/*
 * Scene component holding the top and side flight view camera prefabs and the parent transform
 * they share.
 */
namespace Zenlanix.CameraManagment.Data
{
    using UnityEngine;

    public class FlightViewCameraData : MonoBehaviour
    {
        public GameObject topFlightViewCameraPrefab;
        public GameObject sideFlightViewCameraPrefab;
        public Transform cameraParent;
    }
}
