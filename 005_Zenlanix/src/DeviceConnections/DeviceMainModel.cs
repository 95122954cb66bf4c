/*
 * Holds the device settings screen's state: which device slots are shown, whether dual devices are
 * on and allowed, and the auto-connect-for-only-device flag. The constructor subscribes to the
 * slot manager's SlotsArgsChange and builds the first state. Each change event then produces a new
 * DeviceSettingsState, records slots to add or remove in its Add and Remove lists, and raises
 * SettingsStateChange for the presenter. Toggle requests are passed on to the slot manager or
 * auto-connector, and the resulting state comes back through that event. When two slots are
 * listed, index 0 is left and index 1 is right.
 */
using System;
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.Tools;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using ConnectionType = Zenlanix.SDK.SDKDataModel.ConnectionType;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace DeviceConnections
{
    class DeviceMainModel : IDeviceMainModel
    {
        public DeviceSettingsState SettingsState { get; private set; }

        public event EventHandler<DeviceSettingsState> SettingsStateChange;

        private bool DebugMode;

        private void Debugger(string log)
        {
            if (DebugMode)
            {
                Logger.Log(log);
            }
        }
        private readonly ISlotManager SlotManager;
        private readonly IAutoConnector autoConnector;

        public DeviceMainModel(ISlotManager slotManager, IAutoConnector autoConnector)
        {
            // A null slot manager throws here. autoConnector is not checked, but Inititalize reads
            // it straight away.
            SlotManager = slotManager ?? throw new Exception();
            SlotManager.SlotsArgsChange += SlotManagerSlotsArgsChange;
            this.autoConnector = autoConnector;
            Inititalize();
        }


        /// <summary>
        /// Checks run in order and the first match wins. A left auto-connecting Hawk or Falcon slot
        /// is shown alone, then the same test runs for the right slot. Otherwise both slots are
        /// shown when dual devices are on, and the right slot alone when they are off. Example:
        /// dual on with the left slot auto-connecting as a Falcon gives a single left slot. The
        /// list always ends with one or two entries.
        /// </summary>
        public  void Inititalize()
        {
            List<ISlot> list = new List<ISlot>();

            if (SlotManager.Left.IsAutoConnecting && (SlotManager.Left.IsHawk() || SlotManager.Left.IsFalcon()))
            {
                list.Add(new ViewSlot(SlotManager.Left));
            }
            else if (SlotManager.Right.IsAutoConnecting && (SlotManager.Right.IsHawk() || SlotManager.Right.IsFalcon()))
            {
                list.Add(new ViewSlot(SlotManager.Right));
            }
            else if (!SlotManager.IsDualDevicesOn && SlotManager.Right.IsAutoConnecting
                && (SlotManager.Right.IsHawk() || SlotManager.Right.IsFalcon())
                && !SlotManager.Left.IsAutoConnecting)
            {
                list.Add(new ViewSlot(SlotManager.Right));
            }
            else if (!SlotManager.IsDualDevicesOn && SlotManager.Left.IsAutoConnecting
                && (SlotManager.Left.IsHawk() || SlotManager.Left.IsFalcon())
                && !SlotManager.Right.IsAutoConnecting)
            {
                list.Add(new ViewSlot(SlotManager.Left));
            }
            else if (SlotManager.IsDualDevicesOn)
            {
                list.Add(new ViewSlot(SlotManager.Left));
                list.Add(new ViewSlot(SlotManager.Right));
            }
            else
            {
                list.Add(new ViewSlot(SlotManager.Right));
            }

            // Replaces SettingsState without raising SettingsStateChange, so readers pick it up
            // from the property.
            SettingsState = new DeviceSettingsState() { AutoConnectionWithOnlyDevice = autoConnector.IsAutoConnectOnForOnlyUSBDevice, DualDevicesOptionEnabled = SlotManager.IsDualDevicesOptionEnabled, DualDevicesOn = SlotManager.IsDualDevicesOn, Slots = list };
        }




        private void SlotManagerSlotsArgsChange( SlotsArgs newState)
        {
            // Read before the copy, so the comparison below sets the old dual flag against the
            // value from the event.
            bool wasDual = SettingsState.DualDevicesOn;

            // Each event works on a new state object built from the previous one, rather than
            // editing the instance the presenter last received.
            SettingsState = new DeviceSettingsState(SettingsState);
            Debugger($"DeviceMainModel - newState.IsDualOptionEnabled = {newState.IsDualDeviceOptionEnabled}");
            SettingsState.DualDevicesOn = newState.IsDualDevicesOn;
            SettingsState.DualDevicesOptionEnabled = newState.IsDualDeviceOptionEnabled;
            // The auto-connect flag comes from the auto-connector, not the event. A change made
            // through TurnAutoConnectForOnlyDevice therefore appears at the next slot event.
            SettingsState.AutoConnectionWithOnlyDevice = autoConnector.IsAutoConnectOnForOnlyUSBDevice;


            // A dual flip reshapes the slot list; otherwise only Hawk or Falcon slots can add or
            // drop a slot. The event is raised on both paths, even when nothing changed.
            if (wasDual != SettingsState.DualDevicesOn)
            {

                calcuateDiffrenecesInSlots(SettingsState.DualDevicesOn);

            }
            else
            {
                // this is for the overheads that are the same in which we dont do anything in which the image needs changes
                // but we need to update the overheads if the contain swing data.
                CheckIfOverheadDevice();
            }
            // if 2 and one is an overhead then take the overhead out.
            SettingsStateChange?.Invoke(this, SettingsState);
        }

        private void CheckIfOverheadDevice()
        {
            // With two slots, the list shrinks each time a slot is removed, so the left-side check
            // that follows runs only while both slots are still there.
            if (SettingsState.Slots.Count == 2)
            {
                if (SlotManager.Right.Description != null)
                {
                    // A right Hawk or Falcon that is connected, disconnecting or auto-connecting
                    // takes over alone. Slots[0], the left view, is listed for removal.
                    if ((SlotManager.Right.IsHawk() || SlotManager.Right.IsFalcon()) && SlotManager.Right.IsConnectedOrDisconnecting() || (SlotManager.Right.IsHawk() || SlotManager.Right.IsFalcon()) && SlotManager.Right.IsAutoConnecting)
                    {
                        SettingsState.Remove.Add(SettingsState.Slots[0]);
                        SettingsState.Slots.Remove(SettingsState.Slots[0]);
                    }
                }

                // A connected or disconnecting left Hawk or Falcon keeps only the left view, so
                // Slots[1] is removed.
                if (SettingsState.Slots.Count == 2 && SlotManager.Left.Description != null && (SlotManager.Left.IsHawk() || SlotManager.Left.IsFalcon()) && SlotManager.Left.IsConnectedOrDisconnecting())
                {
                    SettingsState.Remove.Add(SettingsState.Slots[1]);
                    SettingsState.Slots.Remove(SettingsState.Slots[1]);
                }
            }
            // if the toggle gets turned down on while 1 overhead slot is present
            else if (SettingsState.DualDevicesOn && SettingsState.Slots.Count == 1)
            {
                // With dual on and one idle slot, the missing side is added back. A right-only
                // list gets the left slot inserted at index 0 so left stays first. A Dual slot
                // type matches no case and leaves the list unchanged.
                if (!SettingsState.Slots[0].IsConnectingOrConnected() && !SettingsState.Slots[0].IsAutoConnecting())
                {
                    var withNowConnectedSlot = SettingsState.Slots[0].SlotType;
                    switch (withNowConnectedSlot)
                    {
                        case ConnectionType.Left:
                            {
                                var slot = new ViewSlot(SlotManager.Right);
                                SettingsState.Add.Add(slot);
                                SettingsState.Slots.Add(slot);
                                break;
                            }
                        case ConnectionType.Right:
                            {
                                var slot = new ViewSlot(SlotManager.Left);
                                SettingsState.Add.Add(slot);
                                SettingsState.Slots.Insert(0, slot);

                                break;//Left
                            }
                    }
                }
            }

        }

        /// <summary>
        /// Only forwards the request; SettingsState changes later, when the slot manager raises
        /// SlotsArgsChange. An empty slot list throws first.
        /// </summary>
        void IDeviceMainModel.EnableDualDevices(bool isOn)
        {
            if (SettingsState.Slots.Count == 0)
            {
                throw new Exception("can't have zero device slots");
            }
            SlotManager.SetDualDevicesOn(isOn);
        }

        private void calcuateDiffrenecesInSlots(bool isOn)
        {
            Debugger($"calcuateDiffrenecesInSlots - isDual = {isOn}");
            // Turning dual on accepts two slots only if both are connecting or connected. One slot
            // gets its opposite side added, with the same ordering as in CheckIfOverheadDevice. A
            // Dual or unknown slot type throws.
            if (isOn)
            {
                if (SettingsState.Slots.Count == 2)
                {
                    if (!SettingsState.Slots[0].IsConnectingOrConnected() || !SettingsState.Slots[1].IsConnectingOrConnected())
                    {
                        throw new Exception("how can the toggle be turned if the slots are aleady at 2? this should be thrown to a higher level");
                    }
                }

                if (SettingsState.Slots.Count == 1)
                {
                    var slotType = SettingsState.Slots[0].SlotType;
                    switch (slotType)
                    {
                        case ConnectionType.Left:
                            {
                                var slot = new ViewSlot(SlotManager.Right);
                                SettingsState.Add.Add(slot);
                                SettingsState.Slots.Add(slot);
                                break;
                            }
                        case ConnectionType.Right:
                            {
                                var slot = new ViewSlot(SlotManager.Left);
                                SettingsState.Add.Add(slot);
                                SettingsState.Slots.Insert(0, slot);

                                break;//Left
                            }
                        case ConnectionType.Dual:
                            throw new Exception(
                                "dual devices cannot be enabled if a dual device is already connected. this should be thrown to a higher level");
                        default:
                            throw new Exception($"Unhandled connection type: {slotType}");
                    }

                }
            }
            else
            {


                // Turning dual off requires two listed slots; one slot throws.
                if (SettingsState.Slots.Count == 1)
                {
                    throw new Exception("there should always be two slots if dual devices is turned off, this should be at a higher level");
                }


                if (SettingsState.Slots.Count == 2)
                {
                    // A slot counts as busy when it is connecting, connected or auto-connecting.
                    // Example: left idle and right connected gives false and true, so the left
                    // view at index 0 is removed and the right stays.
                    bool isLeftConnectingConnected = SettingsState.Slots[0].IsConnectingOrConnected() || SettingsState.Slots[0].IsAutoConnecting();
                    bool isRightConnectingConnected = SettingsState.Slots[1].IsConnectingOrConnected() || SettingsState.Slots[1].IsAutoConnecting();

                    // If connecting then nothing happens if the toggle is changed
                    if (isLeftConnectingConnected && isRightConnectingConnected)
                    {
                        Debugger($"Nothing happens if the toggle is changed and if devices are connecting");
                        return;
                    }


                    // if left is connecting or connected hand right isnt connecting or connected then we shouldShow Left (remove right)
                    if (isLeftConnectingConnected && !isRightConnectingConnected)
                    {
                        SettingsState.Remove.Add(SettingsState.Slots[1]);
                        SettingsState.Slots.Remove(SettingsState.Slots[1]);
                        return;
                    }
                    else
                    // if right is connecting or connected then we shouldShow Right (remove left)
                    if (isRightConnectingConnected && !isLeftConnectingConnected)
                    {
                        SettingsState.Remove.Add(SettingsState.Slots[0]);
                        SettingsState.Slots.Remove(SettingsState.Slots[0]);
                        return;
                    }

                    // Reached only when neither slot is busy. The left view at index 0 is dropped
                    // and the right slot stays, matching Inititalize's single-slot default.
                    SettingsState.Remove.Add(SettingsState.Slots[0]);
                    SettingsState.Slots.Remove(SettingsState.Slots[0]);
                }
            }
        }

        /// <summary>
        /// Forwards to the auto-connector. SettingsState picks up the new flag on the next
        /// SlotsArgsChange.
        /// </summary>
        public void TurnAutoConnectForOnlyDevice(bool isOn)
        {
            autoConnector.TurnOnAutoConnectForOnlyDevice(isOn);
        }

        /// <summary>
        /// Returns the slot manager's slot itself, not the ViewSlot wrapper from SettingsState. The
        /// presenter hands it to the search view.
        /// </summary>
        public IDeviceSlot GetRightSlot()
        {
            return SlotManager.Right;
        }

        public IDeviceSlot GetLeftSlot()
        {
            return SlotManager.Left;
        }
    }
}
