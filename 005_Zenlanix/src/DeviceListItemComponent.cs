/*
 * Fills one device list row from a DeviceItem by copying its name, serial and type text and then
 * picking the connection icon from its connection type.
 */
using Zenlanix.SDK.SDKDataModel;
using PRIBEVIO;
using ConnectionType = PRIBEVIO.ConnectionType;
using UnityEngine;
using UnityEngine.UI;

public class DeviceListItemComponent : MonoBehaviour
{
    [SerializeField] private Text Name;
    [SerializeField] public Image ConnectionImage;
    [SerializeField] private Text Serial;
    [SerializeField] private Text Type;
    [SerializeField] public Toggle Toggle;
    [SerializeField] private Sprite USBImage;
    [SerializeField] private Sprite WifiImage;
    [SerializeField] private Sprite EthernetImage;
    [SerializeField] private Sprite BluetoothImage;

    internal void Bind(DeviceItem deviceItem)
    {
        Name.text = deviceItem.Name;
        Serial.text = deviceItem.Serial;
        Type.text = deviceItem.Type;

        // Wifi and Hotspot share the wifi icon. Undefined or unknown connections leave the
        // previous sprite in place, which on a recycled row is the earlier device's icon. Any
        // other value throws, so a new connection type needs its own case here.
        switch (deviceItem.ConnectionType)
        {
            case ConnectionType.USB:
                ConnectionImage.sprite = USBImage;
                break;
            case ConnectionType.Ethernet:
                ConnectionImage.sprite = EthernetImage;
                break;
            case ConnectionType.Wifi:
            case ConnectionType.Hotspot:
                ConnectionImage.sprite = WifiImage;
                break;
            case ConnectionType.BLE:
                ConnectionImage.sprite = BluetoothImage;
                break;
            case ConnectionType.ConnectionUndefined:
            case ConnectionType.Unknown:
                break;
            default:
                throw new System.Exception(string.Format("Unsupported connection type: {0}", deviceItem.ConnectionType));
        }
    }
}
