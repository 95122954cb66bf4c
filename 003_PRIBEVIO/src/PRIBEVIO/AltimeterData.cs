/*
 * Holds one altimeter reading as public fields, defaulting to 1013.25 mbar, and formats it as one
 * display line; ToString adds the temperature in Fahrenheit through DegreesCToDegreesF and appends
 * a raw-data line only when BarometerRawData is set.
 */
namespace PRIBEVIO
{
    public class AltimeterData
    {
        public float PressureMbar = 1013.25f;
        /// <summary>
        /// The default shows as 80.0F: 26.6667 * 9 / 5 = 48.0, plus 32.
        /// </summary>
        public float TemperatureDegC = 26.6667f;
        public float AltitudeFt;
        public uint BarometerEnabled;
        public bool BarometerRawData;

        private static double DegreesCToDegreesF(double degreesC)
        {
            return ((degreesC) * 9.0 / 5.0) + 32.0;
        }
        private static double DegreesFToDegreesC(double degreesF)
        {
            return ((degreesF - 32.0) * 5.0 / 9.0);
        }

        public override string ToString()
        {
            string s = string.Format("Altitude: {0} ft.  Pressure: {1} mBar (hPa)  Temperature: {2:F1}C ({3:F1}F)  Barometer Enabled: {4}",
                AltitudeFt,
                PressureMbar,
                TemperatureDegC, DegreesCToDegreesF(TemperatureDegC),
                BarometerEnabled);

            if (BarometerRawData == true)
                s += string.Format("\r\nBarometerRawData: {0}", BarometerRawData);

            return s;
        }
    };
}
