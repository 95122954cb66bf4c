namespace FlightEquationCSharp
{
    /// <summary>
    /// One point of a trajectory from FlightEquation.GetTrajectory, in metres: Z forward, X
    /// sideways, Y up.
    /// </summary>
    public class BallPosition
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
