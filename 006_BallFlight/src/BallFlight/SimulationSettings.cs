// The wind and air the ball flies through. EnvironmentSettings is the name FlightEquation gives
// the same thing.
using System;

namespace BallFlight
{
    class SimulationSettings
    {
        public double Speed_mps { get; set; }
        public double Direction_degrees { get; set; }
        public double Temperature_fahr { get; set; } = 80;
        public double Pressure_psi { get; set; } = 14.696;
        public double Humidity_pcnt { get; set; } = 70;

        /// <summary>Wind speed in m/s.</summary>
        public double WindSpeed()
        {
            return Speed_mps;
        }

        /// <summary>Wind direction in degrees.</summary>
        public double WindDirection()
        {
            return Direction_degrees;
        }

        /// <summary>
        /// Moist-air density in kg/m³ from pressure, temperature and relative humidity: dry-air
        /// partial pressure over R_d·T plus vapour partial pressure over R_v·T.
        /// </summary>
        public double AirDensity()
        {
            double kelvin = (Temperature_fahr - 32.0) * 5.0 / 9.0 + 273.15;
            double celsius = kelvin - 273.15;
            double pressurePa = Pressure_psi * 6894.757;
            double saturationPa = 610.78 * Math.Exp(17.27 * celsius / (celsius + 237.3));
            double vapourPa = Humidity_pcnt / 100.0 * saturationPa;
            return (pressurePa - vapourPa) / (287.058 * kelvin) + vapourPa / (461.495 * kelvin);
        }

        public override string ToString()
        {
            return string.Format("wind {0} m/s at {1} deg, {2} F, {3} psi, {4} %", Speed_mps, Direction_degrees, Temperature_fahr, Pressure_psi, Humidity_pcnt);
        }
    }

    class EnvironmentSettings : SimulationSettings
    {
    }
}
