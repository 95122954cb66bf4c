/*
 * Stacks this object's camera as an overlay on the base camera that the injected coordinator
 * returns for the serialized camera id. The stacking happens once that camera is emitted.
 */
using Zenlanix.CameraManagment.Locator;
using Zenlanix.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Zenject;

namespace Zenlanix.CameraManagment.Cameras
{
    public class ScreenSpaceCameraController : MonoBehaviour
    {
        [SerializeField] private string                  _cameraId = "UICameraDisplay1";
        [SerializeField] private Camera                  _camera;
        private                  CameraLocationCoordinator _cameraLocationCoordinator;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraLocationCoordinator)
        {
            _cameraLocationCoordinator = cameraLocationCoordinator;

            // The lookup uses the serialized camera id to pick the base camera.
            _cameraLocationCoordinator.GetCamera(_cameraId)
               .Subscribe(OnCameraReceived)
               .AddTo(this);
        }

        private static  System.Collections.IEnumerable  CameraIds => CameraId.ALL_CAMERA_IDS;

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
            // In the editor this replaces the serialized camera with the Camera on this
            // GameObject, or with null if there is none.
            TryGetComponent(out _camera);
        }

        private void OnCameraReceived(Camera camera)
        {
            // A null emission is ignored, so nothing is stacked until a real camera arrives.
            if (camera == null)
                return;

            // URP only accepts Overlay cameras in a camera stack, so the render type is switched
            // before the camera is added to the base camera's stack.
            _camera.GetUniversalAdditionalCameraData().renderType = UnityEngine.Rendering.Universal.CameraRenderType.Overlay;
            camera.GetUniversalAdditionalCameraData().cameraStack.Add(_camera);
        }
    }
}
