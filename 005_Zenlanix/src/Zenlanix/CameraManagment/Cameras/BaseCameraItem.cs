/*
 * Base ICameraItem that holds a camera, its render texture, a controller and an id, with empty
 * virtual hooks (Initialize, Dispose, Render, SetColorTheme and others) that the view-specific
 * items override. Subclasses set the camera through a constructor or AddCamera. Methods that touch
 * _camera without a check need it set first.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using System.Collections.Generic;
    using Zenlanix.DataStructures.Shot;
    using Zenlanix.UnitDisplay;
    using UnityEngine;

    /// <summary>
    /// Base implementation of ICameraItem
    /// </summary>
    public class BaseCameraItem : ICameraItem
    {
        protected int _cameraId;

        protected Camera _camera;

        protected RenderTexture _renderTexture;

        protected CamerasController _camerasController;

        public BaseCameraItem()
        {
        }

        public BaseCameraItem(Camera camera)
        {
            _camera = camera;
        }

        public virtual void Dispose()
        {
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Keeps the texture and makes it the camera's target, so the camera draws into it from
        /// then on; _camera must already be set.
        /// </summary>
        public void AddRenderTexture(RenderTexture renderTexture)
        {
            _renderTexture = renderTexture;
            _camera.targetTexture = renderTexture;
        }

        public int GetCameraId()
        {
            return _cameraId;
        }

        public int CreateCamera()
        {
            return _cameraId;
        }

        /// <summary>
        /// Replaces the camera and controller but leaves _renderTexture as it was. Subclasses use
        /// the controller stored here to start their render coroutines.
        /// </summary>
        public int AddCamera(Camera camera, CamerasController camerasController)
        {
            _camera = camera;
            _camerasController = camerasController;
            return _cameraId;
        }

        public Camera GetCamera()
        {
            return _camera;
        }

        public void MoveCamera()
        {
        }

        public void SetConfiguration(CameraConfigurationData cameraConfigurationData)
        {
        }

        public void SetLayers(List<string> layers)
        {
        }

        public virtual void RespondToUnitChange(UnitSystem system)
        {
        }

        public virtual void Render(float delay = 0.1f)
        {
        }

        /// <summary>
        /// Reads the camera's current target rather than _renderTexture, so a texture assigned to
        /// the camera elsewhere is what comes back.
        /// </summary>
        public RenderTexture GetCameraRenderTexture()
        {
            return _camera.targetTexture;
        }

        public void SetEnableCamera(bool state)
        {
            if (_camera != null)
            {
                _camera.enabled = state;
            }
        }

        public virtual void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
        {
            
        }

        float ICameraItem.GetOrthographicSize()
        {
            return _camera.orthographicSize;
        }

        public virtual void SetColorTheme()
        {
        }
    }
}
