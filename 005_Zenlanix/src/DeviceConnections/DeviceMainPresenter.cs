/*
 * Mediates between IDeviceMainView and IDeviceMainModel. View callbacks such as toggles and search
 * buttons become model calls, and every SettingsStateChange from the model becomes a series of
 * view calls. OnViewStart subscribes to the model, applies the current state once, and then shows
 * the starting slot layout. OnDetach drops the view, so events that arrive later pass through
 * null-conditional view calls that do nothing.
 */
using System.Linq;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace DeviceConnections
{
    public class DeviceMainPresenter
    {
        /// <summary>
        /// Indices into DeviceSettingsState.Slots; the model keeps left first when both slots are
        /// present.
        /// </summary>
        const int LeftHandedSlotIndex = 0;
        const int RightHandedSlotIndex = 1;
        const int MaxDeviceSlots = 2;
        private readonly IDeviceMainModel _model;
        private IDeviceMainView _view;

        private bool DebugEnabled = false;
        private void Debugger(string log)
        {
            if (DebugEnabled)
            {
                Logger.Log(log);
            }
        }
        public DeviceMainPresenter(IDeviceMainView view, IDeviceMainModel model)
        {
            _model = model;
            _view = view;
        }

        public void OnViewStart()
        {
            Debugger("MainPresenter OnViewStart");
            _model.SettingsStateChange += OnSettingsState;
            // The current state is applied directly because the model raises the event only on
            // later slot changes.
            OnSettingsState(this, _model.SettingsState);
            // The model's initial list holds one or two slots, so a first slot exists. Example: a
            // single right slot shows the right view, removes the left one and clears the right
            // title.
            ISlot slot = _model.SettingsState.Slots.FirstOrDefault();
            if (_model.SettingsState.Slots.Count == MaxDeviceSlots)
            {
                Debugger("MainPresenter OnViewStart - show both");
                _view.AddLeftDeviceSlot();
                _view.AddRightDeviceSlot();
            }
            else if (slot.IsRight())
            {
                Debugger("MainPresenter OnViewStart - show right only");

                _view.AddRightDeviceSlot();
                _view.RemoveLeftDeviceSlot();
                _view.HideRightDeviceTitle();
            }
            else if (slot.IsLeft())
            {
                Debugger("MainPresenter OnViewStart - show left only");

                _view.AddLeftDeviceSlot();
                _view.HideLeftDeviceHandedness();
                _view.RemoveRightDeviceSlot();

            }
        }


        public void OnAutoConnectForOnlyDeviceToggled(bool isOn)
        {
            _model.TurnAutoConnectForOnlyDevice(isOn);
        }

        /// <summary>
        /// The model forwards this to the slot manager. The resulting view changes come back
        /// through OnSettingsState.
        /// </summary>
        public void OnEnableDualDevicesToggled(bool isOn)
        {
            _model.EnableDualDevices(isOn);
        }

        private void OnSettingsState(object sender, DeviceSettingsState state)
        {
            // Both toggles are refreshed first. The dual on/off flag and the enabled/disabled flag
            // then select one of four label styles.
            _view?.EnableDualDeviesOption(state.DualDevicesOptionEnabled);
            _view?.SetDualDeviesOn(state.DualDevicesOn);




            if (state.DualDevicesOn)
            {
                if (state.DualDevicesOptionEnabled)
                {
                    _view?.ShowDualDevicesOnAndEnabled();
                }
                else
                {
                    _view?.ShowDualDevicesOnAndShowDisabled();
                }
            }
            else
            {
                if (state.DualDevicesOptionEnabled)
                {
                    _view?.ShowDualDevicesOffAndEnabled();
                }
                else
                {
                    _view?.ShowDualDevicesOffAndDiabled();
                }
            }
            _view?.SetAutoConnectionWithOnlyDeviceOn(state.AutoConnectionWithOnlyDevice);
            // Only the first entry of Add, and of Remove below, is acted on.
            if (state.Add.Count > 0)
            {
                switch (state.Add[0].SlotType)
                {
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Left:
                        _view?.AddLeftDeviceSlot();
                        break;
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Right:
                        {
                            // After a right slot is added, both indices exist. Handedness labels
                            // are shown only for slots that are neither Hawk nor Falcon.
                            if (!state.Slots[RightHandedSlotIndex].IsHawk() && !state.Slots[RightHandedSlotIndex].IsFalcon())
                            {
                                _view?.ShowRightDeviceHandedness();
                            }

                            if (!state.Slots[LeftHandedSlotIndex].IsHawk() && !state.Slots[LeftHandedSlotIndex].IsFalcon())
                            {
                                Debugger("MainPresenter ShowLeft 1");
                                _view?.ShowLeftDeviceHandedness();
                            }

                            _view?.AddRightDeviceSlot();

                            break;
                        }
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Dual:
                        _view?.RemoveLeftDeviceSlot();
                        break;
                    default:
                        break;
                }
            }

            if (state.Remove.Count > 0)
            {

                switch (state.Remove[0].SlotType)
                {
                    // Removing the left slot leaves the right slot alone, so its handedness title
                    // is cleared as well. Removing the right slot likewise clears the left
                    // handedness.
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Left:
                        _view?.HideRightDeviceTitle();
                        _view?.RemoveLeftDeviceSlot();
                        break;
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Right:
                        _view?.HideLeftDeviceHandedness();
                        _view?.RemoveRightDeviceSlot();
                        break;
                    case Zenlanix.SDK.SDKDataModel.ConnectionType.Dual:
                        _view?.RemoveLeftDeviceSlot();
                        break;
                    default:
                        break;
                }
            }
            Debugger($"MainPresenter - slot count {state.Slots.Count}");
            // Reads Slots[0] with no count check, relying on the model never emptying the list.
            // Example: a single left slot that is neither Hawk nor Falcon first shows left
            // handedness, then the count check below hides it again and removes the right slot.
            if (state.Slots[LeftHandedSlotIndex].IsLeft() && !state.Slots[LeftHandedSlotIndex].IsHawk() && !state.Slots[LeftHandedSlotIndex].IsFalcon())
            {
                Debugger($"MainPresenter ShowLeft 2 - state slot count = {state.Slots.Count}");
                _view?.ShowLeftDeviceHandedness();

                if (state.Slots.Count == MaxDeviceSlots && state.Slots[RightHandedSlotIndex].IsRight())
                {
                    if (!state.Slots[RightHandedSlotIndex].IsConnectingOrConnected() || !state.Slots[RightHandedSlotIndex].IsHawk() || !state.Slots[RightHandedSlotIndex].IsFalcon())
                    {
                        Debugger("MainPresenter ShowRight 2");
                        _view?.ShowRightDeviceHandedness();
                    }
                }

                if (state.Slots.Count == 1 && state.Slots[LeftHandedSlotIndex].IsLeft())
                {
                    _view?.HideLeftDeviceHandedness();
                    _view?.RemoveRightDeviceSlot();
                }
            }


        }

        internal void OnShowRightSearch()
        {
            _view.ShowSearch(_model.GetRightSlot());
        }

        internal void OnShowLeftSearch()
        {
            _view.ShowSearch(_model.GetLeftSlot());
        }

        /// <summary>
        /// Later model events still reach OnSettingsState, but every view call there is
        /// null-conditional and skips the missing view.
        /// </summary>
        internal void OnDetach()
        {
            _view = null;
        }

    }
}
