/*
 * Tracks a left and a right device slot. It decides from their states and device models whether
 * the dual-device option is enabled, and answers whether a new connection may use a given slot
 * type. The dual-on flag is stored in PlayerPrefs under KEY. Initialize loads that flag into args,
 * OnStateChanges recomputes the option, and SetDualDevicesOn stores and broadcasts the flag. Every
 * change replaces args with a fresh SlotsArgs copy before raising SlotsArgsChange, so an args
 * object a listener already received is not altered afterwards.
 */
using System;
using Zenlanix.SDK.SDKDataModel;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.Events;
using Logger = Zenlanix.Tools.Logger;
using Object = System.Object;

namespace DeviceConnections
{
    public class SlotsArgs
    {
        public bool IsDualDeviceOptionEnabled { get; internal set; }
        public bool IsDualDevicesOn { get; set; }

        public SlotsArgs()
        {
            
        }

        /// <summary>
        /// Used to build a new snapshot for each raised event.
        /// </summary>
        public SlotsArgs(SlotsArgs args)
        {
            IsDualDeviceOptionEnabled = args.IsDualDeviceOptionEnabled;
            IsDualDevicesOn = args.IsDualDevicesOn;
        }
    }
    
    public class SlotManager : ISlotManager
    {
        private static String KEY = "IsDualDeviceOn";
        
        private readonly bool DebugEnabled;

        public IDeviceSlot Left { get; set; }
        public IDeviceSlot Right { get; set; }
        public event Action<SlotsArgs> SlotsArgsChange;

        public bool IsDualDevicesOn
        {
            // Read from PlayerPrefs on every access rather than from args, so it reflects the last
            // saved value; a missing key means false.
            get => PlayerPrefs.GetInt(KEY, 0) == 1;
        }

        /// <summary>
        /// Starts true, while the constructor sets args' option to false; the two can differ until
        /// the first OnStateChanges.
        /// </summary>
        public bool IsDualDevicesOptionEnabled { get; private set; } = true;
        
        private SlotsArgs args = new SlotsArgs();
        
        public SlotManager(IDeviceSlot left, IDeviceSlot right)
        {
            args.IsDualDeviceOptionEnabled = false;
            Left = left;
            Right = right;
        }

        public void Initialize()
        {
            Debugger("Initialize");

            var valueExists = PlayerPrefs.HasKey(KEY);
            // Loads the saved flag into the event args; a missing key gives false.
            args.IsDualDevicesOn = PlayerPrefs.GetInt(KEY, 0) == 1;
        }


        public void OnStateChanges(IDeviceSlot Left, IDeviceSlot Right)
        {
            // The parameters shadow the Left and Right properties, so all checks here use the
            // passed slots.
            if (Left == null || Right == null)
            {
                return;
            }
            
            Debugger($"Left - {Left.ConnectionState.ToString()} | Right - {Right.ConnectionState.ToString()} ");
            Debugger($"args.IsDualOn = {args.IsDualDevicesOn}");
            Debugger($"args.IsDualENABLED = {args.IsDualDeviceOptionEnabled}");

            if (Left.SlotType == Right.SlotType)
            {
                throw new InvalidOperationException("can't have two slots of the same type");
            }

            // With no Description the ?. yields null, which never equals Hmt, so the slot counts
            // as not HMT.
            var leftIsHmt = Left.Description?.DeviceModel == DeviceType.Hmt || Left.Description?.DeviceModel == DeviceType.PhoneManager;
            var rightIsHmt = Right.Description?.DeviceModel == DeviceType.Hmt || Right.Description?.DeviceModel == DeviceType.PhoneManager;
            
            // A slot counts as valid while it is busy in any connection phase or auto-connecting.
            var leftValid = Left.IsConnectingOrConnectedOrDisconnecting() || Left.IsAutoConnecting;
            var rightValid = Right.IsConnectingOrConnectedOrDisconnecting() || Right.IsAutoConnecting;
            
            // Condition is device slot that is connected or is connecting and is HMT 
            // should be able to enable/ disable setting without changing state of the manager
            // only updates display of toggle
            if ((leftValid && Left.Description != null) && leftIsHmt ||
                (rightValid && Right.Description != null) && rightIsHmt
                )
            {
                
                // && binds tighter than ||, so each side means valid, described and HMT. Example:
                // a connected Hmt on the left disables the option whatever the right slot holds,
                // and the method returns before the two-slot check.
                args = new SlotsArgs(args);
                IsDualDevicesOptionEnabled = false;
                args.IsDualDeviceOptionEnabled = false;
                SlotsArgsChange?.Invoke(args);
                return;
            }

            args = new SlotsArgs(args);
            IsDualDevicesOptionEnabled = true;
            args.IsDualDeviceOptionEnabled = true;
            // Example: left connected to a non-HMT device and right auto-connecting, so both are
            // valid and the option is disabled. With only one valid slot it stays enabled.
            if (leftValid & rightValid)
            {
                IsDualDevicesOptionEnabled = false;
                args.IsDualDeviceOptionEnabled = false;
            }
            
            SlotsArgsChange?.Invoke(args);
        }

