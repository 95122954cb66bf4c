using System;

namespace PRIBEVIO
{
	/// <summary>
	/// Club measurements for one detected shot; all fields start at zero until set.
	/// </summary>
	public class ClubData
	{
		//Total time (ms) counted since the last contact (of any kind) between the club and the ball
		public UInt32 TimeSinceContactMS;
		//A running counter of shots detected
		public UInt32 ShotNumber;
		//Max club speed after contact in miles per hour by the club
		public float ClubSpeedMPH;
		//Club speed after contact in miles per hour by the club at time of ball impact
		public float ClubSpeedAtImpactMPH;
		//Downswing angle in the vertical direction (a forward (negative) or backward (positive) angle of club path.)
		public float VerticalPathDeg;
		//Downswing angle in the horizontal direction (an inside (negative) or outside (positive) angle of club path.)
		public float HorizontalPathDeg;
		//Direction the club face is pointing at impact (where the ball is struck). 
		public float FaceAngleDeg;
		//Upright angle of the club shaft. 90 degrees is vertical.
		public float LieDeg;
		//Amount that the club face is open (opposite of bulge). In some clubs, this is identical to the best soft-shot loft.
		public float LoftDeg;
		//2500 Series Only - Horizontal location (in mm) of the center of the club head at impact.  56.418 = above center; -56.418 = below center
		public float HorizontalImpact_mm;
		//2500 Series Only - Vertical location (in mm) of ball contact on the club face at impact.  0 = middle of the clubface.
		public float VerticalImpact_mm;
		//The gyro angle in the F axis at impact
		public float FAxisDeg;

		//To find the effective loft, use the launch angle of ball flight from impact. This is a more consistent reflection of the 
		//actual loft played than measured loft or gyro loft (shaft Lie and F axis affect loft), giving clubmakers and fitters (and 
		//golfers) an indication of which loft to choose. Ball flight is flatter than trajectory by about 1.5 degrees.

		//In addition, trajectory is offered in the ‘best guess’ club data from Launch Monitors of tour level 2000 series and up, 
		//which includes predictions for Landing Angle and Carry distances. Our Launch Monitors will even measure club speed in the 
		//soft zone (will show you a value). Effective Loft
		//Effective loft (EL) is launch angle at impact
		public float EffectiveLoftDeg;
		
		// A value of rate of rotation about the move-to line.
		public float ClosingRateDegSec;

		public override string ToString()
		{
			string str = string.Format(
				"Shot Number: {0}  Time Since Contact (ms): {1}\r\n",
				ShotNumber,
				TimeSinceContactMS);

			// Outside debug mode the club speed is shown on its own line; debug mode shows it in the
			// full club block below.
			if (DeviceAPI.debugMode != true)
				str += string.Format("Club Speed {0} MPH\r\n", ClubSpeedMPH);

			// Debug mode adds the full club block; the header's line break lets it start on its
			// own line.
			if (DeviceAPI.debugMode == true)
				str += string.Format("Club Speed {0} MPH\t\tClub Speed at Impact {1} MPH \t\tVertical Path {2}\r\nHorizontal Path {3:F2}\t\tFace Angle {4:F2}" +
				"Angle\t\tLie {5:F2}\r\nLoft {6:F2}\t\tEffective Loft {7}\r\nHorizontal Impact Loc {8}\t\tVertical Impact Loc {9}\r\n" +
				"FAxis {10} \tClosing Rate {11}",
				ClubSpeedMPH, ClubSpeedAtImpactMPH, VerticalPathDeg, HorizontalPathDeg, FaceAngleDeg, LieDeg, LoftDeg, EffectiveLoftDeg,
				HorizontalImpact_mm, VerticalImpact_mm, FAxisDeg, ClosingRateDegSec);

			return (str);
		}
	}
}
