/*
 * Exposes the dual-slot settings of a device slot manager to Unity scenes. Awake takes the manager
 * from a serialized provider, and Start subscribes to the manager's SlotsArgsChange event so the
 * two local properties mirror every update it raises. The getters and setters fall back to the
 * local properties when no manager was found. DeviceSettingsState is a plain holder for the
 * dual-device flags plus the slot lists, with a copy constructor.
 */
using System.Collections.Generic;
using Castle.Core.Internal;
using Zenlanix;
using Zenject;
using Zenlanix.Tools;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace DeviceConnections
{
    public class DeviceMainTester : MonoBehaviour
    {
        [SerializeField] public DeviceMainComponent DeviceMainComponent;

        public ConnectorProvider ConnectorProvider;

        public DeviceStateProvider LeftSlot;

        public DeviceStateProvider RightSlot;

        public ISlotManager SlotManager;
        
        [SerializeField]
        public SlotManagerProvider SlotManagerProvider;
       
        [SerializeField]
        public AutoConnectProvider AutoConnectProvider;
        
        public bool DualSlotsOptionEnabled { get; set; }
        public bool DualSlotsOn { get; set; }



        void Awake()
        {
            // Read once here. If the provider has no manager yet, SlotManager stays null and the
            // methods below use the local properties instead.
            SlotManager = SlotManagerProvider.SlotManager;
        }

        /// <summary>
        /// The local value is stored first so GetDualSlotsOn can still answer with no manager; the
        /// null-conditional call skips forwarding in that case.
        /// </summary>
        public void SetDualSlotsOn(bool dualSlotsOn)
        {
            DualSlotsOn = dualSlotsOn;
            SlotManager?.SetDualDevicesOn(dualSlotsOn);
            
        }

        public bool GetDualSlotsOn()
        {
            if (SlotManager == null)
            {
                return DualSlotsOn;
            }

            // With a manager present, the manager's value wins over the local DualSlotsOn.
            return SlotManager.IsDualDevicesOn;
        }

        public bool IsDualDevicesOptionEnabled()
        {
            if (SlotManager == null)
            {
                // Without a manager the option is reported as enabled.
                return true;
            }

            return SlotManager.IsDualDevicesOptionEnabled;
        }

        public void TriggerDualSlotsOnChange(bool isOn)
        {
            // Unlike SetDualSlotsOn, this requires SlotManager to be set and does not touch
            // DualSlotsOn. The local value only changes through the event handler registered in
            // Start.
            SlotManager.SetDualDevicesOn(isOn);
        }

        // Start is called before the first frame update
        void Start()
        {
           // The subscription goes through DeviceMainComponent's provider, not the
           // SlotManagerProvider field. Each raised args overwrites both properties.
           DeviceMainComponent.SlotManagerProvider.SlotManager.SlotsArgsChange += args =>
           {
               DualSlotsOptionEnabled = args.IsDualDeviceOptionEnabled;
               DualSlotsOn = args.IsDualDevicesOn;
           };
        }

    }

    public class DeviceSettingsState
    {
        public DeviceSettingsState(DeviceSettingsState state)
        {
            DualDevicesOn = state.DualDevicesOn;
            DualDevicesOptionEnabled = state.DualDevicesOptionEnabled;
            AutoConnectionWithOnlyDevice = state.AutoConnectionWithOnlyDevice;
            // Slots becomes the same list object as in the source. Add and Remove are not copied,
            // so they start empty in the new instance.
            Slots = state.Slots;
        }

        public DeviceSettingsState(){}
        
        public bool DualDevicesOn;
        public bool DualDevicesOptionEnabled;
        public bool AutoConnectionWithOnlyDevice;
        public List<ISlot> Slots;
        public List<ISlot> Add = new List<ISlot>();
        public List<ISlot> Remove = new List<ISlot>();
    }
}
