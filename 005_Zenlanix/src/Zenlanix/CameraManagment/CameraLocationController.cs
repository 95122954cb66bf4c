/*
 * Registers its serialized Camera with the CameraLocationCoordinator under the inspector id as
 * soon as Zenject injects it, and on destroy has the coordinator push null to that id's
 * subscribers. OnValidate refills the camera reference from this GameObject in the editor.
 */
namespace Zenlanix.CameraManagment
{
    using System.Collections;
    using Zenlanix.CameraManagment.Locator;
    using UnityEngine;
    using Zenject;

    public class CameraLocationController : MonoBehaviour
    {
        [SerializeField] private string _id;
        [SerializeField] private Camera _camera;
        private CameraLocationCoordinator _cameraManager;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraManager)
        {
            _cameraManager = cameraManager;
            _cameraManager.AddCamera(_id, _camera);
        }

        private void OnValidate()
        {
            TryGetComponent<Camera>(out _camera);
        }

        private void OnDestroy()
        {
            _cameraManager.RemoveCamera(_id);
        }

        private static IEnumerable CameraIds => CameraId.ALL_CAMERA_IDS;
    }
}
