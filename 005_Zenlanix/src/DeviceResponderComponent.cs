/*
 * Drives one device badge in the UI: it shows the icon for the device model and colours a border
 * image and a background image by connection and ball-lock state. Awake subscribes to device,
 * ball-status and button events, and OnDestroy removes them. Most handlers check the sender's
 * serial against the stored one before choosing a colour setter. Every icon and colour change is
 * queued on UnityMainThreadDispatcher, so it applies later on the main thread, in the order
 * queued.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Extensions;
using Zenlanix.BallStatus;
using Zenlanix.EventSystem;
using Zenlanix.SDK;
using Zenlanix.SDK.GC2;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;

public class DeviceResponderComponent : MonoBehaviour
{
    #region Private Fields

    private BallStatusManager _ballStatusManager;

    [SerializeField] private Button _deviceButton;
    [SerializeField] private DeviceResponderColors _borderColors;
    [SerializeField] private DeviceResponderColors _bgColors;
    [SerializeField] private Image _connectedImage;
    [SerializeField] private Image _bgConnectedImage;
    /// <summary>
    /// Indexed by the integer value of DeviceType, so the list must follow the enum's order and
    /// hold at least one entry per enum name, or SetDeviceType shows the wrong icon or indexes past
    /// the end.
    /// </summary>
    [SerializeField] private List<GameObject> _deviceIcons;
    [SerializeField] private GameObject _deviceWarningIcon;

    /// <summary>
    /// Model reused when only the colour changes; the setters write it inside their queued actions,
    /// while HandleOnDeviceConnected writes it at once.
    /// </summary>
    private DeviceType _deviceModel;
    /// <summary>
    /// Holds the serial IsActiveDevice compares senders against; replaced by SetDevice, ResetDevice
    /// and every OnDeviceConnected event.
    /// </summary>
    private PRIBEVIODeviceInfo _deviceInfo;
    /// <summary>
    /// Lets ResetDevice keep the last model; before any SetDevice call a reset falls back to Ft10.
    /// </summary>
    private bool _deviceSet;
    private bool _isDeviceAssertGenerated;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Handles checking for references when instantiated in editor scene
    /// </summary>
    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        // Fetched before Subscribe, which attaches handlers to it. The two queued setters run in
        // order, so the badge starts with the Ft10 icon in disconnected colours.
        _ballStatusManager = BallStatusManager.Instance;
        Subscribe();
        SetDeviceDefault(DeviceType.Ft10);
        SetDeviceDisconnected(true);
        _deviceWarningIcon.SetActive(false);
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Queues default colours and then, only when setDisconnected is true, disconnected colours on
    /// top; with the default false the badge shows connected-no-ball colours for the device's
    /// model.
    /// </summary>
    public void SetDevice(PRIBEVIODeviceInfo device, bool setDisconnected = false)
    {
        _deviceInfo = device;
        SetDeviceDefault(device.PRIBEVIODeviceType);
        SetDeviceDisconnected(setDisconnected);
        _deviceSet = true;
    }

    public void ResetDevice()
    {
        // Keeps the model but clears the serial, so events from a device that has a serial no
        // longer pass IsActiveDevice; the badge keeps its icon, loses any assert warning and turns
        // to disconnected colours.
        var deviceReset = new PRIBEVIODeviceInfo
        {
            PRIBEVIODeviceType = _deviceSet ? _deviceInfo.PRIBEVIODeviceType : DeviceType.Ft10,
            DeviceSerial = null
        };
        _deviceWarningIcon.SetActive(false);
        SetDevice(deviceReset, true);
    }

    public void SetDeviceDebug(bool ready, DeviceType model, bool connected = true)
    {
        // SetDeviceDisconnected(false) queues no visible change, so connected shows locked colours
        // when ready and default colours otherwise; not connected only applies disconnected
        // colours.
        if (connected)
        {
            SetDeviceDisconnected(false);
            if (ready)
            {
                SetDeviceReady(model);
            }
            else
            {
                SetDeviceDefault(model);
            }
        }
        else
        {
            SetDeviceDisconnected(true);
        }
    }

    public void SetDeviceDebugBallOnly(DeviceType model)
    {
        SetDeviceBallOnly(model);
    }

    #endregion

    #region Private Methods

    private void Subscribe()
    {
        // AddTo(this) ties the click subscription to this GameObject's lifetime, which is why
        // Unsubscribe does not remove it.
        _deviceButton.OnClickAsObservable().Subscribe(_ => OnDeviceSettingsOpen()).AddTo(this);

        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnStatusDataRecieved += HandleOnStatusDataRecieved;
        CoreServiceLocator.Instance.DeviceEvents.OnHandleOnDeviceAssertData += HandleOnDeviceAssert;

        _ballStatusManager.OnNoBallsInHitZone += HandleOnNoBallsInHitZone;
        _ballStatusManager.OnBallsInHitZone += HandleOnBallsInHitZone;
        _ballStatusManager.OnBallLocked += HandleOnBallLocked;
    }

    /// <summary>
    /// No serial check here, so an assert from any device reaches every subscribed badge; the
    /// warning icon stays until ResetDevice, though a later colour setter turns a model icon back
    /// on beside it.
    /// </summary>
    private void HandleOnDeviceAssert(PRIBEVIO.DeviceAssertDataArgs args)
    {
        //Handle Device Assert Data
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            for (int i = 0; i < _deviceIcons.Count; i++)
            {
                _deviceIcons[i].SetActive(false);
            }

            _deviceWarningIcon.SetActive(true);
            _isDeviceAssertGenerated = true;
        });
    }

    private void Unsubscribe()
    {
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected -= HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnStatusDataRecieved -= HandleOnStatusDataRecieved;
        CoreServiceLocator.Instance.DeviceEvents.OnHandleOnDeviceAssertData -= HandleOnDeviceAssert;

        _ballStatusManager.OnNoBallsInHitZone -= HandleOnNoBallsInHitZone;
        _ballStatusManager.OnBallsInHitZone -= HandleOnBallsInHitZone;
        _ballStatusManager.OnBallLocked -= HandleOnBallLocked;
    }

    private void OnDeviceSettingsOpen()
    {
        EventManager.Instance.Invoke<OnDeviceSettingsOpenEvent>();
    }

    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo device)
    {
        // Not filtered by IsActiveDevice: whichever device connects last becomes this badge's
        // device.
        _deviceInfo = device;
        _deviceModel = device.PRIBEVIODeviceType;
        SetDeviceDefault(_deviceModel);
    }

    private void HandleOnStatusDataRecieved(object sender, PRIBEVIO.StatusData args)
    {
        if (!IsActiveDevice(sender)) return;

        // Only a LockedOnBall status moves to ball-only or ready colours, chosen by club mode;
        // every other status returns to connected-no-ball colours.
        if (args.Status == PRIBEVIO.StatusData.BallStatus.LockedOnBall)
        {
            if (args.BallClubMode == PRIBEVIO.StatusData.ClubMode.BallOnly)
            {
                SetDeviceBallOnly(_deviceModel);
            }
            else
            {
                SetDeviceReady(_deviceModel);
            }
        }
        else
        {
            SetDeviceDefault(_deviceModel);
        }
    }

    private void HandleOnDeviceDisconnected(object sender, EventArgs args)
    {
        if (IsActiveDevice(sender))
        {
            ResetDevice();
        }
    }

    private void HandleOnBallLocked(object sender, OnBallLockedArgs ballLockedArgs)
    {
        // Only PRIBEVIO devices drive ball-lock colours here, even though IsActiveDevice also accepts
        // GC2 devices.
        if (IsActiveDevice(ballLockedArgs.deviceObject) && ballLockedArgs.deviceObject is PRIBEVIO.Device)
        {
            if (ballLockedArgs.clubType == PRIBEVIO.StatusData.ClubMode.BallOnly)
            {
                SetDeviceBallOnly(_deviceModel);
            }
            else
            {
                SetDeviceReady(_deviceModel);
            }
        }
    }

    private void HandleOnBallsInHitZone(object sender, OnBallsInHitZoneArgs hitZoneArgs)
    {
        // Balls entering or leaving the hit zone both drop the badge back to connected-no-ball
        // colours; only a ball lock moves it to ready or ball-only.
        if (IsActiveDevice(hitZoneArgs.deviceObject))
        {
            SetDeviceDefault(_deviceModel);
        }
    }

    private void HandleOnNoBallsInHitZone(object sender, OnNoBallsInHitZoneArgs hitZoneArgs)
    {
        if (IsActiveDevice(hitZoneArgs.deviceObject))
        {
            SetDeviceDefault(_deviceModel);
        }
    }

    private void SetDeviceType(DeviceType model)
    {
        // Clears every icon first, including any beyond the enum's count; the second loop then
        // turns on only the entry whose index equals the model's value, so for value 2 only
        // _deviceIcons[2] ends up active.
        for (int i = 0; i < _deviceIcons.Count; i++)
        {
            _deviceIcons[i].SetActive(false);
        }

        for (int i = 0; i < Enum.GetNames(typeof(DeviceType)).Length; i++)
        {
            _deviceIcons[i].SetActive(i == (int)model);
        }
    }

    private void SetDeviceDefault(DeviceType model)
    {
        // The three colour setters differ only in the colour pair they apply; each also sets the
        // icon and records the model when its queued action runs.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            _deviceModel = model;
            _connectedImage.color = _borderColors.connectedNoBallColor;
            _bgConnectedImage.color = _bgColors.connectedNoBallColor;
            SetDeviceType(model);
        });
    }

    private void SetDeviceReady(DeviceType model)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            _deviceModel = model;
            _connectedImage.color = _borderColors.connectedLockedColor;
            _bgConnectedImage.color = _bgColors.connectedLockedColor;
            SetDeviceType(model);
        });
    }

    private void SetDeviceBallOnly(DeviceType model)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            _deviceModel = model;
            _connectedImage.color = _borderColors.connectedBallOnlyColor;
            _bgConnectedImage.color = _bgColors.connectedBallOnlyColor;
            SetDeviceType(model);
        });
    }

    private void SetDeviceDisconnected(bool isDisconnected)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // False queues an action that changes nothing, so it never restores connected colours;
            // those come only from the other setters.
            if (isDisconnected)
            {
                _connectedImage.color = _borderColors.disconnectedColor;
                _bgConnectedImage.color = _bgColors.disconnectedColor;
            }
        });
    }

    /// <summary>
    /// A sender matches only when it is an PRIBEVIO or GC2 device whose serial equals the stored one;
    /// any exception during the check is logged and counts as no match.
    /// </summary>
    private bool IsActiveDevice(object sender)
    {
        try
        {
            if (sender is PRIBEVIO.Device device && device.Serial == _deviceInfo.DeviceSerial)
            {
                return true;
            }

            if (sender is GC2Device gc2Device && gc2Device.Serial == _deviceInfo.DeviceSerial)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.Log(e.Message);
        }

        return false;
    }

    #endregion
}
