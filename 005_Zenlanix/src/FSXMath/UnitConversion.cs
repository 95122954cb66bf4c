namespace FSXMath
{
    /// <summary>
    /// Multiplying by a UnitLibrary factor converts out of metres or metres per second, and
    /// dividing converts back.
    /// </summary>
    public class UnitConversion
    {
        /// <summary>
        /// Converts value of meters per second to miles per hour. 
        /// </summary>
        public static float MPS2MPH(float fMPH)
        {
            // 10 m/s x 2.2369363 gives about 22.37 mph.
            return fMPH * UnitLibrary.MPHConversionValue;
        }

        /// <summary>
        /// Converts value of meters per second to kilometers per hour. 
        /// </summary>
        public static float MPS2KPH(float value)
        {
            // 10 m/s x 3.6 gives 36 km/h.
            return value * UnitLibrary.KPSConversionValue;
        }

        /// <summary>
        /// Converts value of miles per hour to meters per second. 
        /// </summary>
        public static float MPH2MPS(float fMPS)
        {
            // Inverse of MPS2MPH: 22.37 mph / 2.2369363 gives about 10 m/s.
            return fMPS / UnitLibrary.MPHConversionValue;
        }
        
        /// <summary>
        /// Converts value of meters to yards. 
        /// </summary>
        public static float M2YDS(float fM)
        {
            // 100 m x 1.0936133 gives about 109.36 yards.
            return fM * UnitLibrary.YDSConversionValue;
        }
        
        /// <summary>
        /// Converts value of meters to millimeters. 
        /// </summary>
        public static float M2MM(float value)
        {
            // MMConversionValue is an int and is promoted to float here, so 1.5 m gives 1500 mm.
            return value * UnitLibrary.MMConversionValue;
        }
        
        /// <summary>
        /// Converts value of meters to feet.
        /// </summary>
        public static float M2FT(float value)
        {
            return value * UnitLibrary.FTConversionValue;
        }

        /// <summary>
        /// Converts value of meters to inches.
        /// </summary>
        public static float M2IN(float value)
        {
            return value * UnitLibrary.INConversionValue;
        }

        /// <summary>
        /// Converts value of meters to square feet.
        /// </summary>
        public static float M2SqFT(float value)
        {
            // The factor applies per square metre, so the input must already be an area: 2 gives
            // about 21.53 square feet.
            return value * UnitLibrary.SQFTConversionValue;
        }

        /// <summary>
        /// Converts value of meters to square yards.
        /// </summary>
        public static float M2SqYDS(float value)
        {
            return value * UnitLibrary.SQYDSConversionValue;
        }

        /// <summary>
        /// Converts value of inches to meters.
        /// </summary>
        public static float IN2M(float value)
        {
            // 39.3701 inches / 39.3701 gives 1 m.
            return value / UnitLibrary.INConversionValue;
        }
        
        /// <summary>
        /// Converts value of yards to meters. 
        /// </summary>
        public static float YDS2M(float fM)
        {
            // 109.36 yards / 1.0936133 gives about 100 m.
            return fM / UnitLibrary.YDSConversionValue;
        }

        /// <summary>
        /// Converts value of kilometers per hour to miles per hour
        /// </summary>
        public static float KPH2MPH(float KPH)
        {
            // Dividing by the kilometres-per-mile factor: 160.9344 km/h gives 100 mph.
            return KPH / UnitLibrary.KPHtoMPHConversionValue;
        }

        /// <summary>
        /// Converts value of miles per hour to kilometers per hour
        /// </summary>
        public static float MPH2KPH(float MPH)
        {
            // 100 mph x 1.609344 gives 160.9344 km/h.
            return MPH * UnitLibrary.KPHtoMPHConversionValue;
        }

        public static float ImperialToMetric(float Imperial)
        {
            // Multiplies by 0.9144, the metres in one yard, so 100 yards gives 91.44 m.
            return Imperial * UnitLibrary.ImperialMetricConversionValue;
        }
    }

    /// <summary>
    /// These are static readonly rather than const, so their values are read at run time and not
    /// baked into callers.
    /// </summary>
    public static class UnitLibrary
    {
        /// <summary>
        /// Miles per hour in 1 meter per second
        /// </summary>
        public static readonly float MPHConversionValue = 2.2369363f;

        /// <summary>
        /// Kilometers per hour in 1 meters per second
        /// </summary>
        public static readonly float KPSConversionValue = 3.6f;

        /// <summary>
        /// Yards in 1 Meter
        /// </summary>
        public static readonly float YDSConversionValue = 1.0936133f;

        /// <summary>
        /// Meters in 1 Yard
        /// </summary>
        public static readonly float ImperialMetricConversionValue = 0.9144f;

        /// <summary>
        /// Millimeters in 1 meter.
        /// </summary>
        public static readonly int MMConversionValue = 1000;

        /// <summary>
        /// Feet in 1 meter.
        /// </summary>
        public static readonly float FTConversionValue = 3.28084f;

        /// <summary>
        /// Inches in 1 meter.
        /// </summary>
        public static readonly float INConversionValue = 39.3701f;

        /// <summary>
        /// Square feet in 1 square meter.
        /// </summary>
        public static readonly float SQFTConversionValue = 10.7639f;

        /// <summary>
        /// Square yards in 1 square meter.
        /// </summary>
        public static readonly float SQYDSConversionValue = 1.19599f;

        /// <summary>
        /// Kilometers per hour in 1 mile per hour
        /// </summary>
        public static readonly float KPHtoMPHConversionValue = 1.609344f;
    }
}
