/*
 * Wraps a Camera in the inherited field; a null camera is logged as an error and leaves the field
 * unset.
 */
using UnityEngine;

namespace Zenlanix.CameraManagment.Cameras
{
    public class UiCameraItem : BaseCameraItem
    {
        public UiCameraItem()
        {

        }

        public UiCameraItem(Camera cameraObject)
        {
            if (cameraObject != null)
            {
                _camera = cameraObject;
                return;
            }

            Tools.Logger.LogError($"Camera is null in UiCameraItem");
        }
    }
}
