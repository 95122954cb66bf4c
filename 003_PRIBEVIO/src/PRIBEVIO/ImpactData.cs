using System;


namespace PRIBEVIO
{
	/// <summary>
	/// Contains information about the imapact of the ball with the projection/impact surface.
	/// </summary>
	public class ImpactData
	{
		/// <summary>
		/// The X-position of the ball on the screen.
		/// </summary>
		public double XPosOnScreen;

		/// <summary>
		/// The Y-position of the ball on the screen.
		/// </summary>
		public double YPosOnScreen;

		/// <summary>
		/// The Z-position of the ball on the screen.
		/// </summary>
		public double ZPosOnScreen;

		/// <summary>
		/// The estimated time in milliseconds until the ball impacts the screen.
		/// </summary>
		public double TimeToImpactMs;

		/// <summary>
		/// The azimuth angle (in degrees) at which the ball impacts the screen.
		/// </summary>
		/// <remarks>This is only valid when the <see cref="DeviceAPI.ProjectionSurface"/> is a Screen.</remarks>
		public double AzimuthDegreesAtScreen;

		/// <summary>
		/// The elevation angle (in degrees) at which the ball impacts the screen.
		/// </summary>
		/// <remarks>This is only valid when the <see cref="DeviceAPI.ProjectionSurface"/> is a Screen.</remarks>
		public double ElevationDegreesAtScreen;

		/// <summary>
		/// The estimated speed at which the ball impacts the screen (meters per second).
		/// </summary>
		public double SpeedMetersPerSecondAtScreen;

		/// <summary>
		/// The estimated backspin (in revolutions per minute) of the ball at the time it impacts the screen.
		/// </summary>
		public double BackSpinRpm;

		/// <summary>
		/// The estimated spin (in revolutions per minute) of the ball caused by the ball striking off-axis of the its center.
		/// Positive values indicate the ball spins to the right, negative values indicate the ball spins to the left.
		/// </summary>
		public double SideSpinRpm;

		/// <summary>
		/// The angle that the impact point deviates from the attitude of the launcher.
		/// </summary>
		public float RifleAxisDeg;

		/// <summary>
		/// The estimated total spin of the ball in revolutions per minute at the time it impacts the screen.
		/// </summary>
		public double TotalSpinRpm;

		/// <summary>
		/// Unique shot number.
		/// </summary>
		public int ShotID;

		/// <summary>
		/// Time at screen from when take place at the position of the ball.
		/// </summary>
		public double TimeFromContactToScreenMs;

		/// <summary>
		/// Flag indicating whether the point at which the ball impacts the screen is above or below the floor.
		/// If <c>true</c>, the impact point is above the floor; otherwise it is below the floor.
		/// </summary>
		/// <remarks>This is only valid when the <see cref="DeviceAPI.ProjectionSurface"/> is a Screen.</remarks>
		public bool ImpactScreenAboveGround = true;

		/// <summary>
		/// Represents the ball impact location on the screen in world coordinates. x,y,z.
		/// </summary>
		public double[] ImpactPositionWorld_m = new double[3];


		/// <summary>
		/// Returns the <see cref="ImpactData"/> object's values as a string.
		/// </summary>
		/// <returns>String containing the object values.</returns>
		public override string ToString()
		{
			// Shows only the two timings, rounded to 2 places, plus the shot ID, e.g. "TC:12.35,
			// TS:4.5, ID:7"; every other field is left out.
			return "TC:" + Math.Round(TimeFromContactToScreenMs, 2) + ", TS:" + Math.Round(TimeToImpactMs, 2)
				+ ", ID:" + ShotID;
		}
	}
}
