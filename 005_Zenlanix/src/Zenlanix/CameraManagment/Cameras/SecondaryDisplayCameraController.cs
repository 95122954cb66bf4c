/*
 * Decides which Cinemachine virtual camera is live on a secondary display by raising one camera to
 * priority 11 and dropping the rest to 10, following each shot's flight. A shot start shows the
 * look camera, then after half a second the follow camera if chase is enabled. Landing switches to
 * the roll camera. Shot end, after 500 ms, returns to an idle camera chosen by device model and
 * handedness. Camera targets and the projectile rigidbody arrive through the flight simulator init
 * event, while settings, device events and a lock toggle change behaviour at runtime; Start
 * subscribes and OnDestroy undoes it.
 */
using System;
using Cinemachine;
using DG.Tweening;
using Zenlanix.CameraManagment.Data;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.Saving;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using static PRIBEVIO.ScreenAPI;
using UniRx;
using UnityEngine;

namespace Zenlanix.CameraManagment.Cameras
{
    public class SecondaryDisplayCameraController : MonoBehaviour
    {
        [SerializeField] private Camera                               _camera;
        [SerializeField] private ChaseCameraVirtualCameraData         _cameraData;
        [SerializeField] private CameraLayersController               _cameraLayersController;

        private CinemachineVirtualCamera  _virtualCameraLook;
        private CinemachineVirtualCamera  _virtualCameraIdle;
        private CinemachineVirtualCamera  _virtualCameraIdleDisplay2LeftHanded;
        private CinemachineVirtualCamera  _virtualCameraIdleDisplay2RightHanded;
        private CinemachineVirtualCamera  _virtualCameraFollow;
        private CinemachineVirtualCamera  _virtualCameraRoll;
        private Rigidbody                 _projectileRigidbody;
        private Transform                 _isoCinemachineTarget;
        /// <summary>
        /// Cinemachine makes the highest-priority virtual camera live, so the single camera at 11
        /// wins over every camera held at 10.
        /// </summary>
        private const  int                CameraDisabledPriority                 = 10;
        private const  int                CameraEnabledPriority                  = 11;
        /// <summary>
        /// Length of the window after landing during which BallHasStoppedRolling reports false
        /// whatever the speed.
        /// </summary>
        private const  int                BallLandingDelaySecs                   = 5;
        private const  int                ShotEndDelayMS                         = 500;
        private        bool               _enableChaseForSecondaryDisplay;
        private        bool               _onGround;
        private        bool               _isSelectedShot;
        private        bool               _ballRecentlyLanded;
        private        bool               _isCameraLocked;
        private        bool               _isInChaseMode;
        private        bool               _hasStartedFollowCam;
        private        bool               _isBallRolling;
        private        ISDKDataSource     _dataSource;
        private readonly CompositeDisposable _disposables = new();
        /// <summary>
        /// Rigidbody speed at or below which, once the landing window has passed, the ball counts
        /// as stopped.
        /// </summary>
        private const        float             MagnitudeForBallLanding  = 0.1f;
        private const        float             CameraTransitionDelaySecs = 0.5f;
        /// <summary>
        /// Horizontal lens shift for the two handed idle cameras: +0.12 for left-handed, -0.12 for
        /// right-handed.
        /// </summary>
        private const        float             OverheadDeviceHandednessLensShiftVal = 0.12f;
        private              IShot             _currentShot;

