/*
 * Shows and hides the 3D driving range scene objects, and controls the second display's cover
 * popup and isometric camera rendering. Init finds the two range objects by name only while the
 * cached references are null, and subscribes to the tracer toggle event so the comparison flag
 * follows it. Both show/hide methods call Init when turning on, so the objects are looked up on
 * demand. DisposeEnvironment clears the cached references, so the next Init searches the scene
 * again.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Zenlanix.EnvironmentControl
{
    public class EnvironmentController
    {
        private GameObject drivingRange3D;
        private GameObject gridDrivingRange;

        private const string DrivingRangeSceneObjectName = "DrivingRange3D";
        private const string GridDrivingRangeSceneObjectName = "GridDrivingRange3D";

        private bool isComparison;

        private IUiManager _uiManager;
        private CamerasController _camerasController;

        public EnvironmentController(IUiManager uiManager,CamerasController camerasController)
        {
            _uiManager = uiManager;
            _camerasController = camerasController;
        }

        public void Init()
        {
            if (drivingRange3D == null)
            {
                drivingRange3D = GameObject.Find(DrivingRangeSceneObjectName);
            }

            if (gridDrivingRange == null)
            {
                gridDrivingRange = GameObject.Find(GridDrivingRangeSceneObjectName);
            }

            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += HandleComparison;
        }

        public void ShowHideEnvironment(bool isTurnOn)
        {
            if (isTurnOn)
            {
                Init();
            }

            // While the isometric camera is in flight, a request to hide is overridden and the
            // range stays visible.
            if (_camerasController.GetCamerasByType<IsometricViewCameraItem>().IsOnFlight)
            {
                isTurnOn = true;
            }

            // A range object that was never found is skipped, so hiding works even if Init found
            // nothing.
            if (drivingRange3D != null) 
                drivingRange3D.SetActive(isTurnOn);

            if (gridDrivingRange != null)
                gridDrivingRange.SetActive(isTurnOn);
        }

        /// <summary>
        /// This only forgets the references; the GameObjects are neither destroyed nor deactivated.
        /// </summary>
        public void DisposeEnvironment()
        {
            drivingRange3D = null;
            gridDrivingRange = null;
        }

        public void ShowHideForSecondDisplayDrivingRange(bool isTurnOn)
        {
            if (isTurnOn)
            {
                Init();
                // The cover popup is hidden only when at least one range object was found.
                if (drivingRange3D!=null || gridDrivingRange != null) 
                    _uiManager.HidePopup<CoverScreenDisplay2Page>();
            }
            else
            {
                // On turning off, the cover is shown unless comparison mode was set through the
                // tracer toggle event.
                if(!isComparison)
                    _uiManager.ShowPopup<CoverScreenDisplay2Page>();
            }

            // A camera tween in progress forces isTurnOn to true, so the isometric cameras are
            // rendered even when hiding was requested.
            if (_camerasController.GetCamerasByType<IsometricViewCameraItem>().IsTweeningCamera)
            {
                isTurnOn = true;
            }
            
            if(isTurnOn)
                _camerasController.RenderCameras<IsometricViewCameraItem>();
        }
        
        private void HandleComparison(bool value)
        {
            isComparison = value;
        }
    }
}
