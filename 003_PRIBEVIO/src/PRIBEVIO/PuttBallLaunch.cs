using System;

namespace PRIBEVIO
{
    /// <summary>
    /// Ball launch measurements for one detected putt.
    /// </summary>
    public class PuttBallLaunch
	{
		// Total time (ms) counted since the last impact (of any kind) between the Putter and the ball
		public UInt32 TimeSinceContact_ms { get; set; }

		// A running counter of shots detected
		public UInt32 ShotNumber { get; set; }

		// Total speed in miles per hour imparted on the ball by the club
		public float BallSpeedMPH { get; set; }

		// Launch Angle in degrees at which the ball left the Putter face
		public float LaunchAngleDeg { get; set; }

		// Azimuth of the ball launch in degrees from the aiming line to the target.
		// A negative value indicates a right hand fade or draw
		public float AzimuthDeg { get; set; }

		//ball starting X position in mm
		public float WorldStartXmm { get; set; }
		//ball starting Y position in mm
		public float WorldStartYmm { get; set; }
		//ball starting Z position in mm
		public float WorldStartZmm { get; set; }

		public PuttBallLaunch()
		{
			// All fields start at zero so an unfilled putt prints zeros.
			TimeSinceContact_ms = ShotNumber = 0;

			BallSpeedMPH = LaunchAngleDeg = AzimuthDeg = WorldStartXmm = WorldStartYmm = WorldStartZmm = 0;
		}

		public override string ToString()
		{
			string str = string.Format(
				"Shot Number: {0}  Time Since Contact (ms): {1}\r\n",
				ShotNumber,
				TimeSinceContact_ms);

			// Outside debug mode only the shot number and time are shown; the header already ends
			// in a line break for this block.
			if(DeviceAPI.debugMode == true)
			str += string.Format("Ball Speed {0} MPH\t\tLaunchAngle {1} Deg\t\tAzimuth {2} Deg\r\n" +
				"World Start \tX {3} Y {4} Z {5}",
						BallSpeedMPH, LaunchAngleDeg, AzimuthDeg, WorldStartXmm, WorldStartYmm, WorldStartZmm);

			return (str);
		}
	}
}
