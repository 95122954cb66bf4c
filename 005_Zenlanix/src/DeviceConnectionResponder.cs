/*
 * Keeps a button disabled and covered by a blocker until a device connects. It counts connect and
 * disconnect events, so the block returns only when the count drops below one. Clicking the
 * blocker activates a warning message, and UI changes from device events are queued through
 * UnityMainThreadDispatcher.
 */
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DeviceConnectionResponder : MonoBehaviour
{
    [Header("Blocking Components")]
    [SerializeField]
    private Button blockerButton;
    [SerializeField]
    private GameObject warningMessage;


    private Button button;
    private int deviceConnectionCount = 0;

    /// <summary>
    /// Fails fast if any required reference is missing. GetComponentInParent also searches this
    /// object, which RequireComponent gives a Button.
    /// </summary>
    private void Awake()
    {
        button = GetComponentInParent<Button>();

        if (button == null)
        {
            throw new NullReferenceException("Button is null!");
        }

        if (blockerButton == null)
        {
            throw new NullReferenceException("Blocking button is null!");
        }

        if (warningMessage == null)
        {
            throw new NullReferenceException("Warning object is null!");
        }

        blockerButton.onClick.AddListener(() => {
                    ShowWarning();
                    
                });

        // Development builds start unlocked without waiting for a device.
        if (UnityEngine.Debug.isDebugBuild)
        {
            SetReady();
        }
    }
    private void OnEnable()
    {
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
    }

    private void OnDisable()
    {
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected -= HandleOnDeviceDisconnected;
        CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
    }

    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj)
    {
        deviceConnectionCount++;
        SetReady();
    }

    /// <summary>
    /// The count is decremented before SetNotReady so that it checks the remaining count.
    /// </summary>
    private void HandleOnDeviceDisconnected(object obj, EventArgs args)
    {
        deviceConnectionCount--;
        SetNotReady();
    }

    private void SetReady()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() => {
            button.interactable = true;
            blockerButton.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Two connects and then one disconnect leave the count at 1, so the button stays usable. A
    /// second disconnect drops the count to 0 and blocks it.
    /// </summary>
    private void SetNotReady()
    {
        if (deviceConnectionCount < 1)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                button.interactable = false;
                blockerButton.gameObject.SetActive(true);
            });
        }
           
    }
    private void ShowWarning()
    {
        warningMessage.SetActive(true);
    }
}
