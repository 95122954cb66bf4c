/*
 * Wraps an IDeviceSlot for a scene object, taking the slot's side from the serialized Description.
 * Initialize must run, or Slot must be assigned, before the Set methods, which forward straight to
 * the slot. The getters return fallbacks while Slot is null.
 */
using DeviceConnections;
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;


public class DeviceStateProvider : MonoBehaviour
{
    /// <summary>
    /// Unity does not serialize this field; it is assigned in code or created by Initialize.
    /// </summary>
    [System.NonSerialized]
    public IDeviceSlot Slot;
    
    [SerializeField]
    public SlotDescription Description;

    public void Initialize()
    {
        if(Slot == null)
        {
            Slot = new BaseDeviceSlot();
        }
        // Only Left and Right change the slot's side; other types leave it unchanged.
        switch (Description.SlotType)
        {
            case ConnectionType.Left:
                Slot.SetLeft();
                break;
            case ConnectionType.Right:
                Slot.SetRight();
                break;
        }
    }

    public string GetDeviceName()
    {
        // Returns an empty string without a slot, and the text "null" when the slot has no
        // description.
        if (Slot == null) return "";
        if (Slot.Description == null) return "null";
        return Slot.Description.DeviceModel.ToString();
    }

    public DeviceConnectionState GetConnectionState()
    {
        if (Slot == null)
        {
            return DeviceConnectionState.DISCONNECTED;
        }
        return Slot.ConnectionState;
    }

    public void SetConnecting()
    {
        Slot.SetConnecting(Description);
    }

    public void SetConnected()
    {
        Slot.SetConnected(Description);
    }

    public void SetConnected(SlotDescription description)
    {
        Slot.SetConnected(description);
    }

    public void SetFailed()
    {
        Slot.SetFailed();
    }

    public void SetDisconnected()
    {
        Slot.SetDisconnected();
    }

    public ConnectionType GetActiveSlotType()
    {
        if (Slot == null)
        {
            return ConnectionType.Left;
        }
        return Slot.SlotType;
    }
}
