/*
 * Unit and display option enums: area, speed, distance, rate and time units, unit system,
 * parameter origin and type, polarity, face angle and spin display. Four of them put Null first,
 * so their default value is Null.
 */
namespace Zenlanix.UnitDisplay
{
	public enum AreaUnits
	{
		SqFt, SqM,  SqYds,  SqMM
	}
	
	public enum ParameterOrigin{
		Ball, Club
	}
	public enum ParameterType { Speed, Distance, Rate, Angle, Area, Time, None }
	public enum SpeedUnits { MPH, KPH, MS }

	public enum DistanceUnits { YDS, M, FT, IN, MM }
	public enum TimeUnits
	{
		Seconds
	}
	public enum UnitSystem { Null, Imperial, Metric, MetricAsia }
	public enum RateUnits { DPS, DPD, RPM }
	public enum Polarity { Null, Sign, LR }
	public enum FaceAngleDisplay { Null, FaceToPath, FaceToTarget }
	public enum SpinDisplay { Null, SideBack, Total }

}
