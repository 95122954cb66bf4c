/*
 * Stacks the serialized UI camera onto the base camera that the injected coordinator returns for a
 * fixed layout id, once that camera is emitted.
 */
using System;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Zenject;

namespace Zenlanix.CameraManagment.Cameras
{
    public class UISceneCameraController : MonoBehaviour
    {
        [SerializeField] private Camera                   _camera;
        private                  CameraLocationCoordinator _cameraLocationCoordinator;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraLocationCoordinator)
        {
            _cameraLocationCoordinator = cameraLocationCoordinator;

            _cameraLocationCoordinator.GetCamera("CameraDefaultLayout1")
               .Subscribe(OnCameraReceived)
               .AddTo(this);
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void OnCameraReceived(Camera camera)
        {
            // A null emission is ignored, so nothing is stacked until a real camera arrives.
            if (camera == null)
            {
                return;
            }

            // The render type is not changed here, so the serialized camera must already be set up
            // as an Overlay camera for URP to accept it in the stack.
            camera.GetUniversalAdditionalCameraData().cameraStack.Add(_camera);
        }
    }
}
