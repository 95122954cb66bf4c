using System;

namespace FlightEquationCSharp
{
    /// <summary>
    /// The flight-equation call the distance calculation makes, joined to the program's own flight
    /// model, PRIBEVIO.FlightEquation (006_BallFlight in the PRIBEVIO assembly), and to its SDK
    /// initialisation, which it needs as every other caller does.
    /// </summary>
    public static class FlightEquation
    {
        private const double MphPerMps = 2.2369362920544025;

        /// <summary>
        /// Flies the ball from launch until it reaches the ground. Fills ballPoints from index 0
        /// with up to numberPoints positions (metres; Z forward, X sideways, Y up), sets
        /// numberPoints to the count written and carry to the model's carry. The spin axis is
        /// split into back and side spin the way the model joins them again.
        /// </summary>
        public static bool GetTrajectory(
            double ballSpeedMps,
            double launchAngleDeg,
            double azimuthDeg,
            double spinRpm,
            double spinAxisDeg,
            ref double carry,
            ref BallPosition[] ballPoints,
            ref int numberPoints)
        {
            double spinAxisRad = spinAxisDeg * Math.PI / 180d;
            var launch = new PRIBEVIO.BallLaunch
            {
                BallSpeedMPH = (float)(ballSpeedMps * MphPerMps),
                LaunchAngleDeg = (float)launchAngleDeg,
                AzimuthDeg = (float)azimuthDeg,
                BackSpinRPM = (float)(spinRpm * Math.Cos(spinAxisRad)),
                SideSpinRPM = (float)(-spinRpm * Math.Sin(spinAxisRad)),
            };

            var flight = new PRIBEVIO.FlightEquation();
            PRIBEVIO.BallPosition[] points = flight.GetTrajectorySynchronous(launch, numberPoints, 0d);
            int count = Math.Min(Math.Min(points.Length, numberPoints), ballPoints.Length);
            for (int i = 0; i < count; i++)
            {
                ballPoints[i] = new BallPosition
                {
                    X = points[i].X_meters,
                    Y = points[i].Y_meters,
                    Z = points[i].Z_meters,
                };
            }

            numberPoints = count;
            carry = flight.GetCarry();
            return count > 0;
        }
    }
}