        public bool CanConnect(ConnectionType ConnectionType)
        {
            Debugger("Slot Manager - CanConnect - Right State = " + Right.ConnectionState.ToString() + " ");
            if (Left == null)
            {
                throw new NullReferenceException("left == null");
            }

            if (Right == null)
            {
                throw new NullReferenceException("left == null");
            }

            if (Left.Description == null)
            {
                Debugger("left description == null");
            }

            if (Right.Description == null)
            {
                Debugger("right description == null");
            }


            // A slot still connecting does not count as used here.
            var LeftUsed = Left.IsConnectedOrDisconnecting();
            var RightUsed = Right.IsConnectedOrDisconnecting();

            switch (ConnectionType)
            {
                // Example: right holds a connected Hmt, so Any returns false. With a non-HMT
                // device on the right, Any needs only the left to be free.
                case ConnectionType.Any:
                    var rightIsNotHmt = Right.Description?.DeviceModel != DeviceType.Hmt
                                         && Right.Description?.DeviceModel != DeviceType.PhoneManager;
                    return !LeftUsed && (!RightUsed || rightIsNotHmt);
                case ConnectionType.Right:
                    var leftIsNotHmt = Left.Description?.DeviceModel != DeviceType.Hmt
                                    && Left.Description?.DeviceModel != DeviceType.PhoneManager;
                    return !RightUsed && (!LeftUsed || leftIsNotHmt);
                case ConnectionType.Left:
                    // Left needs both slots free.
                    return !LeftUsed && !RightUsed;
                default:
                    throw new InvalidOperationException();
            }
        }

        public void SetDualDevicesOn(bool isOn)
        {
            // Throws only when the option is enabled, on is requested, and the flag is already on;
            // every other combination proceeds.
            if (args.IsDualDeviceOptionEnabled && isOn && args.IsDualDevicesOn)
            {
                throw new InvalidOperationException("how did you switch it when Dual Device Option is supposed to be already be enabled?");
            }

            args = new SlotsArgs(args);
            args.IsDualDevicesOn = isOn;
            
            // Saved immediately, so the IsDualDevicesOn getter reflects it at once.
            PlayerPrefs.SetInt(KEY, isOn ? 1 : 0);
            SlotsArgsChange?.Invoke(args);
        }

        public IDeviceSlot GetSlot(PRIBEVIODeviceInfo connectedDevice)
        {
            // Matches by exact serial equality, checking left before right; returns null when
            // neither slot matches.
            if (Left != null && Left.Description != null && Left.Description.SerialNumber == connectedDevice.DeviceSerial)
            {
                return Left;
            }

            if (Right != null && Right.Description != null &&
                Right.Description.SerialNumber == connectedDevice.DeviceSerial)
            {
                return Right;
            }

            return null;
        }

        private void Debugger(string log)
        {
            if (DebugEnabled)
            {
                Logger.Log(log);
            }
        }
    }
}
