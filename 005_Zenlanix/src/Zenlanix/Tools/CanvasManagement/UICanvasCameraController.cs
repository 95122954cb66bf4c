/*
 * Attaches a UI canvas to a camera obtained by id from CameraLocationCoordinator. It also keeps
 * the canvas's target display in step with a MultiMonitorComponent. Both subscriptions are made
 * during injection and are tied to this object's lifetime through AddTo.
 */
using System.Collections;
using Zenlanix.CameraManagment.Locator;
using MonitorSelection;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.CanvasManagement
{
    public class UICanvasCameraController : MonoBehaviour
    {
        [SerializeField] Canvas _canvas;
        [SerializeField] string _cameraId = "UICameraDisplay1";

        [SerializeField] bool _keepOriginalRenderMode;

        static IEnumerable CameraIds => CameraId.ALL_CAMERA_IDS;

        CameraLocationCoordinator _cameraLocationCoordinator;
        Camera _camera;


        [Inject]
        void Inject(CameraLocationCoordinator cameraLocationCoordinator, InjectionCoordinator injectionCoordinator)
        {
            _cameraLocationCoordinator = cameraLocationCoordinator;
            // _cameraId is read only here, so changing it after injection does not switch cameras.
            _cameraLocationCoordinator.GetCamera(_cameraId).Subscribe(OnCameraReceived).AddTo(this);
            injectionCoordinator.Inject<MultiMonitorComponent>(Injection);
        }

        void Injection(MultiMonitorComponent component)
        {
            component.OnDisplayIndexChangeObservable.ObserveOnMainThread().Subscribe(OnDisplayIndexChange).AddTo(this);
        }

        void OnDisplayIndexChange(Vector2Int values)
        {
            // An x of -1 is skipped, leaving the target display unchanged.
            if (values.x == -1) 
                return;
            
            // Only the id "UICameraDisplay1" follows x; every other camera id follows y. For
            // example, a change to (0, 1) sends that canvas to display 0 and any other canvas to
            // display 1.
            _canvas.targetDisplay = _cameraId == "UICameraDisplay1" ? values.x : values.y;
        }
        
        void OnValidate()
        {
            TryGetComponent(out _canvas);
        }
     
        void OnCameraReceived(Camera camera)
        {
            // Null camera values are ignored, so the canvas keeps whatever camera it already had.
            if (camera == null)
            {
                return;
            }

            _camera = camera;
            // ScreenSpaceCamera by default; _keepOriginalRenderMode keeps the canvas's own render
            // mode. The camera is assigned to the canvas here.
            if (!_keepOriginalRenderMode)
            {
                _canvas.renderMode = RenderMode.ScreenSpaceCamera;
            }
            _canvas.worldCamera = _camera;
        }
        
    }
}
