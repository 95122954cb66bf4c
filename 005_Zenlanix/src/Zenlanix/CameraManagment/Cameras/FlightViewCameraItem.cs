/*
 * Drives the two orthographic cameras of the flight view, _camera as the top camera and
 * _sideCamera as the side camera. SetTopCamera and SetSideCamera fit each camera's size and
 * position to the shot extents passed in, or to default extents from _originPoint when there is no
 * outlier shot, and return the fitted values. SetRenderTexture swaps a camera's target texture and
 * announces the size change. Render shows both cameras for one frame with theme backgrounds via a
 * coroutine on the controller's FlightViewCameraData. Only SetCameras stores the controller, so it
 * must run before Render.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using System;
    using System.Collections;
    using Zenlanix.CameraManagment;
    using Zenlanix.CameraManagment.Cameras;
    using Zenlanix.Components.FlightView;
    using Zenlanix.ColorChangeSystem;
    using Zenlanix.EventSystem;
    using Zenlanix.Global.Settings;
    using Zenlanix.Tools;
    using Zenlanix.UiManagment.Pages;
    using UnityEngine;
    using Logger = Zenlanix.Tools.Logger;

    /// <summary>
    /// Handles capturing of the Flight graphic.
    /// Part of a seperate controller due to the complex nature of the flight view graphic.
    /// </summary>
    public class FlightViewCameraItem : BaseCameraItem, IFlightViewCamera
    {
        private Camera _sideCamera;

        private const int MinRenderTextureHeight = 1080;
        private const float BottomOffsetPercentage = 0.05f;
        private const float ScreenPercentageForShots = 0.95f;
        private const float CameraDistance = 1000;
        private const float TopViewMaxX = 150;
        private const float TopViewMaxZ = 450;
        private const float SideViewMaxX = 450;
        private const float SideViewMaxY = 150;
        private const float XDistanceMaxLimit = 15;
        private const float OriginPointX = 430;
        private const float OriginPointZ = 245;
        private const float MobileModifier = 0.75f;
        private const float DesktopModifier = 1;
        private const string RenderTextureFlightViewCameraItemName = "RT_FlightViewCameraItem";

        public Camera GetSideCamera()
        {
            return _sideCamera;
        }

        public Camera GetTopCamera()
        {
            return _camera;
        }

        /// <summary>
        /// The default extents start here, at (430, 0, 245), and both fitting methods measure from
        /// this point.
        /// </summary>
        private Vector3 _originPoint = new Vector3(OriginPointX, 0, OriginPointZ);
        private ThemeCoordinator _themeCoordinator;

        public FlightViewCameraItem()
        {
            Initialize();
        }

        /// <summary>
        /// Does not set _camerasController, so Render fails until SetCameras has run.
        /// </summary>
        public FlightViewCameraItem(Camera topObject, Camera sideObject)
        {
            if (topObject != null)
            {
                _camera = topObject;
                _sideCamera = sideObject;

                _renderTexture = _camera.targetTexture;

                Initialize();
            }
            else
            {
                Logger.LogError("Camera is null in FlightViewCameraItem");
            }
        }

        public void SetCameras(Camera topObject, Camera sideObject, CamerasController camerasController)
        {
            _camerasController = camerasController;

            if (topObject != null)
            {
                _camera = topObject;
                _sideCamera = sideObject;

                _renderTexture = _camera.targetTexture;

                Initialize();
            }
            else
            {
                Logger.LogError("Camera is null in FlightViewCameraItem");
            }
        }

        /// <summary>
        /// Takes no delay and does not override the base Render(float); a call through a
        /// BaseCameraItem reference reaches the empty base method instead.
        /// </summary>
        public void Render()
        {
            _camerasController.FlightViewCameraData.StartCoroutine(RenderWithDelay());
        }

        /// <summary>
        /// Example with no outlier shot and aspect 16:9: the extents run z 245..695 and x 430..580,
        /// giving height 450 and width 150. Horizontal: height 450/0.95 = 473.7, width 473.7/1.778
        /// = 266.4, size 133.2, camera at (430, 1000, 481.8). Vertical: width 150/0.95*2 = 315.8,
        /// height 561.4, size 157.9.
        /// </summary>
        public CalculatedCameraProperties SetTopCamera(PerformanceShot outlierShot,
            Axis axis, float aspectRatio, Vector2 maxPos)
        {
            var topX = _originPoint.x;
            var topZ = _originPoint.z;
            var bottomZ = topZ + TopViewMaxZ;
            var bottomX = topX + TopViewMaxX;

            if (outlierShot != null)
            {
                bottomZ = maxPos.y;
                bottomX = maxPos.x;

                // The swap keeps topX the smaller of the two. The returned origin, stored as (z,
                // x), uses the swapped value, while the camera's x position stays at
                // _originPoint.x.
                if (topX > bottomX)
                {
                    var temp = bottomX;
                    bottomX = topX;
                    topX = temp;
                }
            }

            var origin = new Vector2(topZ, topX);
            var height = bottomZ - topZ;
            var width = Mathf.Abs(Mathf.Abs(bottomX) - Mathf.Abs(topX));

            if (axis == Axis.Horizontal)
            {
                height /= ScreenPercentageForShots;
                width = height * (1f / aspectRatio);
            }
            else
            {
                // For a near-zero spread the width falls back to bottomX/15; for example, 430/15 =
                // 28.7.
                if (width < 1)
                {
                    width = bottomX / XDistanceMaxLimit;
                }

                width = width / ScreenPercentageForShots * 2;
                height = width * aspectRatio;
            }

            var cameraDimensions = new Vector2(width, height);
            var center = topZ + height / 2;

            var cameraSize = width / 2;
            _camera.orthographicSize = cameraSize;

            _camera.transform.position = new Vector3(_originPoint.x, CameraDistance, center);

            return new CalculatedCameraProperties(cameraDimensions, origin, cameraSize);
        }

        /// <summary>
        /// Example with no outlier shot, aspect 16:9 and the Horizontal axis: x runs 430..880, so
        /// width is 450 and height is 150, giving cameraWidth 450, cameraHeight 253.1 and orthoSize
        /// 126.6. centerY 126.6 plus bottomOffset 6.3 gives y 132.9. centerX 655 plus half of
        /// widthOffset 22.5 gives 666.3. The camera moves to (1000, 132.9, 666.3).
        /// </summary>
        public CalculatedCameraProperties SetSideCamera(PerformanceShot outlierShot,
            Axis axis, float aspectRatio, Vector2 minPos, Vector2 maxPos)
        {
            var topX = _originPoint.x;
            var bottomX = topX + SideViewMaxX;
            var topY = _originPoint.y;
            var bottomY = topY + SideViewMaxY;

            if (outlierShot != null)
            {
                bottomX = maxPos.x;
                topX = minPos.x;
                bottomY = maxPos.y;
                topY = minPos.y;
            }

            var width = bottomX - topX;
            // Height is bottomY itself, not bottomY - topY, so it is measured from zero.
            var height = bottomY;

            float cameraWidth;
            float cameraHeight;
            if (axis == Axis.Horizontal)
            {
                cameraWidth = ScreenPercentageForShots* width / ScreenPercentageForShots;
                cameraHeight = cameraWidth * (1f / aspectRatio);
            }
            else
            {
                // Vertical example with the default height 150 and aspect 16:9: (1 - 0.05/1.778) *
                // 150 / 0.95 = 153.5, which gives a width of 272.8.
                cameraHeight = ((1 - BottomOffsetPercentage * (1f / aspectRatio)) * height) /
                               ScreenPercentageForShots;
                cameraWidth = cameraHeight * aspectRatio;
            }

            var orthoSize = cameraHeight / 2;
            // The camera gets 5% more than orthoSize, while the returned value is the unscaled
            // orthoSize.
            _sideCamera.orthographicSize = orthoSize * 1.05f;

            var centerX = topX + cameraWidth / 2;
            var centerY = topY + cameraHeight / 2;

            // Stored as (height, width), the reverse of the top camera's (width, height).
            var cameraDimensions = new Vector2(cameraHeight, cameraWidth);

            var bottomOffset = orthoSize * BottomOffsetPercentage;
            var widthOffset = cameraDimensions.x * BottomOffsetPercentage * aspectRatio;

            var startPoints = new Vector2(topX, topY);
            var yPos = 0f;
            var xPos = 0f;
            if (!float.IsNaN(centerY) || !float.IsInfinity(centerY) && !float.IsNaN(bottomOffset) || !float.IsInfinity(bottomOffset))
            {
                yPos = centerY + bottomOffset;
            }
            if (!float.IsNaN(centerX) || !float.IsInfinity(centerX) && !float.IsNaN(widthOffset) || !float.IsInfinity(widthOffset))
            {
                xPos = centerX + widthOffset / 2;
            }

            if (!float.IsNaN(yPos) && !float.IsInfinity(xPos))
            {
                _sideCamera.transform.position = new Vector3(CameraDistance, yPos, xPos);
            }

            // The returned width grows by widthOffset after the camera has been placed; for
            // example, 450 + 22.5 = 472.5.
            cameraDimensions.y += widthOffset;

            return new CalculatedCameraProperties(cameraDimensions, startPoints, orthoSize);
        }

        /// <summary>
        /// Sizes are clamped to at least 1 pixel, and the old target is released and detached. A
        /// new linear-space texture with no depth buffer is assigned through the ref parameter, so
        /// the caller's variable holds it. OnViewSizeChangedEvent fires only after the camera
        /// points at the new texture.
        /// </summary>
        public void SetRenderTexture(ref RenderTexture targetTexture, Camera camera, int width, int height, string rttName = RenderTextureFlightViewCameraItemName)
        {
            var w = (float)width;
            var h = (float)height;


            w = Math.Max(1, w);
            h = Math.Max(1, h);

            if (camera.targetTexture != null)
            {
                camera.targetTexture.Release();
                camera.targetTexture.DiscardContents();
                camera.targetTexture = null;
            }
            targetTexture = new RenderTexture((int) w, (int) h, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear)
            {
                name = RenderTextureFlightViewCameraItemName
            };

            camera.targetTexture = targetTexture;
            EventManager.Instance.Invoke<OnViewSizeChangedEvent>();
        }

        /// <summary>
        /// Needs _themeCoordinator from Initialize; both cameras share the panel background colour.
        /// </summary>
        public void SetBGColors()
        {
            var color = _themeCoordinator.GetColor("--panel-background-color");
            _sideCamera.backgroundColor = color;
            _camera.backgroundColor = color;
        }

        /// <summary>
        /// Report variant: both cameras get the white-theme background from the
        /// ColorChangeController.
        /// </summary>
        public void SetReportBGColors()
        {
            _sideCamera.backgroundColor = ServiceLocator.Instance.ColorChangeController.GetWhiteThemeColor<DefaultLayoutPage>(ContentTypes.backgroundWhite);
            _camera.backgroundColor = ServiceLocator.Instance.ColorChangeController.GetWhiteThemeColor<DefaultLayoutPage>(ContentTypes.backgroundWhite);
        }

        public override void SetColorTheme()
        {
            Render();
        }

        /// <summary>
        /// Only requests the ThemeCoordinator; the callback stores it for SetBGColors.
        /// </summary>
        public override void Initialize()
        {
            InjectionCoordinator.Instance.Inject<ThemeCoordinator>((themeCoordinator) =>
            {
                _themeCoordinator = themeCoordinator;
            });
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Sets the backgrounds and enables both cameras so they draw into their targets this
        /// frame, then waits for the end of the frame and disables them again. Each call therefore
        /// yields a single snapshot. The null checks after the yield cover cameras destroyed during
        /// that frame.
        /// </summary>
        private IEnumerator RenderWithDelay(float delay = 0.1f)
        {
            SetBGColors();
            _sideCamera.enabled = true;
            _camera.enabled = true;

            yield return new WaitForEndOfFrame();

            if (_sideCamera != null)
            {
                _sideCamera.enabled = false;
            }

            if (_camera != null)
            {
                _camera.enabled = false;
            }
        }

        /// <summary>
        /// Keeps each camera's RGB but sets alpha to 0, so the cleared background becomes
        /// transparent in the target texture.
        /// </summary>
        private void SetAplhaToZero()
        {
            var color = _sideCamera.backgroundColor;
            color.a = 0;
            _sideCamera.backgroundColor = color;
            color = _camera.backgroundColor;
            color.a = 0;
            _camera.backgroundColor = color;
        }

        public struct CalculatedCameraProperties
        {
            private Vector2 _cameraDimensions;
            private Vector2 _startPoints;
            private float _orthographicCameraSize;

            public Vector2 CameraDimensions => _cameraDimensions;
            public Vector2 StartPoints => _startPoints;
            public float OrthographicCameraSize => _orthographicCameraSize;

            public CalculatedCameraProperties(Vector2 cameraDimensions, Vector2 startPoints, float orthographicCameraSize)
            {
                _cameraDimensions = cameraDimensions;
                _startPoints = startPoints;
                _orthographicCameraSize = orthographicCameraSize;
            }
        }
    }
}
