namespace PRIBEVIO
{
	/// <summary>
	/// Ball launch measurements for one detected shot, formatted for UI display.
	/// </summary>
	public class BallLaunch
	{		
		//Total time (ms) counted since the last impact (of any kind) between
		//the club and the ball
		public uint TimeSinceContact_ms
		{
			get;
			set;
		}

		//A running counter of shots detected
		public uint ShotNumber
		{
			get;
			set;
		}

		//Total speed in miles per hour imparted on the ball by the club
		public float BallSpeedMPH
		{
			get;
			set;
		}

		//Launch Angle in degrees at which the ball left the club face.
		public float LaunchAngleDeg
		{
			get;
			set;
		}

		//Azimuth of the ball launch in degrees from the aiming line to the target.
		//A negative value indicates a right hand fade or draw.
		public float AzimuthDeg
		{
			get;
			set;
		}

		//Back spin in RPM imparted on the ball by the club
		public float BackSpinRPM
		{
			get;
			set;
		}

		//Side spin in RPM imparted on the ball by the club
		public float SideSpinRPM
		{
			get;
			set;
		}

		//Angle in degrees from the aiming line to the end of the rifle barrel
		public float RifleAxisDeg
		{
			get;
			set;
		}

		//Launch flags
		public uint LaunchFlags
		{
			get;
			set;
		}

		//Ball starting X position in mm
		public float WorldStartXmm
		{
			get;
			set;
		}

		//Ball starting Y position in mm
		public float WorldStartYmm
		{
			get;
			set;
		}

		//Ball starting Z position in mm
		public float WorldStartZmm
		{
			get;
			set;
		}

		//Constructor which initializes values
		public BallLaunch()
		{
			// Every field starts at zero, so an unfilled launch prints zeros rather than stale
			// values.
			TimeSinceContact_ms = ShotNumber =  LaunchFlags = 0;

			BallSpeedMPH = LaunchAngleDeg = AzimuthDeg = BackSpinRPM = SideSpinRPM = RifleAxisDeg =
				WorldStartXmm = WorldStartYmm = WorldStartZmm = 0;
		}

		//Formatting override for UI display.
		public override string ToString()
		{
			string str = string.Format(
				"Shot Number: {0}  Time Since Contact (ms): {1}",
				ShotNumber,
				TimeSinceContact_ms);

			// Outside debug mode the ball speed is shown on its own line; debug mode shows it in
			// the full measurement block below.
			if (DeviceAPI.debugMode != true)
				str += string.Format("\r\nBall Speed {0} MPH", BallSpeedMPH);

			// Debug mode adds the full measurement block on new lines after the shot header.
			if (DeviceAPI.debugMode == true)
				str += string.Format("\r\nBall Speed {0} MPH\t\tLaunch Angle {1} Deg\t\tAzimuth {2} Deg\r\nBackspin {3} rpm\t\t" +
				"Sidespin {4} rpm\t\tFlags {5}\r\nWorld Start X {6} Y {7} Z {8}",
					BallSpeedMPH, LaunchAngleDeg, AzimuthDeg, BackSpinRPM, SideSpinRPM, LaunchFlags, WorldStartXmm, WorldStartYmm, WorldStartZmm);

			return (str);
		}
	}
}