        private void Awake()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Start()
        {
            _dataSource              = CoreServiceLocator.Instance.SDKDataSource;
            _virtualCameraIdle       = _cameraData.GetIdleCamera();
            _virtualCameraIdleDisplay2LeftHanded = _cameraData.GetDisplay2LeftHandedIdleCamera();
            _virtualCameraIdleDisplay2RightHanded = _cameraData.GetDisplay2RightHandedIdleCamera();
            _virtualCameraLook       = _cameraData.GetLookCamera();
            _virtualCameraFollow     = _cameraData.GetAirFollowCamera();
            _virtualCameraRoll       = _cameraData.GetGroundFollowCamera();
            _virtualCameraIdleDisplay2LeftHanded.m_Lens.LensShift = new Vector2(OverheadDeviceHandednessLensShiftVal, 0f);
            _virtualCameraIdleDisplay2RightHanded.m_Lens.LensShift = new Vector2(-OverheadDeviceHandednessLensShiftVal, 0f);

            Transform cameraParent = _camera.transform.parent;
            
            _virtualCameraIdle.transform.SetParent(cameraParent);
            _virtualCameraIdleDisplay2LeftHanded.transform.SetParent(cameraParent);
            _virtualCameraIdleDisplay2RightHanded.transform.SetParent(cameraParent);
            _virtualCameraLook.transform.SetParent(cameraParent);
            _virtualCameraFollow.transform.SetParent(cameraParent);
            _virtualCameraRoll.transform.SetParent(cameraParent);

            // Only the idle camera is given a priority here; the others keep their authored
            // priorities until the first swap method runs.
            _virtualCameraIdle.Priority = CameraEnabledPriority;

            // The projectile transform (objectEvent) and the camera target (gameObjectEvent) both
            // come from the same init event; each handler is removed again in OnDestroy.
            OnFlightSimulatorInit evtFlightSimInitObj = EventManager.Instance.GetEvent<OnFlightSimulatorInit>();
            evtFlightSimInitObj.objectEvent += SetRigidBodyTarget; 
            OnFlightSimulatorInit evtFlightSimInit = EventManager.Instance.GetEvent<OnFlightSimulatorInit>();
            evtFlightSimInit.gameObjectEvent += SetLookFollowTarget; 
            OnActiveChaseForSecondScreen evtToggleChase = EventManager.Instance.GetEvent<OnActiveChaseForSecondScreen>();
            evtToggleChase.boolEvent += ToggleChaseOnSecondScreen;  
            LockCameraForSecondDisplayEvent evtToggleTracers = EventManager.Instance.GetEvent<LockCameraForSecondDisplayEvent>();
            evtToggleTracers.boolEvent += HandleTracersToggled;

            IDeviceEvents events = CoreServiceLocator.Instance.DeviceEvents;
            // These device callbacks are delegate members, so handlers are chained with
            // Delegate.Combine. OnDestroy removes them with new delegate instances, which compare
            // equal by target and method.
            events.OnHitZoneDataRecieved    = (Action<PRIBEVIO.HitZoneData.PixelPoint>)Delegate.Combine(events.OnHitZoneDataRecieved, new Action<PRIBEVIO.HitZoneData.PixelPoint>(HandleOnHitZoneDataReceived));
            events.OnDeviceDisconnected     = (Action<object, System.EventArgs>)Delegate.Combine(events.OnDeviceDisconnected, new Action<object, System.EventArgs>(HandleOnDeviceDisconnected));
            
            // Session end is bridged into a UniRx stream delivered on the main thread, so camera
            // priorities are changed on Unity's thread.
            Observable
                .FromEvent<System.Action>(
                    handler => handler,
                    h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= h)
                .ObserveOnMainThread()
                .Subscribe(_ => HandleSessionEnded())
                .AddTo(_disposables);

            // Chase mode starts from the saved setting; it is read once here and afterwards
            // changes only through ToggleChaseOnSecondScreen.
            SettingsDataModel settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            _enableChaseForSecondaryDisplay = settingsDataModel.chaseCamSecondaryDisplay;
            
            // Flight start, landing and shot end drive the camera sequence; these subscriptions
            // live in _disposables and end in OnDestroy.
            FlightSimulation.OnFlightStartedObservable.Subscribe(OnFlightStart).AddTo(_disposables);
            FlightSimulation.OnFlightEndedObservable.Subscribe(OnFlightEnd).AddTo(_disposables);
            FlightSimulation.OnShotEndedObservable.Subscribe(OnShotEnd).AddTo(_disposables);
        }

        private void OnDestroy()
        {
            OnFlightSimulatorInit evtFlightSimInitObj = EventManager.Instance.GetEvent<OnFlightSimulatorInit>();
            evtFlightSimInitObj.objectEvent -= SetRigidBodyTarget; 
            OnFlightSimulatorInit evtFlightSimInit = EventManager.Instance.GetEvent<OnFlightSimulatorInit>();
            evtFlightSimInit.gameObjectEvent -= SetLookFollowTarget; 
            OnActiveChaseForSecondScreen evtToggleChase = EventManager.Instance.GetEvent<OnActiveChaseForSecondScreen>();
            evtToggleChase.boolEvent -= ToggleChaseOnSecondScreen;   
            LockCameraForSecondDisplayEvent evtToggleTracers = EventManager.Instance.GetEvent<LockCameraForSecondDisplayEvent>();
            evtToggleTracers.boolEvent -= HandleTracersToggled;
            IDeviceEvents events = CoreServiceLocator.Instance.DeviceEvents;
            events.OnHitZoneDataRecieved    = (Action<PRIBEVIO.HitZoneData.PixelPoint>)Delegate.Remove(events.OnHitZoneDataRecieved, new Action<PRIBEVIO.HitZoneData.PixelPoint>(HandleOnHitZoneDataReceived));
            events.OnDeviceDisconnected     = (Action<object, System.EventArgs>)Delegate.Remove(events.OnDeviceDisconnected, new Action<object, System.EventArgs>(HandleOnDeviceDisconnected));

            _disposables?.Dispose();
        }

