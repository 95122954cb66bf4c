/*
 * Heatmap camera item whose Render waits until the end of the frame and then calls Camera.Render
 * once, through a coroutine on the controller's HeatmapCameraData. Only AddCamera stores the
 * controller, so it must have run first.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using System.Collections;
    using Zenlanix.Tools;
    using UnityEngine;
    using Logger = Zenlanix.Tools.Logger;

    /// <summary>
    /// Handles the setup of the HeatmapCamera's renderTexture.
    /// </summary>
    public class HeatmapViewCameraItem : BaseCameraItem
    {
        private const float RenderCameraDelay = 0.1f;

        public HeatmapViewCameraItem()
        {
            Initialize();
        }

        public HeatmapViewCameraItem(Camera camera)
        {
            if (camera != null)
            {
                _camera = camera;
                _renderTexture = camera.targetTexture;
                Initialize();   
            }
            else
            {
                Logger.LogError("Camera is null in HeatmapViewCameraItem");
            }
        }

        public override void Initialize()
        {
        }

        public override void Dispose()
        {
        }

        public override void Render(float delay = RenderCameraDelay)
        {
            _camerasController.HeatmapCameraData.StartCoroutine(DelayRenderCamera());
        }

        private IEnumerator DelayRenderCamera()
        {
            yield return new WaitForEndOfFrame();
            // Camera.Render draws into the target texture even while the camera component is
            // disabled.
            _camera.Render();
        }
    }
}
