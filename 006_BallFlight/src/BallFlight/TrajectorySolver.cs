// The base of the flight models. FlightEquation holds models as TrajectorySolver,
// TrajectorySimulator derives from the same thing under the name TrajectoryBase.
using System;

namespace BallFlight
{
    abstract class TrajectorySolver
    {
        /// <summary>Wind and air.</summary>
        protected SimulationSettings environment;
        private BallProperties ball;
        /// <summary>Apex sample, set while the flight is computed.</summary>
        protected PRIBEVIO.BallPosition apex;
        /// <summary>Landing sample (first one at or below ground while descending).</summary>
        protected PRIBEVIO.BallPosition landing;
        protected PRIBEVIO.BallPosition[] trajectory;
        protected int pointCount;
        protected double minimumHeight;

        protected TrajectorySolver(SimulationSettings settings, BallProperties ballProperties)
        {
            environment = settings ?? new SimulationSettings();
            ball = ballProperties ?? BallProperties.CreateForBallType();
        }

        /// <summary>The ball being flown.</summary>
        protected BallProperties Ball()
        {
            return ball;
        }

        /// <summary>Air density in kg/m³.</summary>
        protected double AirDensityKilogramsPerCubicMeter()
        {
            return environment.AirDensity();
        }

        protected abstract double DragCoefficient(double spinFactor, double speed);

        protected abstract double LiftCoefficient(double spinFactor);

        internal abstract PRIBEVIO.BallPosition[] SimulateLaunch(PRIBEVIO.BallLaunch launch, int pointCount, double minimumHeight);

        public PRIBEVIO.BallPosition[] Trajectory(PRIBEVIO.BallLaunch launch, int maxPoints, double minY_m)
        {
            apex = null;
            landing = null;
            return SimulateLaunch(launch, maxPoints, minY_m);
        }

        public PRIBEVIO.BallPosition[] GetAllPositions()
        {
            return trajectory ?? new PRIBEVIO.BallPosition[0];
        }

        /// <summary>
        /// Linear interpolation between the two samples around the time; before the first sample
        /// the first is returned and after the last the last.
        /// </summary>
        public PRIBEVIO.BallPosition GetAtTime(double seconds)
        {
            PRIBEVIO.BallPosition[] points = trajectory;
            if (points == null || points.Length == 0)
            {
                return new PRIBEVIO.BallPosition();
            }
            if (seconds <= points[0].Time_seconds)
            {
                return points[0];
            }
            for (int i = 1; i < points.Length; i++)
            {
                if (points[i].Time_seconds >= seconds)
                {
                    double span = points[i].Time_seconds - points[i - 1].Time_seconds;
                    double f = span > 0 ? (seconds - points[i - 1].Time_seconds) / span : 1.0;
                    return points[i] * f + points[i - 1] * (1 - f);
                }
            }
            return points[points.Length - 1];
        }

        public PRIBEVIO.BallPosition GetPeakPosition()
        {
            return apex ?? new PRIBEVIO.BallPosition();
        }

        /// <summary>Horizontal distance from the origin to the landing sample, 0 before landing.</summary>
        public double GetCarry()
        {
            if (landing == null)
            {
                return 0;
            }
            return Math.Sqrt(landing.Z_meters * landing.Z_meters + landing.X_meters * landing.X_meters);
        }
    }

    abstract class TrajectoryBase : TrajectorySolver
    {
        protected TrajectoryBase(SimulationSettings settings, BallProperties ballProperties) : base(settings, ballProperties)
        {
        }
    }
}
