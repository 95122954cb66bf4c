/*
 * Keeps the camera off except while reports are open, switching it on the open-reports event and
 * off on the close-reports event from the global event manager.
 */
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UniRx;
using UnityEngine;

namespace Zenlanix.CameraManagment.Cameras
{
    public class ScreenshotCameraController : MonoBehaviour
    {
        [SerializeField] private Camera _camera;

        private void Awake()
        {
            // If no camera is assigned in the inspector, the Camera on this GameObject is used.
            if (_camera == null)
            {
                TryGetComponent(out _camera);
            }
            
            // The camera starts disabled, so it renders nothing until the first open-reports
            // event.
            _camera.enabled = false;

            OnOpenReportsEvent openEvt = EventManager.Instance.GetEvent<OnOpenReportsEvent>();
            OnCloseReportsEvent closeEvt = EventManager.Instance.GetEvent<OnCloseReportsEvent>();
            
            // The handlers are attached directly. Both subscriptions are released when this object
            // is destroyed.
            UniRx.Observable
                .FromEvent<System.Action>(
                    handler => OnReportsOpen,
                    h => openEvt.simpleEvent += OnReportsOpen,
                    h => openEvt.simpleEvent -= OnReportsOpen)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            UniRx.Observable
                .FromEvent<System.Action>(
                    handler => OnReportClosed,
                    h => closeEvt.simpleEvent += OnReportClosed,
                    h => closeEvt.simpleEvent -= OnReportClosed)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
        }

        private void OnValidate()
        {
            // In the editor this overwrites any assigned camera with the one on this GameObject,
            // or with null if there is none.
            TryGetComponent(out _camera);
        }

        private void OnReportsOpen()
        {
            // Enabling the Camera component is the only effect; nothing else is reset on open or
            // close.
            _camera.enabled = true;
        }

        private void OnReportClosed()
        {
            _camera.enabled = false;
        }
    }
}
