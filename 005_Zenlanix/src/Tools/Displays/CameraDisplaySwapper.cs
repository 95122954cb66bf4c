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
        private readonly List<Camera> _cameraList = new List<Camera>();
        
        private bool _isDefaultDisplayPosition;
        
        /// <summary>
        /// These indices match the order cameras were added to _cameraList: layout 1, UI 1, layout
        /// 2, UI 2.
        /// </summary>
        private const int LayoutCam1 = 0;
        private const int UiCam1 = 1;
        private const int LayoutCam2 = 2;
        private const int UiCam2 = 3;

        [Inject]
        private void Inject(CameraLocationCoordinator cameraManager)
        {
            _cameraManager = cameraManager;

            // The list fills in the order the cameras arrive. A null camera is skipped, which
            // shifts every later index.
            _cameraManager.GetCamera("CameraDefaultLayout1").Subscribe(OnCameraReceived).AddTo(this);
            _cameraManager.GetCamera("UICameraDisplay1").Subscribe(OnCameraReceived).AddTo(this);
            _cameraManager.GetCamera("CameraDefaultLayout2").Subscribe(OnCameraReceived).AddTo(this);
            _cameraManager.GetCamera("UICameraDisplay2").Subscribe(OnCameraReceived).AddTo(this);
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
        /// targetDisplay is zero-based.
        /// </summary>
        private void SwapCameraDisplays(bool isDefaultDisplayLayout)
        {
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

        private void OnCameraReceived(Camera cam)
        {
            if (cam == null) return;
            // Only non-null cameras are kept.
            _cameraList.Add(cam);
        }
    }
}
