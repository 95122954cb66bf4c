// The metric-to-imperial conversions called on a float value, handed on to FSXMath.UnitConversion.
using FSXMath;

namespace ClientServices
{
    public static class UnitConversionExtensions
    {
        public static float M2YDS(this float meters) => UnitConversion.M2YDS(meters);

        public static float M2MM(this float meters) => UnitConversion.M2MM(meters);

        public static float M2FT(this float meters) => UnitConversion.M2FT(meters);

        public static float M2IN(this float meters) => UnitConversion.M2IN(meters);

        public static float M2SqFT(this float squareMeters) => UnitConversion.M2SqFT(squareMeters);

        public static float M2SqYDS(this float squareMeters) => UnitConversion.M2SqYDS(squareMeters);
    }
}
