using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Spin data for a desired shot.
	/// </summary>
	public class SpinData
	{
		/// <summary>
		/// Milliseconds elapsed between ball contact and when this snapshot was taken.
		/// </summary>
		public UInt32 TimeSinceContact_ms;

		/// <summary>
		/// The sequence number of the ball launch event.
		/// </summary>
		public UInt32 ShotNumber;

		/// <summary>
		/// An estimate of the backspin on the ball in revolutions per minute.
		/// </summary>
		public float BackSpinRPM;

		/// <summary>
		/// An estimate of the side spin on the ball in revolutions per minute.
		/// </summary>
		public float SideSpinRPM;

		/// <summary>
		/// The angle that the impact point deviates from the attitude of the launcher.
		/// </summary>
		public float RifleAxisDeg;

		/// <summary>
		/// Indicates whether the computed spin is valid.  Is set to 0 if spin cannot be measured.
		/// </summary>
		public uint SpinIsValid;


		/// <summary>
		/// Returns string view of this SpinData.
		/// </summary>
		/// <returns>String containing the serialized SpinData.</returns>
		public override string ToString()
		{
			// Always starts with shot number and time, e.g. "#5:40ms".
			string retval = string.Format("#{0}:{1}ms", ShotNumber, TimeSinceContact_ms);

			// Backspin above 15000 RPM is flagged in the text only; the field itself is left
			// unchanged.
			if (BackSpinRPM > 15000)
				retval += string.Format(",Ignoring backspin level ({0:F2}) ",BackSpinRPM);

			// Spin values and the validity flag are appended only in debug mode.
			if (DeviceAPI.debugMode)
			{
				retval += string.Format(",{0:F2},{1:F2},{2}",
					BackSpinRPM,
					SideSpinRPM,
					SpinIsValid);
			}

			return retval;
		}
	}
}
