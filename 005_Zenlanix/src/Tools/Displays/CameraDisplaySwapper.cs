using System;
using System.Collections.Generic;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.EventSystem;
using UniRx;
using UnityEngine;
using Zenject;
using Utils;
using Object = System.Object;

namespace Tools.Displays
{
    /// <summary>
    /// Moves two layout/UI camera pairs between display 0 and display 1 when the target-display
    /// event fires.
    /// </summary>
    public class CameraDisplaySwapper : MonoBehaviour
    {
        private CameraLocationCoordinator _cameraManager;
        private readonly List<Camera> _cameraList = new List<Camera> { null, null, null, null };
        
        private bool _isDefaultDisplayPosition;
        
        /// <summary>
        /// Each camera's slot in _cameraList, whatever order the cameras arrive in: layout 1, UI 1,
        /// layout 2, UI 2.
        /// </summary>
        private const int LayoutCam1 = 0;
        private const int UiCam1 = 1;
        private const int LayoutCam2 = 2;
        private const int UiCam2 = 3;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraManager)
        {
            _cameraManager = cameraManager;

            // Each camera fills its own slot as it arrives; a removed camera empties it.
            _cameraManager.GetCamera("CameraDefaultLayout1").Subscribe(cam => OnCameraReceived(LayoutCam1, cam)).AddTo(this);
            _cameraManager.GetCamera("UICameraDisplay1").Subscribe(cam => OnCameraReceived(UiCam1, cam)).AddTo(this);
            _cameraManager.GetCamera("CameraDefaultLayout2").Subscribe(cam => OnCameraReceived(LayoutCam2, cam)).AddTo(this);
            _cameraManager.GetCamera("UICameraDisplay2").Subscribe(cam => OnCameraReceived(UiCam2, cam)).AddTo(this);
        }

        private void Awake()
        {
            // The handler is attached in Awake and removed in OnDestroy, so the event never calls
            // into a destroyed component.
            EventManager.Instance.GetEvent<OnCameraTargetDisplayChangedEvent>().boolEvent += SwapCameraDisplays;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnCameraTargetDisplayChangedEvent>().boolEvent -= SwapCameraDisplays;
        }

        /// <summary>
        /// true puts pair 1 on display 0 and pair 2 on display 1, and false swaps them.
        /// targetDisplay is zero-based. Nothing is moved until all four cameras are there.
        /// </summary>
        private void SwapCameraDisplays(bool isDefaultDisplayLayout)
        {
            if (_cameraList.Contains(null)) return;

            if (isDefaultDisplayLayout)
            {
                _cameraList[LayoutCam1].targetDisplay = 0;
                _cameraList[UiCam1].targetDisplay = 0;
                _cameraList[LayoutCam2].targetDisplay = 1;
                _cameraList[UiCam2].targetDisplay = 1;
            }
            else
            {
                _cameraList[LayoutCam1].targetDisplay = 1;
                _cameraList[UiCam1].targetDisplay = 1;
                _cameraList[LayoutCam2].targetDisplay = 0;
                _cameraList[UiCam2].targetDisplay = 0;
            }
        }

        private void OnCameraReceived(int index, Camera cam)
        {
            _cameraList[index] = cam;
        }
    }
}
