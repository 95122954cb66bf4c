/*
 * Adapts one IDeviceSlot and an IAutoConnector for the slot presenter. It listens to the slot's
 * connection-state and auto-connection events, rebuilds a SlotViewStateArgs snapshot each time,
 * and re-raises it as DeviceStateChange. It also watches the current description's HMTConnected
 * and re-raises the existing snapshot when it flips. The this-is-my-device and disconnect actions
 * update the auto connector's saved entry for the slot type before acting on the slot.
 */
namespace DeviceConnections
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Zenlanix.Tools;

    public class SlotViewModel : ISlotViewModel
    {
        public event EventHandler<SlotViewStateArgs> DeviceStateChange;
        /// <summary>
        /// True until the first connection-state or auto-connection event, or false from the start
        /// when the slot is already auto-connecting.
        /// </summary>
        private bool isFirstStateChange = true;
        private IAutoConnector _autoConnector = default;
        private IDeviceSlot _deviceSlot = default;
        private SlotDescription _description = default;
        private SlotViewStateArgs _deviceSlotArgs = default;
        public SlotViewStateArgs DeviceSlotArgs { get => _deviceSlotArgs;
            set => _deviceSlotArgs = value; }
        public bool ShowHandedness { get; set; } = false;

        public SlotViewModel(IDeviceSlot deviceSlot, IAutoConnector autoConnector)
        {
            // A null slot or auto connector throws ArgumentNullException before any handler is
            // attached.
            _deviceSlot = deviceSlot ?? throw new ArgumentNullException();
            _autoConnector = autoConnector ?? throw new ArgumentNullException();
            deviceSlot.ConnectionStateChange += OnConnectionStateChange;
            deviceSlot.AutoConnectionChange += OnAutoConnectionChanged;
            SlotDescription slotDescription = deviceSlot.Description;
            if (deviceSlot.IsAutoConnecting)
            {
                isFirstStateChange = false;
            }
            // Initial snapshot, so DeviceSlotArgs is usable before any event fires.
            _deviceSlotArgs = new SlotViewStateArgs(deviceSlot.ConnectionState, slotDescription, deviceSlot.SlotType, deviceSlot.IsAutoConnecting);
        }

        public DeviceConnectionState GetConnectionState()
        {
            return _deviceSlot.ConnectionState;
        }
        public async Task DisconnectDeviceAsync()
        {
            // Reads Description.SlotType, so a slot without a description throws here. The
            // auto-connect entry is removed before the disconnect is awaited.
            _autoConnector.DeleteFromAutoConnect(_deviceSlot.Description.SlotType);
            await _deviceSlot.DisconnectDeviceAsync();
        }

        public void EnableThisIsMyDevice(bool isEnabled)
        {
            // true saves the description under its slot type for auto-connect, and false removes
            // that entry; the slot is told in both cases.
            if (isEnabled)
            {
                _autoConnector.SaveForAutoConnect(_deviceSlot.Description, _deviceSlot.Description.SlotType);
            }
            else
            {
                _autoConnector.DeleteFromAutoConnect(_deviceSlot.Description.SlotType);
            }
            _deviceSlot.SetThisIsMyDevice(isEnabled);
        }

        public bool IsFirstStateChange()
        {
            return isFirstStateChange;
        }

        private void OnAutoConnectionChanged(object sender, bool e)
        {
            _deviceSlotArgs = new SlotViewStateArgs(_deviceSlot.ConnectionState, _deviceSlot.Description, _deviceSlot.SlotType, _deviceSlot.IsAutoConnecting);
            DeviceStateChange?.Invoke(this, _deviceSlotArgs);
            if (isFirstStateChange)
            {
                isFirstStateChange = false;
            }
        }
        
        private void OnConnectionStateChange(object sender, DeviceConnectionState e)
        {
            IDeviceSlot deviceSlot = (IDeviceSlot)sender;
            // Detaches from the previous description first, so only the current one is watched and
            // the same description is never subscribed twice.
            if (_description != null)
            {
                _description.PropertyChanged -= HmtChange;
            }
            _description = ((IDeviceSlot)sender).Description;
            _deviceSlotArgs = new SlotViewStateArgs(e, _description, deviceSlot.SlotType, deviceSlot.IsAutoConnecting);
            DeviceStateChange?.Invoke(this, _deviceSlotArgs);
            if (isFirstStateChange)
            {
                isFirstStateChange = false;
            }
            // Subscribes after DeviceStateChange has been raised, so HMT changes made during that
            // callback do not call HmtChange.
            if (_description != null)
            {
                _description.PropertyChanged += HmtChange;
            }
        }

        void HmtChange(object sender, PropertyChangedEventArgs e)
        {
            SlotDescription slotDescription = sender as SlotDescription;

            // Writes the new HMT state into the current snapshot's description and re-raises that
            // same snapshot object.
            _deviceSlotArgs.Description.HMTConnected = slotDescription.HMTConnected;
            Logger.LogError($"HMT isConnected = {slotDescription.HMTConnected}");
            DeviceStateChange?.Invoke(this, _deviceSlotArgs);
        }
    }
}
