/*
 * Listens for activation events from a performance target manager. When the active shot group's
 * club type matches the putting round type, it turns putting mode on, and otherwise off, for each
 * connected device whose object is a PRIBEVIO.Device. Device changes are made only outside debug
 * builds. The handler is attached in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIBEVIO;
using Zenlanix.RoundsManagementSubsettings;
using DataSystem;
using Zenlanix.SDK.SDKDataModel;

namespace Assets.Scripts.Settings.Device
{
    class PuttingSwitcher
    {
        private IDeviceConnector deviceConnector;

        public PuttingSwitcher(PerformanceActiveDataTargetManager manager, IDeviceConnector deviceConnector)
        {
            manager.OnActive += OnActivateHandler;
            this.deviceConnector = deviceConnector;
        }

        private void OnActivateHandler(PerformanceAppActiveArgs args)
        {
            if(args.ActiveShotGroup != null)
            {
                // The club type is compared as an int with the Putting enum value cast to int, and
                // any other club type yields false, which switches putting mode off.
                var shouldEnable = args.ActiveShotGroup.ClubType == (int)RoundType.Putting;
                List<PRIBEVIODeviceInfo> connectedDevices = new List<PRIBEVIODeviceInfo>();

                // One device is collected for each live connection type, as GetConnectedDevice
                // reports it.
                deviceConnector.GetLiveConnectionTypes().ForEach(dev => {
                    var device = deviceConnector.GetConnectedDevice(dev);
                    connectedDevices.Add(device);
                });

                // Device mode changes are made only in non-debug builds, so development builds
                // leave putting mode untouched.
                if (!Debug.isDebugBuild)
                {
                    connectedDevices.ForEach(dev =>
                    {
                        // Entries whose DeviceObject is not a PRIBEVIO.Device are skipped,
                        // including a null DeviceObject, because the is test is false for null.
                        if (dev.DeviceObject is PRIBEVIO.Device)
                        {
                            (dev.DeviceObject as PRIBEVIO.Device).SetPuttingMode(shouldEnable);
                        }
                    });
                }
            }
        }


    }
}
