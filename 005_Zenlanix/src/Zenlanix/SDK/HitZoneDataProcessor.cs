// Keeps the hit zone a device reports, works out which zone diagram applies from the device model and club mode, and
// hands each status report on to the listeners that subscribed.
using System;
using PRIBEVIO;
using UnityEngine;
using Zenlanix.SDK.GC2;

namespace Zenlanix.SDK
{
    public class HitZoneDataProcessor
    {
        public enum ZoneType
        {
            BallZone,
            MatZone,
            staticGolfMatZone_DEPRECATED,
            single7iZone_DEPRECATED,
            dualHawkZone,
            ballOnlyQuadZone,
            sideHittingQuadZone,
            gc3SideHittingZone
        }

        private readonly object _lock = new object();
        private Action<object, StatusData> _statusDataProcess;
        private HitZoneData _hitZoneData;
        private object _hitZoneDevice;

        public ZoneType SelectedZoneType { get; private set; } = ZoneType.BallZone;

        public StatusData.ClubMode ClubTrackingType { get; private set; } = StatusData.ClubMode.BallOnly;

        /// <summary>Listens to the devices' status reports.</summary>
        public HitZoneDataProcessor(IDeviceEvents deviceEvents)
        {
            deviceEvents.OnStatusDataRecieved += ProcessStatusData;
        }

        public void SubscribeStatusDataProcess(bool subscribe, Action<object, StatusData> process)
        {
            lock (_lock)
            {
                if (subscribe)
                    _statusDataProcess += process;
                else
                    _statusDataProcess -= process;
            }
        }

        public void SetHitZoneData(object device, HitZoneData hitZoneData)
        {
            lock (_lock)
            {
                _hitZoneDevice = device;
                _hitZoneData = hitZoneData;
                SelectedZoneType = ZoneFor(device, ClubTrackingType);
            }
        }

        public void ProcessStatusData(object device, StatusData statusData)
        {
            Action<object, StatusData> process;
            lock (_lock)
            {
                ClubTrackingType = statusData.BallClubMode;
                SelectedZoneType = ZoneFor(device ?? _hitZoneDevice, ClubTrackingType);
                process = _statusDataProcess;
            }
            process?.Invoke(device, statusData);
        }

        /// <summary>A ball's place in the device's image, in pixels.</summary>
        public Vector2 ConvertPixelPoint(HitZoneData.PixelPoint pixelPoint)
        {
            return new Vector2(pixelPoint.X, pixelPoint.Y);
        }

        /// <summary>The size in pixels of the zone that the club mode uses; zero before a device reported one.</summary>
        public Vector2 GetHitZoneDimensions()
        {
            lock (_lock)
            {
                if (_hitZoneData == null) return Vector2.zero;
                HitZoneData.PixelPoint dimensions = ClubTrackingType == StatusData.ClubMode.BallAndClub
                    ? _hitZoneData.BallAndClubZoneDimensions
                    : _hitZoneData.BallOnlyZoneDimensions;
                return new Vector2(dimensions.X, dimensions.Y);
            }
        }

        private static ZoneType ZoneFor(object device, StatusData.ClubMode clubMode)
        {
            if (device is GC2Device) return ZoneType.staticGolfMatZone_DEPRECATED;
            if (!(device is Device sdkDevice)) return ZoneType.BallZone;
            switch (sdkDevice.DeviceType)
            {
                case DeviceInfo.DeviceTypes.GC2:
                    return ZoneType.staticGolfMatZone_DEPRECATED;
                case DeviceInfo.DeviceTypes.GCHawk:
                    return ZoneType.dualHawkZone;
                case DeviceInfo.DeviceTypes.GCQuad:
                case DeviceInfo.DeviceTypes.GCQuadRE:
                case DeviceInfo.DeviceTypes.QuadMAX:
                    return clubMode == StatusData.ClubMode.BallAndClub ? ZoneType.sideHittingQuadZone : ZoneType.ballOnlyQuadZone;
                case DeviceInfo.DeviceTypes.Unknown:
                    return ZoneType.BallZone;
                default:
                    return ZoneType.gc3SideHittingZone;
            }
        }
    }
}
