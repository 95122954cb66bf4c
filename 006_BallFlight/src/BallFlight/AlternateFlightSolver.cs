// The flight model for the balls that are not golf balls. A point mass under gravity, drag and
// Magnus lift, integrated in SI units in 0.01 s steps with the ball's own drag and lift
// coefficients, wind taken from the settings.
using System;

namespace BallFlight
{
    class AlternateFlightSolver : TrajectoryBase
    {
        private const double Step = 0.01;

        internal AlternateFlightSolver(SimulationSettings settings, BallProperties ball) : base(settings, ball)
        {
        }

        protected override double DragCoefficient(double spinFactor, double speed)
        {
            // Base drag plus a spin term; e.g. coefficient 0.5, exponent 2 and spinFactor 0.1 add
            // 0.005.
            return Ball().DragBase * Ball().DragScale + Ball().DragPowerCoefficient * Math.Pow(spinFactor, Ball().DragPowerExponent);
        }

        protected override double LiftCoefficient(double spinFactor)
        {
            // Lift grows linearly with spinFactor, and the whole sum is scaled by SpinScale.
            return Ball().SpinScale * (Ball().SpinBase + Ball().SpinQuadraticCoefficient * spinFactor);
        }

        internal override PRIBEVIO.BallPosition[] SimulateLaunch(PRIBEVIO.BallLaunch launch, int pointCount, double minimumHeight)
        {
            this.pointCount = pointCount;
            this.minimumHeight = minimumHeight;
            // Samples are 0.01 s apart, so n points span (n - 1) × 0.01 s; e.g. 600 points reach
            // 5.99 s.
            int maxPoints = Math.Min(pointCount, TrajectorySimulator.MaxTrajectoryPoints);
            var points = new System.Collections.Generic.List<PRIBEVIO.BallPosition>();

            double radius = Ball().Diameter / 2.0;
            double area = Math.PI * radius * radius;
            double density = AirDensityKilogramsPerCubicMeter();
            // 1 mph is exactly 0.44704 m/s; 100 mph becomes 44.704 m/s.
            double speed = launch.BallSpeedMPH * 0.44704;
            double elevation = launch.LaunchAngleDeg * Math.PI / 180.0;
            double azimuth = launch.AzimuthDeg * Math.PI / 180.0;
            // Z forward, X sideways, Y up.
            Vector4 velocity = new Vector4(speed * Math.Cos(elevation) * Math.Sin(azimuth), speed * Math.Sin(elevation), speed * Math.Cos(elevation) * Math.Cos(azimuth));
            // Millimetres to metres; 150 mm becomes 0.15 m.
            Vector4 position = new Vector4(launch.WorldStartXmm / 1000.0, launch.WorldStartYmm / 1000.0, launch.WorldStartZmm / 1000.0);
            // Wind is the air's own velocity on the same axes: 0° blows along +Z, 90° along +X.
            double windDir = environment.WindDirection() * Math.PI / 180.0;
            Vector4 wind = new Vector4(environment.WindSpeed() * Math.Sin(windDir), 0.0, environment.WindSpeed() * Math.Cos(windDir));
            // Back spin about -X lifts a ball moving along +Z; side spin about Y curves it.
            Vector4 spinAxis = new Vector4(-launch.BackSpinRPM, launch.SideSpinRPM, 0.0);
            double spinRpm = spinAxis.Length();
            // rpm to rad/s: 3000 rpm × π/30 ≈ 314.2 rad/s.
            double omega = spinRpm * Math.PI / 30.0;
            Vector4 gravity = new Vector4(0.0, -9.80665, 0.0);

            for (int i = 0; i < maxPoints; i++)
            {
                double t = i * Step;
                var sample = new PRIBEVIO.BallPosition
                {
                    Time_seconds = t,
                    X_meters = position.X,
                    Y_meters = position.Y,
                    Z_meters = position.Z,
                    Vx_mps = velocity.X,
                    Vy_mps = velocity.Y,
                    Vz_mps = velocity.Z,
                    Spin_revminute = (ushort)Math.Min(spinRpm * Math.Exp(-t / Ball().ScaleHeight), ushort.MaxValue),
                    Index = i
                };
                points.Add(sample);
                // Each upward-to-downward crossing overwrites apex, so the last one is kept.
                if (i > 1 && sample.Vy_mps <= 0.0 && points[i - 1].Vy_mps >= 0.0)
                {
                    apex = sample;
                }
                // Only the first descent through ground level is kept as landing.
                if (landing == null && i > 0 && sample.Y_meters <= 0.0 && sample.Vy_mps < 0.0)
                {
                    landing = sample;
                }
                // The sample at or below minimumHeight is kept before stopping; the first sample
                // never stops the run.
                if (i > 0 && sample.Y_meters <= minimumHeight)
                {
                    break;
                }

                Vector4 relative = velocity - wind;
                double relSpeed = relative.Length();
                // With no air speed, drag and lift have no direction and spinFactor would divide
                // by zero, so only gravity acts.
                if (relSpeed <= 0.0)
                {
                    velocity = velocity + gravity * Step;
                    position = position + velocity * Step;
                    continue;
                }
                double currentOmega = omega * Math.Exp(-t / Ball().ScaleHeight);
                // The floor keeps Math.Pow finite when spin is zero and DragPowerExponent is
                // negative.
                double spinFactor = Math.Max(currentOmega * radius / relSpeed, 1e-6);
                // Dynamic pressure times area: 1.2 kg/m³ at 40 m/s on 0.0014 m² gives about 1.34
                // N.
                double q = 0.5 * density * relSpeed * relSpeed * area;
                Vector4 drag = relative.Normalized() * (-DragCoefficient(spinFactor, relSpeed) * q);
                Vector4 lift = new Vector4();
                if (spinRpm > 0.0)
                {
                    Vector4 liftDirection = spinAxis.Normalized().Cross(relative.Normalized());
                    lift = liftDirection * (LiftCoefficient(spinFactor) * q);
                }
                Vector4 acceleration = (drag + lift) / Ball().Mass + gravity;
                velocity = velocity + acceleration * Step;
                // Position moves with the already updated velocity.
                position = position + velocity * Step;
            }
            trajectory = points.ToArray();
            return trajectory;
        }
    }
}
