/*
 * Injectable component that hands out, through getters, its inspector references to the left and
 * right state providers and to the connector, slot manager and auto-connect providers.
 */
using UnityEngine;

public class DeviceStateSource : InjectableMonoBehaviour
{
    [SerializeField]
    DeviceStateProvider LeftProvider;

    [SerializeField]
    DeviceStateProvider RightProvider;

    [SerializeField]
    ConnectorProvider ConnectorProvider;

    [SerializeField]
    SlotManagerProvider SlotManagerProvider;

    [SerializeField]
    AutoConnectProvider AutoConnectProvider;

    public ConnectorProvider GetConnector()
    {
        return this.ConnectorProvider;
    }

    public SlotManagerProvider GetSlotManager()
    {
        return this.SlotManagerProvider;
    }

    public AutoConnectProvider GetAutoConnector()
    {
        return this.AutoConnectProvider;
    }

    public DeviceStateProvider[] GetStateProviders()
    {
        // Builds a new array on each call, left first, then right.
        return new DeviceStateProvider[]{LeftProvider, RightProvider};
    }
}
