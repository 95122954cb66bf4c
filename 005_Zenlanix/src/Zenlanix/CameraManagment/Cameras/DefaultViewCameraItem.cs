/*
 * Connects the default layout to two cameras found by id through the CameraLocationCoordinator:
 * "CameraDefaultLayout1" becomes the main camera and "CameraDefaultLayout2" the second-display
 * camera. When the second camera arrives, the item hooks the target-display change event and sizes
 * both viewports. Each display change repeats that sizing and then fits the DefaultLayoutPage
 * canvas to the main camera's aspect.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using System;
    using Zenlanix.CameraManagment.Locator;
    using Zenlanix.EventSystem;
    using Zenlanix.UiManagment;
    using Zenlanix.UiManagment.Pages;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// Handles the setup of the DefaultViewCamera's renderTexture.
    /// </summary>
    public class DefaultViewCameraItem : BaseCameraItem
    {
        private Camera _secondDisplayCamera;
        private const float CameraSpacer = 0.01f;
        private IUiManager _uiManager;
        private CameraLocationCoordinator _cameraLocationCoordinator;
        private IDisposable _disposable;

        /// <summary>
        /// Both camera subscriptions are held together in _disposable.
        /// </summary>
        public DefaultViewCameraItem(IUiManager uiManager, CameraLocationCoordinator cameraLocationCoordinator)
        {
            _uiManager = uiManager;
            _cameraLocationCoordinator = cameraLocationCoordinator;
            // The coordinator backs each id with a BehaviorSubject, so each Subscribe call
            // delivers the current value (a camera or null) at once. Camera 1 is subscribed first,
            // so _camera is already set when camera 2's handler sizes the viewports.
            _disposable = new CompositeDisposable(
                _cameraLocationCoordinator.GetCamera("CameraDefaultLayout1").Subscribe(OnCamera1Received),
                _cameraLocationCoordinator.GetCamera("CameraDefaultLayout2").Subscribe(OnCamera2Received));
        }

        /// <summary>
        /// Throws if the second-display camera has not arrived yet or was last emitted as null.
        /// </summary>
        public void SetSecondCameraActivity(bool state)
        {
            _secondDisplayCamera.gameObject.SetActive(state);
        }

        /// <summary>
        /// Only stores the camera, including the null sent when its controller is destroyed; no
        /// resizing happens here.
        /// </summary>
        private void OnCamera1Received(Camera camera)
        {
            _camera = camera;
        }

        private void OnCamera2Received(Camera camera)
        {
            _secondDisplayCamera = camera;
            // Runs on every emission, including null ones; the display-change handler is removed
            // before it is added, so it stays registered only once.
            EventManager.Instance.GetEvent<OnCameraTargetDisplayChangedEvent>().simpleEvent -= HandleOnDisplayChanged;
            EventManager.Instance.GetEvent<OnCameraTargetDisplayChangedEvent>().simpleEvent += HandleOnDisplayChanged;
            SetCameraResolutions();
        }

        private void SetCanvasResolution()
        {
            var page = _uiManager.GetElement<DefaultLayoutPage>().page;
            var rt = page.GetComponent<RectTransform>();
            if (_camera == null)
            {
                return;
            }
            // Width follows the main camera's aspect at the page's current height; for example, a
            // height of 1080 with a 16:9 aspect gives 1920.
            float aspectWidth = rt.rect.height * _camera.aspect;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, aspectWidth);
        }

        private void SetCameraResolutions()
        {
            // There is nothing to size without both cameras and at least two connected displays;
            // each camera's targetDisplay is then used as an index into Display.displays.
            if (_camera == null || _secondDisplayCamera == null || Display.displays.Length <= 1)
            {
                return;
            }

            var display1 = _camera.targetDisplay;
            var display2 = _secondDisplayCamera.targetDisplay;

            var display1Size = new Vector2(Display.displays[display1].systemWidth, Display.displays[display1].systemHeight);
            var display2Size = new Vector2(Display.displays[display2].systemWidth, Display.displays[display2].systemHeight);
            // Example: display 1 at 1920x1080 and display 2 at 1280x1024 give prop (1.5, 1.0547).
            // Dividing by the larger component gives (1, 0.703), so the second camera keeps full
            // width and gets a centred band 70.3% high.
            var prop = display1Size / display2Size;
            var normalized = prop / Mathf.Max(prop.x, prop.y);

            // The same aspect on both displays yields (1, 1); the width is then nudged to 1.01.
            if (normalized.x == normalized.y)
            {
                normalized = new Vector2(normalized.x + CameraSpacer, normalized.y);
            }
            _camera.rect = new Rect(default, display1Size)
            {
                center = new Vector2(0.5f, 0.5f)
            };
            _secondDisplayCamera.rect = new Rect(default, normalized)
            {
                center = new Vector2(0.5f, 0.5f)
            };
        }

        private void HandleOnDisplayChanged()
        {
            SetCameraResolutions();
            SetCanvasResolution();
        }

        /// <summary>
        /// Removes the handler registration and disposes the camera subscriptions in _disposable.
        /// </summary>
        public override void Dispose()
        {
            _disposable?.Dispose();
            EventManager.Instance.GetEvent<OnCameraTargetDisplayChangedEvent>().simpleEvent -= HandleOnDisplayChanged;
        }
    }
}
