/*
 * Drives a status widget (background color, text color, a child text-swap label and a symbol
 * sprite) from ball-tracking and device-connection events. OnEnable subscribes to the ball status
 * manager and the device events, then paints an initial state from the current connection and ball
 * status; OnDisable removes the same handlers. Each visual change goes through SetReady,
 * SetNotReady or SetDisconnected, and each of these queues its work on the Unity main-thread
 * dispatcher so the UI is touched on the main thread whatever thread raises the event. spriteList
 * is read by position: 0 disconnected, 1 waiting, 2 ready or ball zone, 3 mat zone, so it needs at
 * least four entries.
 */
using System.Collections.Generic;
using Zenlanix.BallStatus;
using Zenlanix.SDK;
using static Zenlanix.SDK.HitZoneDataProcessor;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BallStatusResponder : MonoBehaviour
{
    [SerializeField]
    private Image mainBackground;
    [SerializeField]
    private Color readyColor;
    [SerializeField]
    private Color notReadyColor;
    [SerializeField]
    private TMP_Text mainText;
    [SerializeField]
    private Image mainSymbol;

    [SerializeField]
    private List<Sprite> spriteList;
    /// <summary>
    /// These strings become the default text of the child TextSwapComponent for the disconnected,
    /// waiting and ready states.
    /// </summary>
    public string DisconnectedText = "Connect your device...";
    public string WaitingText = "Waiting...";
    public string ReadyText = "Ready!";

    /// <summary>
    /// When false, the matching part keeps whatever color it had; the symbol and label text still
    /// change.
    /// </summary>
    public bool colorText = true;
    public bool colorBackground = true;
    private bool deviceConnected;
    private BallStatusManager ballStatusManager;


    private void Awake()
    {
        // Falls back to an Image on the same GameObject when none was assigned in the inspector.
        if (mainBackground == null)
        {
            mainBackground = GetComponent<Image>();
        }

        // Cached in Awake, which runs before OnEnable, so subscribe and unsubscribe always target
        // the same instance.
        ballStatusManager = BallStatusManager.Instance;
    }


    private void OnEnable()
    {
        ballStatusManager.OnNoBallsInHitZone += HandleOnNoBallsInHitZone;
        ballStatusManager.OnBallsInHitZone += HandleOnBallsInHitZone;
        ballStatusManager.OnBallLocked += HandleOnBallLocked;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated += HandleOnBallLaunched;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
        // Runs after subscribing so the widget shows the current state even if no event fires.
        SetStartingState();
    }

    private void OnDisable()
    {
        ballStatusManager.OnNoBallsInHitZone -= HandleOnNoBallsInHitZone;
        ballStatusManager.OnBallsInHitZone -= HandleOnBallsInHitZone;
        ballStatusManager.OnBallLocked -= HandleOnBallLocked;
        CoreServiceLocator.Instance.DeviceEvents.OnScreenImpactCalculated -= HandleOnBallLaunched;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected -= HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
    }

    private void SetReady()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (colorBackground)
                mainBackground.color = readyColor;

            if (colorText)
                mainText.color = readyColor;


            TrySetTextSwap(ReadyText);

            mainSymbol.sprite = spriteList[2];
        });
    }

    private void SetNotReady()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (colorBackground)
                mainBackground.color = notReadyColor;

            if (colorText)
                mainText.color = notReadyColor;

            TrySetTextSwap(WaitingText);

            mainSymbol.sprite = spriteList[1];
        });
    }

    private void SetDisconnected()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (colorBackground)
                mainBackground.color = notReadyColor;

            if (colorText)
                mainText.color = notReadyColor;

            TrySetTextSwap(DisconnectedText);
            mainSymbol.sprite = spriteList[0];
        });
    }


    private void HandleOnNoBallsInHitZone(object ballStatusManager, OnNoBallsInHitZoneArgs hitZoneArgs)
    {
        SetNotReady();
    }

    private void HandleOnBallsInHitZone(object ballStatusManager, OnBallsInHitZoneArgs hitZoneArgs)
    {
        SetNotReady();
    }

    private void HandleOnBallLaunched(ProjectileData projectileData)
    {
        SetNotReady();
    }

    private void HandleOnBallLocked(object ballStatusManager, OnBallLockedArgs hitZoneArgs)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // BallZone shows sprite 2 and MatZone sprite 3; any other zone type leaves the sprite
            // unchanged.
            switch (hitZoneArgs.zoneType)
            {
                case ZoneType.BallZone:
                    mainSymbol.sprite = spriteList[2];
                    break;
                case ZoneType.MatZone:
                    mainSymbol.sprite = spriteList[3];
                    break;
                default:
                    break;
            }
        });
        SetReady();
    }

    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            deviceConnected = true;
            SetNotReady();
        });
    }

    private void HandleOnDeviceDisconnected(object pobject, System.EventArgs args)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            deviceConnected = false;
            SetDisconnected();
        });
    }

    private void TrySetTextSwap(string swap)
    {
        // GetComponentInChildren searches this object and its children on every call; if none is
        // found it returns null and this line throws a NullReferenceException.
        GetComponentInChildren<TextSwapComponent>().SetDefaultText(swap);
    }

    private System.Collections.IEnumerator DelayedSwap(string swap)
    {
        yield return new WaitForFixedUpdate();
        GetComponentInChildren<TextSwapComponent>().SetDefaultText(swap);
        yield return null;
    }

    private void SetStartingState()
    {
        // A missing device outranks any ball status, so the disconnected look wins.
        if (!CheckDeviceConnection())
        {
            SetDisconnected();
            return;
        }

        // Only LockedOnBall counts as ready; BallLaunched, NoBalls and OneOrMoreBalls all show
        // waiting, and any other value throws ArgumentOutOfRangeException.
        switch (ballStatusManager.CurrentStatus)
        {
            case PRIBEVIO.StatusData.BallStatus.BallLaunched:
                SetNotReady();
                break;
            case PRIBEVIO.StatusData.BallStatus.NoBalls:
                SetNotReady();
                break;
            case PRIBEVIO.StatusData.BallStatus.LockedOnBall:
                SetReady();
                break;
            case PRIBEVIO.StatusData.BallStatus.OneOrMoreBalls:
                SetNotReady();
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    public bool CheckDeviceConnection()
    {
        // Besides returning the answer, this refreshes the cached deviceConnected flag that the
        // connect and disconnect handlers also write.
        deviceConnected = ServiceLocator.Instance.DeviceConnectionHandler.HasConnectedDevice();
        return deviceConnected;
    }
}
