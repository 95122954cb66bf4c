/*
 * Defines the panel for one device slot. It switches between search, connecting, connected,
 * failed, disconnecting and disconnected displays, and shows, hides or reveals the slot
 * description. It also marks the device model, side, connection medium, handedness and
 * subscription level, and sets the action button's role and text.
 */
using PRIBEVIO;
using UnityEngine.Events;

namespace DeviceConnections
{
    public interface ISlotView
    {
        void ShowSearch();
        void ShowConnected();
        void ShowFailed();
        void ShowConnecting();
        void ShowDisconnected();
        void ShowDescription(SlotDescription description);
        void HideDescription();
        /// <summary>
        /// Each Show method in this group names one device model.
        /// </summary>
        void ShowGC2NoHmt();
        void ShowGC2WithHmt();
        void ShowGCQ();
        void ShowGCH();
        void ShowGC3();
        void ShowGC3S();
        void ShowLPi();
        void ShowQuadMax();
        void ShowFalcon();
        void ShowLaunchPro();
        void ShowLeft();
        void ShowRight();
        void ShowDual();

        void RevealDescription();

        /// <summary>
        /// These indicators show the connection medium: USB, Ethernet, Wi-Fi or Bluetooth.
        /// </summary>
        void ShowUSB();
        void ShowEthernet();
        void ShowWifi();
        void ShowBluetooth();

        void SetSearchEnabled(bool v);

        /// <summary>
        /// The action button is set either to disconnect or to search.
        /// </summary>
        void SetActionButtonAsDisconnect();
        void SetActionButtonAsSearch();

        void ShowNoDevice();

        void HideHandedness();

        void ShowDisconnect();
        void ShowDisconnecting();
        void SetThisIsMyDevice(bool v);
        /// <summary>
        /// This takes the nested SubscriptionLevel type declared inside SubscriptionInfo.
        /// </summary>
        void ShowSubscription(SubscriptionInfo.SubscriptionLevel subscriptionInfo);
        void SetActionButtonToNextText(bool isNext);
    }
}
