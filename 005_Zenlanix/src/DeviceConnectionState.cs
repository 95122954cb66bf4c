/// <summary>
/// Device connection states. CONNECTING is 0, so it is the default value.
/// </summary>
public enum DeviceConnectionState
{
    CONNECTING,
    FAILED,
    DISCONNECTING,
    DISCONNECTED,
    CONNECTED
}
