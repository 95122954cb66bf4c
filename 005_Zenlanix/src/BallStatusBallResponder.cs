/*
 * Shows or hides a 3D golf ball object in response to ball status, camera and launch events. Each
 * change is queued on UnityMainThreadDispatcher rather than applied inside the event callback. The
 * ball can become visible only when the isometric camera finishes configuring or a ball locks, and
 * even then only if the isometric view type is Back. Balls in the hit zone without a lock, no
 * balls, and a launch all hide it.
 */
using Zenlanix.BallStatus;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class BallStatusBallResponder : MonoBehaviour
{
   [SerializeField] private GameObject golfBall;
   BallStatusManager ballStatusManager;
   private CamerasController _camerasController;

   [Inject]
   private void Constructor(CamerasController camerasController){
      _camerasController = camerasController;
   }
    void Awake()
    {
        ballStatusManager = BallStatusManager.Instance;
    }
    /// <summary>
    /// Subscribing needs ballStatusManager from Awake and the injected _camerasController.
    /// OnDisable removes exactly the same handlers, so a disabled responder gets no further
    /// callbacks.
    /// </summary>
    private void OnEnable()
    {
        ballStatusManager.OnNoBallsInHitZone += HandleOnNoBallsInHitZone;
        ballStatusManager.OnBallsInHitZone += HandleOnBallsInHitZone;
        ballStatusManager.OnBallLocked += HandleOnBallLocked;
        _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured += HandleOnCameraConfigured;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated += HandleOnBallLaunched;
    }
    private void OnDisable()
    {
        ballStatusManager.OnNoBallsInHitZone -= HandleOnNoBallsInHitZone;
        ballStatusManager.OnBallsInHitZone -= HandleOnBallsInHitZone;
        ballStatusManager.OnBallLocked -= HandleOnBallLocked;
        _camerasController.GetCamerasByType<IsometricViewCameraItem>().OnCameraConfigured -= HandleOnCameraConfigured;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated -= HandleOnBallLaunched;
    }

    void HandleOnCameraConfigured(object sender, IsometricViewCameraItem.OnCameraConfiguredEventArgs e){
        ShowBall();
    }

    // We hide the golfball on launch
    void HandleOnBallLaunched(ProjectileData obj)
    {
        HideBall();
    }
    void HandleOnBallLocked(object sender, OnBallLockedArgs e)
    {
       ShowBall();
    }
    void HandleOnBallsInHitZone(object sender, OnBallsInHitZoneArgs e)
    {
        HideBall();
    }
    void HandleOnNoBallsInHitZone(object sender, OnNoBallsInHitZoneArgs e)
    {
        HideBall();
    }

    /// <summary>
    /// Any isometric view other than Back switches the ball off, so a show request can still end
    /// with the ball hidden.
    /// </summary>
    void ShowBall(){
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            if(_camerasController.GetIsometricCameraType() == IsometricViewType.Back){
                golfBall.SetActive(true);
            }else{
                golfBall.SetActive(false);
            }
            
        } );
    }
    void HideBall(){
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            golfBall.SetActive(false);
        } );
    }
}
