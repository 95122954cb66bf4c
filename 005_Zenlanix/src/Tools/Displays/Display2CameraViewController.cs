/*
 * Shows the camera that the coordinator reports under CameraDefaultLayout2 in a RawImage. Each
 * non-null camera received gets a new screen-sized RenderTexture as its target, and the same
 * texture is assigned to the RawImage.
 */
using System;
using Zenlanix.CameraManagment.Locator;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Zenject;

namespace Tools.Displays
{
    public class Display2CameraViewController : MonoBehaviour
    {
        private const int RenderTextureDepth = 24;

        [SerializeField] private RawImage _rawImage;

        private Camera _camera;
        private RenderTexture _renderTexture;
        private CameraLocationCoordinator _cameraLocationCoordinator;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraLocationCoordinator)
        {
            _cameraLocationCoordinator = cameraLocationCoordinator;
            _cameraLocationCoordinator.GetCamera("CameraDefaultLayout2").Subscribe(OnCameraReceived).AddTo(this);
        }
        
        private void Awake()
        {
            // White leaves the camera image untinted.
            _rawImage.color = Color.white;
        }

        private void OnValidate()
        {
            TryGetComponent(out _rawImage);
        }

        private void OnCameraReceived(Camera camera)
        {
            // A null emission is ignored, so the last camera and texture stay in place.
            if (camera == null) return;
            _camera = camera;
            CreateRenderTexture();
        }

        private void CreateRenderTexture()
        {
            var width = Screen.width;
            var height = Screen.height;
            // The previous texture is released and destroyed before a new one is made, so repeated
            // emissions do not pile up textures.
            if (_renderTexture != null)
            {
                _renderTexture.Release();
                Destroy(_renderTexture);
            }
            _renderTexture = new RenderTexture(width, height,RenderTextureDepth);
            _renderTexture.Create();
            _camera.targetTexture = _renderTexture;
            _rawImage.texture = _renderTexture;
        }
    }
}
