// The holder of the device-level services (SDK data source and events, hit-zone and shot processing, the per-frame updater) that the Initializer registers before the app services.
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Stays null until the Initializer creates it; WorkflowShotProcessor checks for that.
    /// </summary>
    public class CoreServiceLocator
    {
        public static CoreServiceLocator Instance { get; set; }

        public ISDKDataSource SDKDataSource { get; set; }
        public IDeviceEvents DeviceEvents { get; set; }
        public HitZoneDataProcessor HitZoneDataProcessor { get; set; }
        public ShotProcessingSystem ShotProcessingSystem { get; set; }
        public Updater Updater { get; set; } = new Updater();
    }
}
