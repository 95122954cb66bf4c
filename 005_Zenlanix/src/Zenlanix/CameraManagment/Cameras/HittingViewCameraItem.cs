/*
 * Wraps the hitting view camera; unlike the other items, its camera constructor neither reads the
 * target texture nor calls Initialize, and a null camera only logs an error.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using Zenlanix.Tools;
    using UnityEngine;
    using Logger = Zenlanix.Tools.Logger;

    /// <summary>
    /// Handles the setup of the HittingViewCamera's renderTexture.
    /// </summary>
    public class HittingViewCameraItem : BaseCameraItem
    {
        public HittingViewCameraItem()
        {
        }

        public HittingViewCameraItem(Camera cameraObject)
        {
            if (cameraObject != null)
            {
                _camera = cameraObject;
            }
            else
            {
                Logger.LogError("Camera is null in HittingViewCameraItem");
            }
        }
    }
}
