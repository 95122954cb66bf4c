using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Putter downswing measurements for one detected putt.
	/// </summary>
	public class PuttDownSwingData
	{
		public enum AlgorithmType : byte
		{
			/// <summary>
			/// Invalid is zero, the value of a field left unset.
			/// </summary>
			Invalid = 0,
			OneFid = 1,
			TwoFid = 2,
			ThreeFid = 3
		}

		/// <summary>
		/// Total time (ms) counted since the last impact (of any kind) between the Putter and the ball
		/// </summary>
		public UInt32 TimeSinceContactMS;
		/// <summary>
		/// A running counter of shots detected
		/// </summary>
		public UInt32 ShotNumber;
		/// <summary>
		/// Total speed in miles per hour imparted on the ball by the Putter
		/// </summary>
		public float ClubSpeedMPH;
		/// <summary>
		/// Downswing angle in the vertical direction (a forward (negative) or backward (positive) angle of Putter path.)
		/// </summary>
		public float VerticalPathDeg;
		/// <summary>
		/// Downswing angle in the horizontal direction (an inside (negative) or outside (positive) angle of Putter path.)
		/// </summary>
		public float HorizontalPathDeg;
		/// <summary>
		/// Direction the stick face is pointing at impact (where the ball is struck).
		/// </summary>
		public float FaceAngleDeg;
		/// <summary>
		/// Upright angle of the Putter shaft. 90 degrees is vertical.
		/// </summary>
		public float LieDeg;
		/// <summary>
		/// Amount that the Putter face is open (opposite of bulge).
		/// In some Putters, this is identical to the best soft-shot loft.
		/// </summary>
		public float LoftDeg;
		/// <summary>
		/// The locations of where the center of the Putter contacts the ball in the horizontal axis.  (mm)
		/// </summary>
		public float HorizontalImpact_mm;
		/// <summary>
		/// The locations of where the center of the Putter contacts the ball in the vertical axis.  (mm)
		/// </summary>
		public float VerticalImpact_mm;
		/// <summary>
		/// The angular speed that the face is rotating at time of impact.  Used for curve corrections.
		/// </summary>
		public float ClosingRateDegSec;
		/// <summary>
		/// The algorithm used to get this data.
		/// </summary>
		public AlgorithmType Algorithm;

		/// <summary>
		/// Path, face, lie and loft use two decimals in debug output; the other values use default
		/// formatting.
		/// </summary>
		public override string ToString()
		{
			string str = string.Format(
				"Shot Number: {0}  Time Since Contact (ms): {1}\r\n",
				ShotNumber,
				TimeSinceContactMS);

			// Debug mode adds every club measurement and the algorithm name after the header line.
			if(DeviceAPI.debugMode == true)
			str += string.Format(
				"Club Speed {0} MPH \t\tVertical Path {1} \tHorizontal Path {2:F2} \r\nFace Angle {3:F2} \t\tLie {4:F2} \t\tLoft {5:F2} \r\n" +
				"Horizontal Impact Loc {6} \tVertical Impact Loc {7}\r\n Closing Rate {8}\t\tAlgorithm {9}",
				ClubSpeedMPH, VerticalPathDeg, HorizontalPathDeg, FaceAngleDeg, LieDeg, LoftDeg, HorizontalImpact_mm, VerticalImpact_mm,
				ClosingRateDegSec, Algorithm);

			return (str);
		}
	}
}
