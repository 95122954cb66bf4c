// The app's model of a connected device. The first block are the SDK's launch monitors (GC2 takes the GC2
// path); callers naming the same models otherwise are pointed at these names. The rest are devices the SDK does not
// report, named by the app's screens.
namespace Zenlanix.SDK.SDKDataModel
{
    public enum DeviceType
    {
        GC2,
        GCQuad,
        GCHawk,
        GC3,
        LaunchPro,
        Falcon,
        QuadMax,
        GC3S,
        LPi,
        UnknownPRIBEVIOHardware,

        Hmt,
        PhoneManager,
        Cardinal,
        IOS,
        Dat,
        Smash01,
        Tee,
        Tee5,
        FSConnect,
        ZenlanixVS,
        Ft10,
        DEVICE_CLAM,
        LaunchMonitor,
        LaunchMonitorGo,
        Hawk
    }
}
