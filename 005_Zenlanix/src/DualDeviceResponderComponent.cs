using System.Collections;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using UnityEngine;

/// <summary>
/// Decides whether the left, the right or both device buttons are visible, based on dual mode and
/// which sides have a live connection.
/// </summary>
public class DualDeviceResponderComponent : MonoBehaviour
{
    #region Private Fields

    [SerializeField] private DeviceResponderComponent rightDevice;
    [SerializeField] private DeviceResponderComponent leftDevice;

    private SlotManagerProvider deviceSlotManagerProvider;
    private ISDKDataSource dataSource;
    private IDeviceConnectionHandler deviceConnectionHandler;

    private const string DeviceLeftSide = "left";
    private const string DeviceRightSide = "right";

    private bool dualDevicesEnabled;

    #endregion
    
    #region Unity Methods

    /// <summary>
    /// Initialize variables
    /// </summary>
    private void Awake()
    {
        // May be null when there is no DeviceMainComponent; WaitForSlotManager then waits until
        // this field is set.
        deviceSlotManagerProvider = ServiceLocator.Instance.DeviceMainComponent?.SlotManagerProvider;
        dataSource = CoreServiceLocator.Instance.SDKDataSource;
        deviceConnectionHandler = ServiceLocator.Instance.DeviceConnectionHandler;
    }

    private void OnEnable()
    {
        StartCoroutine(WaitForSlotManager());
    }

    private void OnDisable()
    {
        StopAllCoroutines();

        // unsubscribe from events
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;

        // Only unsubscribe when the slot manager exists; otherwise the subscription in
        // WaitForSlotManager never ran.
        if (deviceSlotManagerProvider != null && deviceSlotManagerProvider.SlotManager != null)
        {
            ServiceLocator.Instance.DeviceMainComponent.ISlotManager.SlotsArgsChange -= HandleOnDeviceStateChange;
        }
    }

    #endregion
    
    #region Private Methods

    /// <summary>
    /// Wait for the slot manager to be ready before we start subscribing to events
    /// </summary>
    private IEnumerator WaitForSlotManager()
    {
        // Subscriptions happen only once a slot manager exists, so events raised before then are
        // missed; the first UpdateDeviceButtons call catches up on the current state.
        yield return new WaitUntil(() => (deviceSlotManagerProvider = ServiceLocator.Instance.DeviceMainComponent?.SlotManagerProvider) != null);
        yield return new WaitUntil(() => deviceSlotManagerProvider.SlotManager != null);

        // subscribe to events
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
        ServiceLocator.Instance.DeviceMainComponent.ISlotManager.SlotsArgsChange += HandleOnDeviceStateChange;

        dualDevicesEnabled = deviceSlotManagerProvider.SlotManager.IsDualDevicesOn;
        UpdateDeviceButtons(dualDevicesEnabled, true);
    }
    
    /// <summary>
    /// Handle when a device has connected
    /// </summary>
    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj)
    {
        // we need to do this in Update because this could have been called by a non-unity thread
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(CheckConnectedDevices());
        });
    }

    /// <summary>
    /// On device state change - dual mode change or equipment state change from simulator
    /// </summary>
    /// <param name="newState"></param>
    private void HandleOnDeviceStateChange(DeviceConnections.SlotsArgs newState)
    {
        // With no live connection the visible buttons follow the mode alone: dual shows both sides
        // and single shows only the right one.
        dualDevicesEnabled = newState.IsDualDevicesOn;
        
        // if we don't have any connected devices
        if (deviceConnectionHandler.GetLiveConnectionTypes().Count < 1)
        {
            if(dualDevicesEnabled)
                SetDualDevices();
            else
                SetSingleDevice();
        }
        else
        {
            UpdateDeviceButtons(dualDevicesEnabled);
        }
    }
    
    private IEnumerator CheckConnectedDevices()
    {
        // The connected event can fire before the handler lists the connection, so wait until at
        // least one live connection is reported.
        yield return new WaitUntil(() => deviceConnectionHandler.GetLiveConnectionTypes().Count > 0);

        // Update the enabled state of the device buttons
        UpdateDeviceButtons(dualDevicesEnabled, true);
    }

    /// <summary>
    /// Check each slot for a connected device
    /// </summary>
    private void UpdateDeviceButtons(bool dualDevicesEnabled, bool setConnected = false)
    {
        if (deviceConnectionHandler.GetLiveConnectionTypes().Count > 0)
        {
            // check if we have access to both devices
            if (dataSource.HasDualConnectedDevice())
            {
                // With both sides connected the left button is hidden here, but the right and left
                // checks below may show it again when dual mode is on.
                DisableDevice(DeviceLeftSide);
                if (setConnected)
                {
                    SetRightHandedDevice(dataSource.RightDevice);
                }
            }
            
            if (dataSource.HasRightConnectedDevice())
            {
                // set right handed device
                if (!dualDevicesEnabled)
                    DisableDevice(DeviceLeftSide);
                else
                    SetDualDevices();
                if (setConnected)
                {
                    SetRightHandedDevice(dataSource.RightDevice);
                }
            }
            else
            {
                // A side without a connection is reset to its disconnected look, keeping its last
                // device type icon.
                rightDevice.ResetDevice();
            }

            if (dataSource.HasLeftConnectedDevice())
            {
                // set left handed device
                if (setConnected)
                {
                    SetLeftHandedDevice(dataSource.LeftDevice);
                }
                if (!dualDevicesEnabled && dataSource.HasRightConnectedDevice())
                    SetSingleDevice();
                else if (!dualDevicesEnabled)
                    DisableDevice(DeviceRightSide);
                else
                    SetDualDevices();
            }
            else
            {
                leftDevice.ResetDevice();
            }
        }
        else
        {
            // Nothing connected: dual mode shows both buttons and single mode hides the left one.
            if (dualDevicesEnabled)
                SetDualDevices();
            else
                DisableDevice(DeviceLeftSide);
        }
    }

    /// <summary>
    /// Initialize the right handed device button
    /// </summary>
    private void SetRightHandedDevice(PRIBEVIODeviceInfo deviceInfo)
    {
        // Queued on the main thread so the button is activated before SetDevice is applied to it.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            rightDevice.gameObject.SetActive(true);
            rightDevice.SetDevice(deviceInfo);
        });
    }

    /// <summary>
    /// Initialize the left handed device button
    /// </summary>
    private void SetLeftHandedDevice(PRIBEVIODeviceInfo deviceInfo)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            leftDevice.gameObject.SetActive(true);
            leftDevice.SetDevice(deviceInfo);
        });
    }
    
    /// <summary>
    /// Disable unneeded device objects
    /// </summary>
    /// <param name="deviceSide">The side of the device we need to disable</param>
    private void DisableDevice(string deviceSide)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            switch (deviceSide)
            {
                case DeviceLeftSide:
                    leftDevice.gameObject.SetActive(false);
                    break;
                case DeviceRightSide:
                    rightDevice.gameObject.SetActive(false);
                    break;
            }
        });
    }

    private void SetDualDevices()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            leftDevice.gameObject.SetActive(true);
            rightDevice.gameObject.SetActive(true);
        });
    }

    private void SetSingleDevice()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            leftDevice.gameObject.SetActive(false);
            rightDevice.gameObject.SetActive(true);
        });
    }

    #endregion
}
