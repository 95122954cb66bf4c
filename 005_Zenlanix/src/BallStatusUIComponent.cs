/*
 * Drives the 2D ball status panel: it picks one of seven hit zone diagrams, places ball markers on
 * it and gives HitZoneBannerManager the ball count and lock state. All three BallStatusManager
 * events go to HandleOnHitZoneArgs, which stores the latest args and then dispatches by args type
 * to one handler per case. Each handler calls SetHitZoneUI before the banner update, because
 * SetHitZoneUI sets the banner's currentHitZoneComponent, which the banner's state change writes
 * its hint to. Visibility is only the CanvasGroup alpha, queued through UnityMainThreadDispatcher,
 * and isReadyToShowBallStatus gates all showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlanix.BallStatus;
using Zenlanix.SDK;
using static Zenlanix.SDK.HitZoneDataProcessor;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasGroup))]
public class BallStatusUIComponent : MonoBehaviour
{  
    

    [SerializeField]
    private HitZoneComponent rightQuadHitZoneComponent;
    [SerializeField]
    private HitZoneComponent leftQuadHitZoneComponent;
    [SerializeField]
    private HitZoneComponent quadBallOnlyHitZoneComponent;
    [SerializeField]
    private HitZoneComponent gc2HitZoneComponent;
    [SerializeField]
    private HitZoneComponent hawkHitZoneComponent;
    [SerializeField]
    private HitZoneComponent rightGc3HitZoneComponent;
    [SerializeField]
    private HitZoneComponent leftGc3HitZoneComponent;
    [SerializeField]
    private HitZoneBannerManager bannerComponent;

    /// <summary>
    /// Marker placed for a locked ball; the handlers also switch it on or off, and the no-balls
    /// case turns it off.
    /// </summary>
    [SerializeField]
    RectTransform ballRectTransform;

    /// <summary>
    /// Markers for unlocked balls, filled in list order; their count caps how many detected balls
    /// are drawn.
    /// </summary>
    [SerializeField]
    private List<RectTransform> ballRectTransforms;

    /// <summary>
    /// How long, in unscaled real time, the panel stays visible after a ball locks.
    /// </summary>
    [SerializeField]
    private float displayTimeSeconds;

    BallStatusManager ballStatusManager;
    CanvasGroup canvasGroup;
    private DataSystem.DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Zenject injection supplies the data facade that IsRightHandedDevice reads the active player
    /// from.
    /// </summary>
    [Zenject.Inject]
    private void Constructor(DataSystem.DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }
    void Awake()
    {
        // RequireComponent guarantees this CanvasGroup, whose alpha alone shows or hides the
        // panel.
        canvasGroup = GetComponent<CanvasGroup>();
        ballStatusManager = BallStatusManager.Instance;
    }

    /// <summary>
    /// Gate set by EnableView; while it is false every status event hides the panel.
    /// currentHitZoneArgs keeps the last event, even a gated one, so EnableView can replay it.
    /// </summary>
    bool isReadyToShowBallStatus = true;
    BaseHitZoneArgs currentHitZoneArgs;
    private void OnEnable()
    {
        ballStatusManager.OnNoBallsInHitZone += HandleOnHitZoneArgs;
        ballStatusManager.OnBallsInHitZone += HandleOnHitZoneArgs;
        ballStatusManager.OnBallLocked += HandleOnHitZoneArgs;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated += HandleOnBallLaunched;
    }
    private void OnDisable()
    {
        ballStatusManager.OnNoBallsInHitZone -= HandleOnHitZoneArgs;
        ballStatusManager.OnBallsInHitZone -= HandleOnHitZoneArgs;
        ballStatusManager.OnBallLocked -= HandleOnHitZoneArgs;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated -= HandleOnBallLaunched;
    }

    /// <summary>
    /// Shows only when the caller asks and the view is enabled; any other combination hides.
    /// </summary>
    public void ShowUIView(bool show)
    {
        if(!isReadyToShowBallStatus || !show)
        {
            Hide();
            return;
        }
        
        Show();
    }

    /// <summary>
    /// Replays the last stored event so the panel reflects the new gate at once. Before any status
    /// event currentHitZoneArgs is null, so with enable true none of the type checks match and only
    /// StopAllCoroutines runs.
    /// </summary>
    public void EnableView(bool enable)
    {
        isReadyToShowBallStatus = enable;
        HandleOnHitZoneArgs(ballStatusManager, currentHitZoneArgs);
    }

    private void Show()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() => {  canvasGroup.alpha = 1;});
    }
    private void Hide()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() => {  canvasGroup.alpha = 0; });
    }

    /// <summary>
    /// WaitForSecondsRealtime is unaffected by Time.timeScale; the hide is still queued through the
    /// dispatcher after the wait.
    /// </summary>
    private IEnumerator ShowThenHide(float displayTimeSeconds)
    {
        Show();
        yield return new WaitForSecondsRealtime(displayTimeSeconds);
        Hide();
    }

    private IEnumerator HideThenShow(float displayTimeSeconds)
    {
        Hide();
        yield return new WaitForSecondsRealtime(displayTimeSeconds);
        Show();
    }

    /// <summary>
    /// Single entry point for all three BallStatusManager events and for EnableView replays.
    /// </summary>
    void HandleOnHitZoneArgs(object ballStatusManager, BaseHitZoneArgs hitZoneArgs)
    {
       
        currentHitZoneArgs = hitZoneArgs;
        if(!isReadyToShowBallStatus)
        {
            Hide();
            return;
        }
        // Cancels a pending ShowThenHide from an earlier lock, so its late Hide cannot blank the
        // panel for this newer event.
        StopAllCoroutines();

        if (hitZoneArgs is OnNoBallsInHitZoneArgs)
        {
            var onNoBallsInHitZoneArgs = hitZoneArgs as OnNoBallsInHitZoneArgs;
            HandleOnNoBallsInHitZone(ballStatusManager, onNoBallsInHitZoneArgs);
        }
        else if (hitZoneArgs is OnBallsInHitZoneArgs)
        {
            var onBallsInHitZoneArgs = hitZoneArgs as OnBallsInHitZoneArgs;
            HandleOnBallsInHitZone(ballStatusManager, onBallsInHitZoneArgs);
        }
        else if (hitZoneArgs is OnBallLockedArgs)
        {
            var onBallLockedArgs = hitZoneArgs as OnBallLockedArgs;
            HandleOnBallLocked(ballStatusManager, onBallLockedArgs);
        }
    }

    /// <summary>
    /// No balls: the single marker goes off and the banner gets a count of 0, which it treats as
    /// noBalls whatever the zone flag is.
    /// </summary>
    void HandleOnNoBallsInHitZone(object ballStatusManager, OnNoBallsInHitZoneArgs hitZoneArgs) {
        ballRectTransform.gameObject.SetActive(false);
        SetHitZoneUI(hitZoneArgs);
        bannerComponent.SetStateFromZone(false, 0);
        ShowUIView(true);
    }

    /// <summary>
    /// Balls are seen but not locked, so the banner is told they are not in zone. One ball shows as
    /// misplaced and two or more as too many; for example, two positions give
    /// SetStateFromZone(false, 2), which is tooManyBalls, and place two list markers.
    /// </summary>
    void HandleOnBallsInHitZone(object ballStatusManager, OnBallsInHitZoneArgs hitZoneArgs) {
        ballRectTransform.gameObject.SetActive(true);
        SetHitZoneUI(hitZoneArgs);
        bannerComponent.SetStateFromZone(false, hitZoneArgs.ballPositions.Count);
        var hitZoneComponent = GetHitZoneComponent(hitZoneArgs);
        SetBallTransformPositions(hitZoneComponent, hitZoneArgs.ballPositions, hitZoneArgs);
        ShowUIView(true);
    }

    /// <summary>
    /// A lock reports one position, and the banner gets (true, 1), the ready state. Unlike the
    /// other cases, the panel is shown only for displayTimeSeconds.
    /// </summary>
    void HandleOnBallLocked(object ballStatusManager, OnBallLockedArgs hitZoneArgs) {
        ballRectTransform.gameObject.SetActive(true);
        SetHitZoneUI(hitZoneArgs);
        bannerComponent.SetStateFromZone(true, 1);

        var hitZoneComponent = GetHitZoneComponent(hitZoneArgs);
        SetBallTransformPosition(hitZoneComponent, hitZoneArgs.ballPosition, hitZoneArgs);

        StopAllCoroutines();
        StartCoroutine(ShowThenHide(displayTimeSeconds));
    }

    /// <summary>
    /// Launch clears the banner's ready icon and hides the panel regardless of the gate.
    /// </summary>
    void HandleOnBallLaunched(ProjectileData projectileData)
    {
        bannerComponent.UpdateReadyIcon(false);
        ShowUIView(false);
    }

    /// <summary>
    /// Hides all seven diagrams first, so afterwards exactly one is active, or none for an unknown
    /// zone type. The default case leaves the banner's currentHitZoneComponent at its previous
    /// value.
    /// </summary>
    void SetHitZoneUI(BaseHitZoneArgs baseHitZoneArgs)
    {
        // Prepare stuff
        var zoneType = baseHitZoneArgs.zoneType;
        var isRightHanded = IsRightHandedDevice(baseHitZoneArgs.deviceObject);
        hawkHitZoneComponent.gameObject.SetActive(false);
        leftQuadHitZoneComponent.gameObject.SetActive(false);
        rightQuadHitZoneComponent.gameObject.SetActive(false);
        quadBallOnlyHitZoneComponent.gameObject.SetActive(false);
        gc2HitZoneComponent.gameObject.SetActive(false);
        rightGc3HitZoneComponent.gameObject.SetActive(false);
        leftGc3HitZoneComponent.gameObject.SetActive(false);


        switch (zoneType)
        {
            case ZoneType.dualHawkZone:
            case ZoneType.single7iZone_DEPRECATED:
                    hawkHitZoneComponent.gameObject.SetActive(true);
                    bannerComponent.currentHitZoneComponent = hawkHitZoneComponent;
                break;
            case ZoneType.ballOnlyQuadZone:
                    quadBallOnlyHitZoneComponent.gameObject.SetActive(true);
                    bannerComponent.currentHitZoneComponent = quadBallOnlyHitZoneComponent;
                
                break;
            // The device name, read through PRIBEVIO.Device, chooses between quad and gc3
            // diagrams; handedness chooses left or right.
            case ZoneType.sideHittingQuadZone:
                    if(SDKFacade.IsGCQuad((baseHitZoneArgs.deviceObject as PRIBEVIO.Device).Info.Name))
                    {
                        if (isRightHanded)
                        {
                            rightQuadHitZoneComponent.gameObject.SetActive(true);
                            bannerComponent.currentHitZoneComponent = rightQuadHitZoneComponent;
                        }
                        else
                        {
                            leftQuadHitZoneComponent.gameObject.SetActive(true);
                            bannerComponent.currentHitZoneComponent = leftQuadHitZoneComponent;
                        }
                    }
                    else
                    {
                        if (isRightHanded)
                        {
                            rightGc3HitZoneComponent.gameObject.SetActive(true);
                            bannerComponent.currentHitZoneComponent = rightGc3HitZoneComponent;
                        }
                        else
                        {
                            leftGc3HitZoneComponent.gameObject.SetActive(true);
                            bannerComponent.currentHitZoneComponent = leftGc3HitZoneComponent;
                        }
                    }
                
                break;
            case ZoneType.staticGolfMatZone_DEPRECATED:
                gc2HitZoneComponent.gameObject.SetActive(true);
                    bannerComponent.currentHitZoneComponent = gc2HitZoneComponent;
                break;
            case ZoneType.gc3SideHittingZone:
                if (isRightHanded)
                {
                    rightGc3HitZoneComponent.gameObject.SetActive(true);
                    bannerComponent.currentHitZoneComponent = rightGc3HitZoneComponent;
                }
                else
                {
                    leftGc3HitZoneComponent.gameObject.SetActive(true);
                    bannerComponent.currentHitZoneComponent = leftGc3HitZoneComponent;
                }
                break;
            default:
                    Zenlanix.Tools.Logger.Log("Hit Zone not detected");
                break;
        }
    }

    /// <summary>
    /// Returns the component to place balls on. Like SetHitZoneUI it checks the device name, so
    /// sideHittingQuadZone maps to the same diagram that is shown.
    /// </summary>
    HitZoneComponent GetHitZoneComponent(BaseHitZoneArgs baseHitZoneArgs)
    {
        var zoneType = baseHitZoneArgs.zoneType;
        bool isRightHanded = IsRightHandedDevice(baseHitZoneArgs.deviceObject);

        // Unlike SetHitZoneUI, an unknown zone type throws ArgumentOutOfRangeException here
        // instead of logging.
        switch (zoneType)
        {
            case ZoneType.dualHawkZone:
            case ZoneType.single7iZone_DEPRECATED:
                return hawkHitZoneComponent;
                

            case ZoneType.ballOnlyQuadZone:
                return quadBallOnlyHitZoneComponent;
                
                

            case ZoneType.sideHittingQuadZone:
                if (!SDKFacade.IsGCQuad((baseHitZoneArgs.deviceObject as PRIBEVIO.Device).Info.Name))
                {
                    return isRightHanded ? rightGc3HitZoneComponent : leftGc3HitZoneComponent;
                }
                if (isRightHanded)
                {
                    return rightQuadHitZoneComponent;
                    
                }
                else
                {
                    return leftQuadHitZoneComponent;
                    
                }

            case ZoneType.staticGolfMatZone_DEPRECATED:
                return gc2HitZoneComponent;
                

            case ZoneType.gc3SideHittingZone:
                 if (isRightHanded)
                {
                    return rightGc3HitZoneComponent;
                    
                }
                 else
                {
                    return leftGc3HitZoneComponent;
                }

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Places the single lock marker through the chosen diagram's mapping, scaled by the capture
    /// area dimensions from the event.
    /// </summary>
    void SetBallTransformPosition(HitZoneComponent hitZoneComponent, Vector2 ballPosition, BaseHitZoneArgs baseHitZoneArgs)
    {
        var zoneType = baseHitZoneArgs.zoneType;
        var isRightHanded = IsRightHandedDevice(baseHitZoneArgs.deviceObject);

        hitZoneComponent.SetBallPositionOnHitZone(ballRectTransform, ballPosition, baseHitZoneArgs.captureAreaDimensions);
    }

    /// <summary>
    /// Pairs markers and positions by index. With three markers and two balls, markers 0 and 1 are
    /// placed and marker 2 is hidden; with four balls and three markers, the fourth ball is not
    /// drawn. The loop variable hides the single-marker field of the same name.
    /// </summary>
    void SetBallTransformPositions(HitZoneComponent hitZoneComponent, List<Vector2> balls, BaseHitZoneArgs baseHitZoneArgs)
    {
        var zoneType = baseHitZoneArgs.zoneType;
        var isRightHanded = IsRightHandedDevice(baseHitZoneArgs.deviceObject);

        int ballRectTransformIndex = 0;
        foreach (var ballRectTransform in ballRectTransforms)
        {
            if (ballRectTransformIndex >= balls.Count)
            {
                ballRectTransform.gameObject.SetActive(false);
            }
            else
            {
                var ball = balls[ballRectTransformIndex];
                ballRectTransform.gameObject.SetActive(true);
                hitZoneComponent.SetBallPositionOnHitZone(ballRectTransform, ball, baseHitZoneArgs.captureAreaDimensions);
                ballRectTransformIndex++;
            }
        }
        
    }

    /// <summary>
    /// Handedness comes from the active player, not from the device argument, and defaults to
    /// right-handed when there is no active player.
    /// </summary>
    bool IsRightHandedDevice(object device)
    {
        var player = _dataSystemFacade.GetActivePlayer();
        if (player == null)
            return true;
        return player.RightHanded;
    }
}
