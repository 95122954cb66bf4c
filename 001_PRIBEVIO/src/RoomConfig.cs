// The room layout, read from and written to the room configuration JSON file.
using PRIBEVIO.ScreenAPIMath;

namespace PRIBEVIO
{
    public class RoomConfig
    {
        public double ScreenWidth_m { get; set; }
        public double ScreenHeight_m { get; set; }
        public double GolferEyeHeight_m { get; set; }
        public double MessageTransferLatency_ms { get; set; }

        public DeviceRoomConfig GC2Config { get; set; }
        public DeviceRoomConfig GCQConfig { get; set; }
        public DeviceRoomConfig GCHConfig { get; set; }
        public DeviceRoomConfig GC3Config { get; set; }
        public DeviceRoomConfig FalconConfig { get; set; }
        // named by 005's room settings and impact display; a room file without it keeps the default layout
        public DeviceRoomConfig LPiConfig { get; set; } = new DeviceRoomConfig();
    }

    /// <summary>Where one device model stands in the room, and how its angles are adjusted.</summary>
    public class DeviceRoomConfig
    {
        public Vector RightHandRoomOffset_m { get; set; } = new Vector();
        public Vector LeftHandRoomOffset_m { get; set; } = new Vector();
        public Vector RightTeeOffset_m { get; set; } = new Vector();
        public Vector LeftTeeOffset_m { get; set; } = new Vector();
        public DeviceRoomRotations RightHandRotation_deg { get; set; } = new DeviceRoomRotations();
        public DeviceRoomRotations LeftHandRotation_deg { get; set; } = new DeviceRoomRotations();

        /// <summary>A deep copy, so each model's copy of the layout can change on its own.</summary>
        public DeviceRoomConfig Clone()
        {
            return new DeviceRoomConfig
            {
                RightHandRoomOffset_m = RightHandRoomOffset_m.Clone(),
                LeftHandRoomOffset_m = LeftHandRoomOffset_m.Clone(),
                RightTeeOffset_m = RightTeeOffset_m.Clone(),
                LeftTeeOffset_m = LeftTeeOffset_m.Clone(),
                RightHandRotation_deg = RightHandRotation_deg.Clone(),
                LeftHandRotation_deg = LeftHandRotation_deg.Clone()
            };
        }
    }

    public class DeviceRoomRotations
    {
        public double RotationAdjust_deg { get; set; }
        public double ElevationAdjust_deg { get; set; }
        public double AzimuthAdjust_deg { get; set; }

        public DeviceRoomRotations Clone()
        {
            return (DeviceRoomRotations)MemberwiseClone();
        }
    }
}
