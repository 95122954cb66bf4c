/*
 * Defines the device search view: it shows or hides refreshing, lists found devices, and shows
 * connecting, connected or failed, or stops the connecting display.
 */
using Zenlanix.SDK.SDKDataModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DeviceConnections
{
    interface IDeviceSearchView
    {
        void ShowRefreshing();
        void HideRefreshing();
        void DisplayItems(List<DeviceItem> devices);
        void ShowConnecting();
        /// <summary>
        /// This returns a Task, so a caller can await the connected display before going on.
        /// </summary>
        Task ShowConnectedAsync();
        void ShowFailed();
        void StopShowingConnecting();
    }
}
