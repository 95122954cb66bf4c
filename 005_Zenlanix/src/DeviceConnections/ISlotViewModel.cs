/*
 * Defines the slot view model. It raises DeviceStateChange with slot view state arguments, which
 * can also be read as DeviceSlotArgs. It also offers asynchronous disconnect, the my-device
 * toggle, a handedness flag, a first-change check and the current connection state.
 */
using System;
using System.Threading.Tasks;
using PRIBEVIO;
using Newtonsoft.Json.Linq;
using Sessions;

namespace DeviceConnections
{
    public interface ISlotViewModel
    {
        event EventHandler<SlotViewStateArgs> DeviceStateChange;
        SlotViewStateArgs DeviceSlotArgs { get; }
        bool ShowHandedness { get; set; }
        Task DisconnectDeviceAsync();
        void EnableThisIsMyDevice(bool isEnabled);
        
        bool IsFirstStateChange();
        DeviceConnectionState GetConnectionState();
    }
}
