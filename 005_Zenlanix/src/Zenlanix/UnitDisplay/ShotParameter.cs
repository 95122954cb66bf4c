/*
 * Shot measures the unit display names, mixing ball, club, dispersion and target values, with None
 * placed mid-list. Members take implicit numbers, so inserting one shifts the numbers of all that
 * follow.
 */
namespace Zenlanix.UnitDisplay
{
	public enum ShotParameter
	{ 
		BallSpeed, Carry, LaunchAngle, Azimuth, SideSpin, BackSpin,
		TotalSpin, SpinAxis, Peak, Offline, TotalDistance, Curve,
		ClubSpeed, Efficiency, AttackAngle, ClubPath, FaceToPath,
		FaceToTarget, ClubLie, ClubLoft, ClosingRate, ImpactLat, ImpactVert,
		TotalOffline, DescentAngle,
		DispersionArea, DispersionLength, DispersionWidth,
		Accuracy, ASpray, ARange, ImpactConsistency,
		DistanceToTarget, None,
		HitTargetDistance, HangTime,
		GreensInReg, ClubSpeedImpactPoint
	}
}