        private void HandleOnHitZoneDataReceived(PRIBEVIO.HitZoneData.PixelPoint pixelPoint)
        {
            // The pixel point is not used; hit-zone data only triggers a re-evaluation from the
            // data source's current model and handedness.
            HandleLinePositionForHandedness(_dataSource.LastStatusDeviceModel, _dataSource.IsDeviceRightHanded);
        }

        private void HandleOnDeviceDisconnected(object sender, System.EventArgs args)
        {
            SwapToIdleCamera();
        }

        private void HandleLinePositionForHandedness(PRIBEVIO.ScreenAPI.Model model, bool isRightHanded)
        {
            // Only these two models get a handed idle camera. For any other model nothing changes,
            // so callers that need a fallback call SwapToIdleCamera themselves.
            if (model == PRIBEVIO.ScreenAPI.Model.Fsxcose || model == PRIBEVIO.ScreenAPI.Model.Fsr30)
            {
                if (isRightHanded)
                {
                    SwapToIdleRightHandedCamera();
                    return;
                }

                SwapToIdleLeftHandedCamera();
            }
        }

        private void ToggleChaseOnSecondScreen(bool isOn)
        {
            _enableChaseForSecondaryDisplay = isOn;
        }

        private void SetRigidBodyTarget(object target)
        {
            // Expects a Transform; the Rigidbody on its GameObject is what BallHasStoppedRolling
            // reads.
            var projectile = target as Transform;
            _projectileRigidbody = projectile.gameObject.GetComponent<Rigidbody>();
        }

        private void OnFlightStart(IShot model)
        {
            // _isInChaseMode is only ever set to true, so from the second shot on this reset to
            // the device's idle camera runs on every start, just before the look camera replaces
            // it.
            if (_currentShot is not null && _isInChaseMode)
            {
                var lastModel = _dataSource.LastStatusDeviceModel;
                if (lastModel == Model.Fsxcose || lastModel == Model.Fsr30)
                {
                    HandleLinePositionForHandedness(lastModel, _dataSource.IsDeviceRightHanded);
                }
                else
                {
                    SwapToIdleCamera();
                }
            }
            _isInChaseMode   = true;
            _onGround        = false;
            _hasStartedFollowCam = false;
            _isBallRolling = false;
            
            // The current shot is stored by reference and is used by the timer below and by the
            // Guid checks in OnFlightEnd and OnShotEnd.
            _currentShot = model;

            // The look camera is shown for every shot; the chase flag only decides whether the
            // follow camera takes over afterwards.
            SwapToLookCamera();

            if (!_enableChaseForSecondaryDisplay) return;

            Observable
                .Timer(System.TimeSpan.FromSeconds(CameraTransitionDelaySecs))
                .Subscribe(_ =>
            {
                // Example: shot A starts at 0.0 s and shot B at 0.3 s. A's timer fires at 0.5 s,
                // finds B current and does nothing, and B's timer starts the follow camera at 0.8
                // s.
                if (model != _currentShot) return;

                StartFollowCamera();
            });
        }

        private void StartFollowCamera()
        {
            SwapToFollowCamera();
            _hasStartedFollowCam = true;
        }

        private void OnFlightEnd(IShot model)
        {
            // Events for any shot other than the current one are ignored. The ground and rolling
            // flags are set even with chase off, but the roll camera is shown only with chase on.
            if (model.Guid != _currentShot.Guid) return;
            
            _onGround      = true;
            _isBallRolling = true;
            if (!_enableChaseForSecondaryDisplay) return;

            SwapToRollCamera();
        }
        
        private void OnShotEnd(IShot model)
        {
            // This is cleared for every shot-end event, including ones for a shot that is no
            // longer current, because it runs before the Guid check.
            _isBallRolling = false;
            
            if (model.Guid != _currentShot.Guid) return;

            // After 500 ms the display returns to idle: the handed idle camera for the two models
            // above, and the general idle camera for every other model.
            Observable
                .Timer(System.TimeSpan.FromMilliseconds(ShotEndDelayMS))
                .Subscribe(_ =>
                {
                    var model = _dataSource.LastStatusDeviceModel;
                if (model == Model.Fsxcose || model == Model.Fsr30)
                {
                    HandleLinePositionForHandedness(model, _dataSource.IsDeviceRightHanded);
                }
                else
                {
                    SwapToIdleCamera();
                }
                });
        }

        private void HandleSessionEnded()
        {
            _onGround      = true;
            _isBallRolling = false;
            // Session end forces the general idle camera whatever the device model or lock state.
            SwapToIdleCamera();
        }

