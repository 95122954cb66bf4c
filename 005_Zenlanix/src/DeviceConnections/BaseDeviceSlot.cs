/*
 * Keeps one slot's connection state and device description, changed either by outside calls to the
 * Set* methods or by events from an attached device object. Each state change writes the field
 * first and then queues ConnectionStateChange onto the main-thread dispatcher, so handlers run
 * later on the main thread and read the state as it is when they run. SubscribeToDevice wires
 * PRIBEVIO or GC2 device events, and a device disconnect removes those handlers again.
 * SetDisconnected, SetDisconnecting, IsHawk and IsFalcon need a description set beforehand by
 * StartAutoConnecting, SetConnecting or SetConnected, or they throw.
 */
using PRIBEVIO;
using System;
using System.Threading.Tasks;
using static Zenlanix.Tools.Logger;
using Zenlanix.SDK.GC2;
using Zenlanix.Tools;
namespace DeviceConnections
{
    /// <summary>
    /// Represents an installable device in the UI, with status and handles callback events.
    /// </summary>
    public class BaseDeviceSlot : IDeviceSlot
    {
        /// <summary>
        /// Set by StartAutoConnecting, SetConnecting and both SetConnected overloads; no method
        /// here clears it, so it survives disconnects for the UI to keep showing.
        /// </summary>
        SlotDescription _description;
        bool _isAutoConnecting;
        /// <summary>
        /// Starts as DISCONNECTED and is written by the Set* methods and by the device connect and
        /// disconnect handlers.
        /// </summary>
        private DeviceConnectionState _connectionState = DeviceConnectionState.DISCONNECTED;
        /// <summary>
        /// The PRIBEVIO and GC2 device objects whose events this slot handles; SubscribeToDevice
        /// detaches from them before attaching to a new object.
        /// </summary>
        PRIBEVIO.Device _device;
        Zenlanix.SDK.GC2.GC2Device _gc2Device;
        /// <summary>
        /// Assigned only by the PRIBEVIODeviceInfo overload of SetConnected; DeviceSlot reads it to
        /// ask its connector for a disconnect.
        /// </summary>
        protected Zenlanix.SDK.SDKDataModel.PRIBEVIODeviceInfo _deviceInfo;
        /// <summary>
        /// With this false, Debugger logs nothing; LogError in Gc2DevicePropertyChanged does not
        /// depend on it.
        /// </summary>
        protected readonly bool DebugEnabled = false;
        public SlotDescription Description 
        { 
            get { return _description;} 
            private set{_description = value;}
        }
        public DeviceConnectionState ConnectionState 
        { 
            get { return _connectionState; }
            private set{_connectionState = value;}
        }
        /// <summary>
        /// Raised through the dispatcher, so the value passed is the state when the queued action
        /// runs, not the one set by the triggering call.
        /// </summary>
        public event EventHandler<DeviceConnectionState> ConnectionStateChange;
        public bool IsAutoConnecting 
        {
            get { return _isAutoConnecting;}
            private set {_isAutoConnecting = value;}
        }
        public event EventHandler<bool> AutoConnectionChange;
        /// <summary>
        /// Also copied into descriptions by SetConnected(SlotDescription) and used in every debug
        /// message.
        /// </summary>
        public Zenlanix.SDK.SDKDataModel.ConnectionType SlotType {get;set;}
        /// <summary>
        /// Returns false rather than throwing when no description has been set.
        /// </summary>
        public bool GetThisIsMyDevice(){ return Description != null && Description.ThisIsMyDevice;}
        /// <summary>
        /// Does nothing when no description is set, so the flag is lost if called before a
        /// description arrives.
        /// </summary>
        public void SetThisIsMyDevice(bool isEnabled){ if (this.Description != null){ Description.ThisIsMyDevice = isEnabled; }}
        /// <summary>
        /// Stores the description here so that later calls to SetDisconnected or IsHawk do not
        /// throw during auto-connecting.
        /// </summary>
        public void StartAutoConnecting(SlotDescription slotDescription) 
        { 
            Debugger("DeviceSlot - " + SlotType.ToString() + " - TurnOnAutoConnecting");
            IsAutoConnecting = true; 
            Description = slotDescription;
            ThreadSafeInvokeAutoConnectState();
        }
        /// <summary>
        /// Leaves the description and connection state as they are; only the auto-connect flag and
        /// its event change.
        /// </summary>
        public void EndAutoConnecting() 
        { 
            Debugger("DeviceSlot - " + SlotType.ToString() + " - EndAutoConnecting");
            IsAutoConnecting = false; 
            ThreadSafeInvokeAutoConnectState();
        }
        public void SetConnecting(SlotDescription description)
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - SetConnecting - 2");
            // The state views that follow a connecting state read the description, so a null one
            // is refused before any state changes.
            if (description == null)
            {
                throw new Exception("Description cannot ever be null, all states will need at least have a descrition of the device so its impossible");
            }
            _description = description;
            _connectionState = DeviceConnectionState.CONNECTING;
            ThreadSafeInvokeConnectionState();
        }
        public void SetFailed()
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " -  SetFailed - " + SlotType.ToString());
            _connectionState = DeviceConnectionState.FAILED;
            ThreadSafeInvokeConnectionState();
        }
        /// <summary>
        /// Builds a fresh description from the device info with the given slot type, which may
        /// differ from this slot's SlotType, and keeps the info for
        /// DeviceSlot.DisconnectDeviceAsync.
        /// </summary>
        public void SetConnected(Zenlanix.SDK.SDKDataModel.PRIBEVIODeviceInfo pribevioDeviceInfo, Zenlanix.SDK.SDKDataModel.ConnectionType slotType, bool isMyDeviceEnabled)
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - SetConnected - 1");
            _deviceInfo = pribevioDeviceInfo;
            _description = new SlotDescription(isMyDeviceEnabled, slotType, pribevioDeviceInfo);
            _connectionState = DeviceConnectionState.CONNECTED;
            ThreadSafeInvokeConnectionState();
        }
        public void SetConnected(SlotDescription description)
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - SetConnected - 2");
            if (description == null)
            {
                throw new Exception("Description cannot ever be null, all states will need at least have a descrition of the device so its impossible");
            }
            _description = description;
            // Writes into the caller's object, so any other holder of that description sees the
            // slot type change too.
            description.SlotType = this.SlotType;
            _connectionState = DeviceConnectionState.CONNECTED;
            ThreadSafeInvokeConnectionState();
        }
        /// <summary>
        /// The description is kept after disconnecting, so the UI can still show which device was
        /// in the slot.
        /// </summary>
        public void SetDisconnected()
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - SetDisconnected");
            if (_description == null)
            {
                throw new Exception("Description cannot ever be null, all states will need at least have a descrition of the device so its impossible");
            }
            _connectionState = DeviceConnectionState.DISCONNECTED;
            ThreadSafeInvokeConnectionState();
        }

        /// <summary>
        /// Changes only SlotType; no event is raised, and a description already stored keeps its
        /// own slot type.
        /// </summary>
        public void SetRight()
        {
            SlotType = Zenlanix.SDK.SDKDataModel.ConnectionType.Right;
        }

        public void SetLeft()
        {
            SlotType = Zenlanix.SDK.SDKDataModel.ConnectionType.Left;
        }
        /// <summary>
        /// Handlers from any earlier device are removed first, so calling this again does not
        /// double-subscribe. A PRIBEVIO device gets connect and disconnect handlers, a GC2 device
        /// gets disconnect and property-change handlers, and an object of neither type attaches
        /// nothing.
        /// </summary>
        public void SubscribeToDevice(object deviceObject)
        {
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - AttachDevice - " + SlotType.ToString());
            if (_device != null)
            {
                _device.OnConnect -= DeviceOnConnect;
                _device.OnDisconnect -= DeviceOnDisconnect;
            }
            if ( _gc2Device != null)
            {
                _gc2Device.OnDisconnect -= DeviceOnDisconnect;
                _gc2Device.PropertyChanged -= Gc2DevicePropertyChanged;
            }

            if (deviceObject is PRIBEVIO.Device)
            { 
                _device = deviceObject as PRIBEVIO.Device; 
                _device.OnConnect += DeviceOnConnect;
                _device.OnDisconnect += DeviceOnDisconnect;
            }
            if (deviceObject is Zenlanix.SDK.GC2.GC2Device)
            {
                _gc2Device = deviceObject as Zenlanix.SDK.GC2.GC2Device;
                _gc2Device.OnDisconnect += DeviceOnDisconnect;
                _gc2Device.PropertyChanged += Gc2DevicePropertyChanged;
            }
        }
        /// <summary>
        /// Only PRIBEVIO.Device handlers are removed here, and _device must already be set or this
        /// throws.
        /// </summary>
        public void UnsubscribeFromDevice()
        { 
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - UnsubscribeFromDevice - " + SlotType.ToString());
            _device.OnConnect -= DeviceOnConnect;
            _device.OnDisconnect -= DeviceOnDisconnect;
        }
        /// <summary>
        /// The base slot has nothing to disconnect and reports success; DeviceSlot overrides this
        /// with a real disconnection.
        /// </summary>
        public virtual async Task<bool> DisconnectDeviceAsync()
        {
            return true;
        }

        public void SetDisconnecting()
        {
            if (_description == null)
            {
                throw new Exception("Description cannot ever be null, all states will need at least have a descrition of the device so its impossible");
            }
            _connectionState = DeviceConnectionState.DISCONNECTING;
            Debugger("Slot - " + SlotType.ToString() + " - SetDisconnecting - " + SlotType.ToString());
            ThreadSafeInvokeConnectionState(); 
        }

        /// <summary>
        /// True for CONNECTING, CONNECTED and DISCONNECTING; false for DISCONNECTED, FAILED and any
        /// other state.
        /// </summary>
        public bool IsConnectingOrConnectedOrDisconnecting()
        {
            return _connectionState == DeviceConnectionState.CONNECTING || _connectionState == DeviceConnectionState.CONNECTED || _connectionState == DeviceConnectionState.DISCONNECTING;
        }

        public bool IsConnectedOrDisconnecting()
        {
            return _connectionState == DeviceConnectionState.CONNECTED || _connectionState == DeviceConnectionState.DISCONNECTING;
        }

        public bool IsLeft()
        {
            return this.SlotType == Zenlanix.SDK.SDKDataModel.ConnectionType.Left;
        }
        public bool IsRight()
        {
            return this.SlotType == Zenlanix.SDK.SDKDataModel.ConnectionType.Right;
        }

        /// <summary>
        /// Reads the device model from the description, so it throws until one of the
        /// description-setting methods has run; IsFalcon follows the same rule.
        /// </summary>
        public bool IsHawk()
        {
            if (_description is null)
            {
                throw new NullReferenceException("Slot not set with any device info"); 
            }
            return _description.DeviceModel == Zenlanix.SDK.SDKDataModel.DeviceType.Hawk;
        }

        public bool IsFalcon()
        {
            if (_description is null)
            {
                throw new NullReferenceException("Slot not set with any device info"); 
            }
            return _description.DeviceModel == Zenlanix.SDK.SDKDataModel.DeviceType.Falcon;
        }

        private void Debugger(string log)
        {
            if (DebugEnabled) Log(log);
        }
        /// <summary>
        /// Because the lambda reads the field when it runs, SetDisconnecting followed at once by
        /// SetDisconnected can deliver DISCONNECTED to handlers twice.
        /// </summary>
        private void ThreadSafeInvokeConnectionState()
        {
            UnityMainThreadDispatcher.Instance().Enqueue(()=>
            {
                ConnectionStateChange?.Invoke(this, _connectionState);
            });
        }
        private void ThreadSafeInvokeAutoConnectState()
        {
            UnityMainThreadDispatcher.Instance().Enqueue(()=>
            {
                AutoConnectionChange?.Invoke(this, _isAutoConnecting);
            });
        }

        /// <summary>
        /// Subscribed only on PRIBEVIO devices; sets CONNECTED without touching the description,
        /// which must already have been set for the UI to show device details.
        /// </summary>
        void DeviceOnConnect(object sender, EventArgs e)
        { 
            _connectionState = DeviceConnectionState.CONNECTED;
            ThreadSafeInvokeConnectionState();
        }
        /// <summary>
        /// Detaches from both device objects, so later events from them are ignored until
        /// SubscribeToDevice is called again, then reports DISCONNECTED.
        /// </summary>
        void DeviceOnDisconnect(object sender, EventArgs e)
        { 
            if (_device != null)
            {
                _device.OnConnect -= DeviceOnConnect;
                _device.OnDisconnect -= DeviceOnDisconnect;
            }
            if (_gc2Device != null)
            {
                _gc2Device.OnDisconnect -= DeviceOnDisconnect;
                _gc2Device.PropertyChanged -= Gc2DevicePropertyChanged;
            }
            _connectionState = DeviceConnectionState.DISCONNECTED;
            Debugger("DeviceSlot - " + SlotType.ToString()  + " - DeviceOnDisconnect - " + SlotType.ToString());
            ThreadSafeInvokeConnectionState();
        }

        /// <summary>
        /// Runs on every GC2 property change and copies only the HMT flag into the description; no
        /// connection event is raised, and the description must already be set.
        /// </summary>
        private void Gc2DevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Zenlanix.SDK.GC2.GC2Device device = sender as Zenlanix.SDK.GC2.GC2Device;
            LogError($"DeviceSlot - {SlotType.ToString()} - hmtConnected = {device.HMTConnected}",LogPrefixEnum.None);
            _description.HMTConnected = device.HMTConnected;
        }
    }
}