        private void SetLookFollowTarget(GameObject lookFollowTarget)
        {
            // One target drives Follow and LookAt on the follow and roll cameras and LookAt only
            // on the look camera.
            _isoCinemachineTarget     = lookFollowTarget.transform;
            
            _virtualCameraFollow.Follow = _isoCinemachineTarget;
            _virtualCameraFollow.LookAt = _isoCinemachineTarget;
            _virtualCameraLook.LookAt   = _isoCinemachineTarget;
            _virtualCameraRoll.Follow   = _isoCinemachineTarget;
            _virtualCameraRoll.LookAt   = _isoCinemachineTarget;
        }

        private void SwapToIdleCamera()
        {
            // Each swap method raises exactly one of the six virtual cameras and lowers the other
            // five. The idle swaps ignore the lock, so they always apply.
            _virtualCameraIdle.Priority  = CameraEnabledPriority;
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraDisabledPriority;
            _virtualCameraRoll.Priority  = CameraDisabledPriority;
            _virtualCameraFollow.Priority  = CameraDisabledPriority;
            _virtualCameraLook.Priority    = CameraDisabledPriority;
        }

        private void SwapToIdleLeftHandedCamera()
        {
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraEnabledPriority;
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdle.Priority  = CameraDisabledPriority;
            _virtualCameraRoll.Priority  = CameraDisabledPriority;
            _virtualCameraFollow.Priority  = CameraDisabledPriority;
            _virtualCameraLook.Priority    = CameraDisabledPriority;
        }

        private void SwapToIdleRightHandedCamera()
        {
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraEnabledPriority;
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdle.Priority  = CameraDisabledPriority;
            _virtualCameraRoll.Priority  = CameraDisabledPriority;
            _virtualCameraFollow.Priority  = CameraDisabledPriority;
            _virtualCameraLook.Priority    = CameraDisabledPriority;
        }

        private void SwapToLookCamera()
        {
            // While locked, the look, follow and roll swaps are skipped, leaving the idle camera
            // that HandleTracersToggled selected.
            if (_isCameraLocked) return;
            
            _virtualCameraLook.Priority    = CameraEnabledPriority;
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraDisabledPriority;
            _virtualCameraRoll.Priority    = CameraDisabledPriority;
            _virtualCameraIdle.Priority    = CameraDisabledPriority;
            _virtualCameraFollow.Priority  = CameraDisabledPriority;
        }

        private void SwapToFollowCamera()
        {
            if (_isCameraLocked) return;
            
            _virtualCameraFollow.Priority  = CameraEnabledPriority;
            _virtualCameraRoll.Priority    = CameraDisabledPriority;
            _virtualCameraIdle.Priority    = CameraDisabledPriority;
            _virtualCameraLook.Priority    = CameraDisabledPriority;
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraDisabledPriority;
        }

        private void SwapToRollCamera()
        {
            if (_isCameraLocked) return;

            // Marks the ball as just landed; a DOTween sequence clears the mark after 5 s. This
            // happens only when the roll camera is actually shown.
            _ballRecentlyLanded = true;
            DOTween.Sequence().
                AppendInterval(BallLandingDelaySecs).
                OnComplete(BallLandingStatusFalse).
                Play();

            _virtualCameraRoll.Priority    = CameraEnabledPriority;
            _virtualCameraLook.Priority    = CameraDisabledPriority;
            _virtualCameraIdle.Priority    = CameraDisabledPriority;
            _virtualCameraFollow.Priority  = CameraDisabledPriority;
            _virtualCameraIdleDisplay2LeftHanded.Priority  = CameraDisabledPriority;
            _virtualCameraIdleDisplay2RightHanded.Priority  = CameraDisabledPriority;
        }

        private void BallLandingStatusFalse()
        {
            _ballRecentlyLanded = false;
        }

        private bool BallHasStoppedRolling()
        {
            // Example: 3 s after landing at speed 0.05 this returns false because the landing
            // window is still open. At 6 s with the same speed it returns true. At any time at
            // speed 0.2 it returns false.
            if (_projectileRigidbody.velocity.magnitude > MagnitudeForBallLanding || _ballRecentlyLanded) return false;
            return true;
        }
        
        private void HandleTracersToggled(bool lockShotTracers)
        {
            // Tracers and the camera lock share one flag; both locking and unlocking reset the
            // display to the general idle camera.
            _cameraLayersController.ToggleShotTracers(lockShotTracers);
            _isCameraLocked = lockShotTracers;
            
            SwapToIdleCamera();
        }

        private void DisableAllSecondDisplayCameras()
        {
            // Deactivates the look, idle, follow and roll cameras and this object; the two handed
            // idle cameras are left active.
            _virtualCameraLook.gameObject.SetActive(false);
            _virtualCameraIdle.gameObject.SetActive(false);
            _virtualCameraFollow.gameObject.SetActive(false);
            _virtualCameraRoll.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
