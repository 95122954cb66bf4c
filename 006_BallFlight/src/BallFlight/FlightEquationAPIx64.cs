/*
 * Simulates a ball's flight from launch speed, angles and spin, integrating a seven-value state in
 * feet with fourth-order Runge-Kutta steps and storing each step as a metric trajectory point
 * turned by the launch azimuth. SimulateLaunch runs on the caller's thread and SimulateAsync on a
 * new thread; each first joins the previous background thread, resets pointCount, minimumHeight,
 * launch and trajectory, then Run turns back and side spin into total spin and axis and calls
 * ComputeFlight. ComputeFlight drives RungeKuttaStep, which calls ComputeDerivatives, whose force
 * coefficients come from a BallProperties instance. When roll is included, SimulateBounceAndRoll
 * and StepGroundPhase step the ground phase and their points are appended after the flight, then
 * trajectory is trimmed to the points used.
 */
using System;

namespace BallFlight
{
    /// <summary>
    /// Inputs and output of a run live in instance fields shared across calls; the trajectory array
    /// it fills and the apex, landing, pointCount, minimumHeight and environment members it writes
    /// or reads come from TrajectoryBase.
    /// </summary>
    class TrajectorySimulator : TrajectoryBase
    {
        /// <summary>
        /// Unit conversion factors: the flight state is in feet, feet per second and pounds, while
        /// stored points are in meters, so values cross between the two systems at each read and
        /// write of a trajectory point.
        /// </summary>
        private const double FeetPerMeter = 3.2808399;
        private const double YardsPerMeter = 1.09361;
        private const double MetersPerFoot = 0.304799999536704;
        private const double MetersPerSecondPerMph = 0.44704;
        private const double MphPerMeterPerSecond = 2.2369362920544025;
        private const double RadiansPerSecondPerRpm = 0.10471975511965977;
        private const double RpmPerRadianPerSecond = 9.549296585513721;
        private const double DegreesPerRadian = 57.29577951308232;
        private const double RadiansPerDegree = 0.017453292519943295;
        private const double SquareInchesPerSquareFoot = 144.0;
        private const double GravityMetric = 9.80665;
        private const double Pi = 3.141592653589793;
        private const double GravityImperial = 32.174;
        /// <summary>
        /// Caps how many points ComputeFlight writes, whatever pointCount the caller asks for; a
        /// request of 5000 points still stops at 2000.
        /// </summary>
        internal const int MaxTrajectoryPoints = 2000;
        /// <summary>
        /// Launch position in meters that Run passes in; ComputeFlight converts it to feet and
        /// turns trajectory points about it.
        /// </summary>
        private const double StartX = 0.0;
        /// <summary>
        /// Pressure fed to the AirDensity property together with gasConstant and
        /// temperatureRankine.
        /// </summary>
        private const double SeaLevelPressure = 2116.224;
        /// <summary>
        /// Seconds per flight step; a point's time is its index times this, so index 150 is stored
        /// at 1.5 s.
        /// </summary>
        internal const double TimeStep = 0.01;
        private const double StartY = 0.0;
        private const double StartZ = 0.0;

        /// <summary>
        /// Launch read by Run; SimulateLaunch or SimulateAsync set it just before Run starts.
        /// </summary>
        private PRIBEVIO.BallLaunch launch;

        /// <summary>
        /// In ft/s², matching the feet-based state; ComputeDerivatives divides it by mass and speed
        /// to turn forces in pounds into accelerations.
        /// </summary>
        private double gravity = GravityImperial;

        /// <summary>
        /// Ball mass in kilograms converted to pounds; 0.04592619 kg gives about 0.1012 lb.
        /// </summary>
        private double MassPounds
        {
            get { return base.Ball().Mass * 2.20462; }
        }

        /// <summary>
        /// Frontal area in square feet, π d²/4, with the diameter converted from meters; a 0.042672
        /// m ball is 0.14 ft across, giving about 0.01539 ft².
        /// </summary>
        private double CrossSectionArea
        {
            get
            {
                double diameterFeet = base.Ball().Diameter * FeetPerMeter;
                return Pi * (diameterFeet * diameterFeet) / 4.0;
            }
        }

        /// <summary>
        /// Solid-sphere inertia 0.4 m r² in SI units, with diameter²/4 standing for r²; for the
        /// golf-ball entry it is about 8.36e-6 kg·m². StepGroundPhase divides its spin torque by
        /// this.
        /// </summary>
        private double MomentOfInertia
        {
            get { return 0.4 * base.Ball().Mass * base.Ball().Diameter * base.Ball().Diameter / 4.0; }
        }

        /// <summary>
        /// Ideal-gas density p / (R T) from the pressure, gas constant and temperature fields:
        /// 2116.224 / (53.34 × 540) ≈ 0.0735.
        /// </summary>
        private double AirDensity
        {
            get { return SeaLevelPressure / (this.gasConstant * this.temperatureRankine); }
        }

        /// <summary>
        /// Count of state values; arrays get one extra slot because indices 1 to 7 are used and
        /// index 0 stays 0.
        /// </summary>
        private int stateSize = 7;

        /// <summary>
        /// DragCoefficient combines this with a diameter in feet and a speed in ft/s to form its
        /// Reynolds-number term.
        /// </summary>
        private double kinematicViscosity = 0.000156;

        private double temperatureRankine = 540.0;

        private double gasConstant = 53.34;

        /// <summary>
        /// Index of the next trajectory slot during a run, -1 before any run; volatile, so a thread
        /// reading it gets the value a background Run last wrote rather than a cached copy.
        /// </summary>
        private volatile int currentIndex = -1;

        /// <summary>
        /// The thread of the last SimulateAsync. A new simulation waits for it to end, because
        /// both would share launch, pointCount, trajectory and currentIndex.
        /// </summary>
        private System.Threading.Thread backgroundRun;

        internal TrajectorySimulator(SimulationSettings settings, BallProperties ball) : base(settings, ball)
        {
        }

        /// <summary>
        /// Converts the base class density from kg/m³ to lb/ft³ for the feet-based flight
        /// equations; 1.225 kg/m³ becomes about 0.0765 lb/ft³.
        /// </summary>
        private double AirDensityPoundsPerCubicFoot()
        {
            return base.AirDensityKilogramsPerCubicMeter() * 0.062427961;
        }

        /// <summary>
        /// Turns a vector about the vertical axis by angleDeg, mixing forward and side while up
        /// stays as it is. The originals are copied first because forward is overwritten before
        /// side is computed from it. With angleDeg 90, forward 1 and side 0 become forward 0 and
        /// side 1.
        /// </summary>
        private void RotateAboutVertical(double angleDeg, ref double forward, ref double up, ref double side)
        {
            double angle = angleDeg * Pi / 180.0;
            double originalForward = forward;
            double originalUp = up;
            double originalSide = side;
            forward = originalForward * Math.Cos(angle) - originalSide * Math.Sin(angle);
            up = originalUp;
            side = originalForward * Math.Sin(angle) + originalSide * Math.Cos(angle);
        }

        /// <summary>
        /// Runs one flight from launch values into trajectory and returns carry and total through
        /// ref. State indices 1 to 3 hold forward, up and side velocity in ft/s, 4 to 6 forward, up
        /// and side position in feet, and 7 the distance travelled through the air. Points are
        /// stored in meters with X as side, Y as up and Z as forward. The method returns true in
        /// every path shown. pointCount must be at least 2, since indices 0 and 1 are written
        /// before any bound check.
        /// </summary>
        private bool ComputeFlight(double startX, double startY, double startZ, double ballSpeedMph, double launchAngleDeg, double azimuthDeg, double spinRpm, double spinAxisDeg, bool includeRoll, ref double carry, ref double total)
        {
            carry = 0.0;
            total = 0.0;
            // The smaller of pointCount and MaxTrajectoryPoints bounds every index written below.
            int maxPoints = (this.pointCount > MaxTrajectoryPoints) ? MaxTrajectoryPoints : this.pointCount;
            int usedPoints = 0;
            // Spin is clamped to at least 1 rpm, so surfaceSpeed and spinFactor stay above zero
            // and the Math.Log calls in DragCoefficient and LiftCoefficient stay defined; a spin
            // of 0 runs as 1 rpm.
            spinRpm = ((spinRpm < 1.0) ? 1.0 : spinRpm);
            double[] state = new double[this.stateSize + 1];
            double[] previousState = new double[this.stateSize + 1];
            for (int i = 0; i < state.Length; i++)
            {
                state[i] = 0.0;
                previousState[i] = 0.0;
            }
            double currentTime = 0.0;
            double previousTime = 0.0;
            double currentHeight = 0.0;
            double previousHeight = 0.0;
            double lastStepTime = 0.0;
            // Wind in ft/s split by its direction in degrees; 5 m/s at 0 degrees gives windX ≈
            // 16.4 and windZ 0, which ComputeDerivatives subtracts from forward and side velocity.
            double windX = this.environment.WindSpeed() * Math.Cos(this.environment.WindDirection() * Pi / 180.0) * FeetPerMeter;
            double windZ = this.environment.WindSpeed() * Math.Sin(this.environment.WindDirection() * Pi / 180.0) * FeetPerMeter;
            // The radius doubled, so this is the diameter in feet.
            double diameterFeet = base.Ball().Diameter / 2.0 * 2.0 * FeetPerMeter;
            double revolutionsPerSecond = spinRpm / 60.0;
            // Speed of the ball's surface from spin: π d times revolutions per second. With d =
            // 0.14 ft and 3000 rpm (50 rev/s) it is about 22.0 ft/s.
            double surfaceSpeed = Pi * diameterFeet * revolutionsPerSecond;
            double spinAxisSin = Math.Sin(spinAxisDeg * Pi / 180.0);
            double spinAxisCos = Math.Cos(spinAxisDeg * Pi / 180.0);
            // 88/60 turns mph into ft/s; 100 mph gives about 146.67 ft/s, split by launch angle
            // into forward state[1] and up state[2].
            double speedFeetPerSecond = ballSpeedMph * 88.0 / 60.0;
            state[1] = speedFeetPerSecond * Math.Cos(launchAngleDeg * Pi / 180.0);
            state[2] = speedFeetPerSecond * Math.Sin(launchAngleDeg * Pi / 180.0);
            state[3] = 0.0;
            double startXFeet = startX * FeetPerMeter;
            double startYFeet = startY * FeetPerMeter;
            double startZFeet = startZ * FeetPerMeter;
            // Position order is forward, up, side, so startZ goes to forward and startX to side.
            state[4] = startZFeet;
            state[5] = startYFeet;
            state[6] = startXFeet;
            state[7] = 0.0;
            // state[7] is 0 here, so the starting spin equals spinRpm; it decays exponentially as
            // state[7] grows.
            double currentSpin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Ball().Diameter / 2.0));
            double elapsedTime = 0.0;

            // Point 0 stores the start position and the launch velocity turned by azimuth; every
            // later point is written by the loop at the index it reaches.
            this.currentIndex = 0;
            this.trajectory[this.currentIndex].Time_seconds = elapsedTime;
            this.trajectory[this.currentIndex].X_meters = MetersPerFoot * state[6];
            this.trajectory[this.currentIndex].Y_meters = MetersPerFoot * state[5];
            this.trajectory[this.currentIndex].Z_meters = MetersPerFoot * state[4];
            double velocitySide = state[3];
            double velocityUp = state[2];
            double velocityForward = state[1];
            this.RotateAboutVertical(azimuthDeg, ref velocityForward, ref velocityUp, ref velocitySide);
            this.trajectory[this.currentIndex].Vx_mps = velocitySide * MetersPerFoot;
            this.trajectory[this.currentIndex].Vy_mps = velocityUp * MetersPerFoot;
            this.trajectory[this.currentIndex].Vz_mps = velocityForward * MetersPerFoot;
            // The cast drops the fraction, so 2999.7 rpm is stored as 2999.
            this.trajectory[this.currentIndex].Spin_revminute = (ushort)currentSpin;
            this.trajectory[this.currentIndex].Index = this.currentIndex;
            this.currentIndex++;
            bool landed = false;
            bool running = true;
            // Density is read once per flight, so every step uses the same air.
            double airDensity = this.AirDensityPoundsPerCubicFoot();
            while (running)
            {
                // Time comes from the index rather than a running sum, so rounding does not build
                // up; the state this step produces is stored at this time.
                elapsedTime = (double)this.currentIndex * TimeStep;
                // The previous and current (time, height) pairs, and the state copied below, are
                // kept for the ground refinement after the loop.
                previousTime = currentTime;
                currentTime = elapsedTime;
                previousHeight = currentHeight;
                currentHeight = state[5];
                lastStepTime = elapsedTime;
                // Saves the state before the step so the roll branch can redo the last step with a
                // shorter time from here.
                for (int i = 0; i < state.Length; i++)
                {
                    previousState[i] = state[i];
                }
                this.RungeKuttaStep(this.CrossSectionArea, airDensity, surfaceSpeed, base.Ball().ScaleHeight, this.MassPounds, spinAxisSin, spinAxisCos, windX, windZ, TimeStep, elapsedTime, ref state);
                // Spin decays with the air path length state[7] as spinRpm · exp(−2e-5 · s / r),
                // with r the ball radius in meters.
                currentSpin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Ball().Diameter / 2.0));
                // Positions are turned about the start point: offset from it, rotate by azimuth,
                // then add it back. With a zero start this is a plain rotation.
                double offsetForward = state[4] - startZFeet;
                double offsetUp = state[5] - startYFeet;
                double offsetSide = state[6] - startXFeet;
                this.RotateAboutVertical(azimuthDeg, ref offsetForward, ref offsetUp, ref offsetSide);
                offsetForward += startZFeet;
                offsetUp += startYFeet;
                offsetSide += startXFeet;
                this.trajectory[this.currentIndex].Time_seconds = elapsedTime;
                this.trajectory[this.currentIndex].X_meters = MetersPerFoot * offsetSide;
                this.trajectory[this.currentIndex].Y_meters = MetersPerFoot * offsetUp;
                this.trajectory[this.currentIndex].Z_meters = MetersPerFoot * offsetForward;
                velocitySide = state[3];
                velocityUp = state[2];
                velocityForward = state[1];
                this.RotateAboutVertical(azimuthDeg, ref velocityForward, ref velocityUp, ref velocitySide);
                this.trajectory[this.currentIndex].Vx_mps = velocitySide * MetersPerFoot;
                this.trajectory[this.currentIndex].Vy_mps = velocityUp * MetersPerFoot;
                this.trajectory[this.currentIndex].Vz_mps = velocityForward * MetersPerFoot;
                this.trajectory[this.currentIndex].Index = this.currentIndex;
                // The apex is where vertical velocity turns from 0 or more to 0 or less. apex is
                // overwritten each time this holds, and this call leaves it unchanged when
                // vertical velocity never passes through zero after index 1.
                if (this.currentIndex > 1 && this.trajectory[this.currentIndex].Vy_mps <= 0.0 && this.trajectory[this.currentIndex - 1].Vy_mps >= 0.0)
                {
                    this.apex = this.trajectory[this.currentIndex];
                }
                this.trajectory[this.currentIndex].Spin_revminute = (ushort)currentSpin;
                PRIBEVIO.BallPosition ballPosition = this.trajectory[this.currentIndex];
                // Landing is the first point at or below height 0 while descending. Carry is its
                // horizontal distance from the origin in meters; Z 200 and X 10 give about 200.25.
                // total starts equal to carry and changes only if roll is added.
                if (!landed && ballPosition.Y_meters <= 0.0 && ballPosition.Vy_mps < 0.0)
                {
                    carry = Math.Sqrt(ballPosition.Z_meters * ballPosition.Z_meters + ballPosition.X_meters * ballPosition.X_meters);
                    total = carry;
                    landed = true;
                    this.landing = ballPosition;
                }
                // The index moves past the stored point before the stop test, so the point that
                // ends the loop is kept.
                this.currentIndex++;
                // With roll, flight goes on while upward velocity or height in feet is still
                // positive and the cap is not reached; without roll, it stops once height in
                // meters falls to minimumHeight or below, or at the cap.
                if (includeRoll)
                {
                    running = ((state[2] > 0.0 || state[5] > 0.0) && this.currentIndex < maxPoints);
                }
                else
                {
                    running = (this.currentIndex < maxPoints && ballPosition.Y_meters > this.minimumHeight);
                }
            }
            // Flight-only runs keep every point written up to currentIndex; the roll branch
            // replaces this count.
            usedPoints = this.currentIndex;
            // Roll is added only when the flight ended with room left below the cap.
            if (includeRoll && this.currentIndex < maxPoints)
            {
                // The three (time, height) samples fix a parabola h(t) = constantTerm +
                // linearTerm·t + quadraticTerm·t², solved by Cramer's rule; when the sample times
                // make the denominator zero, the refinement is skipped and the state stays as the
                // loop left it.
                double finalTime = elapsedTime;
                double finalHeight = state[5];
                double denominator = (previousTime - currentTime) * (currentTime * currentTime - finalTime * finalTime) - (currentTime - finalTime) * (previousTime * previousTime - currentTime * currentTime);
                if (denominator != 0.0)
                {
                    double linearTerm = ((previousHeight - currentHeight) * (currentTime * currentTime - finalTime * finalTime) - (currentHeight - finalHeight) * (previousTime * previousTime - currentTime * currentTime)) / denominator;
                    double quadraticTerm = ((currentHeight - finalHeight) * (previousTime - currentTime) - (previousHeight - currentHeight) * (currentTime - finalTime)) / denominator;
                    double constantTerm = state[5] - linearTerm * elapsedTime - quadraticTerm * elapsedTime * elapsedTime;
                    elapsedTime = lastStepTime;
                    // deltaTime is the parabola's root, written as −2c / (b − √(b² − 4ac)), less
                    // the last step's time, so it is how far past that step's start the height
                    // reaches zero. The state is reset to before the last step and advanced by
                    // deltaTime alone.
                    double deltaTime = -2.0 * constantTerm / (linearTerm - Math.Sqrt(linearTerm * linearTerm - 4.0 * constantTerm * quadraticTerm)) - elapsedTime;
                    for (int i = 1; i <= 7; i++)
                    {
                        state[i] = previousState[i];
                    }
                    this.RungeKuttaStep(this.CrossSectionArea, airDensity, surfaceSpeed, base.Ball().ScaleHeight, this.MassPounds, spinAxisSin, spinAxisCos, windX, windZ, deltaTime, elapsedTime, ref state);
                }
                // Landing values after any refinement; position is turned by azimuth for the
                // stored point and carries the landing spin.
                double landingSpin = spinRpm * Math.Exp(-2.0 * Math.Pow(10.0, -5.0) * state[7] / (base.Ball().Diameter / 2.0));
                double landingForward = state[4];
                double landingUp = state[5];
                double landingSide = state[6];
                this.RotateAboutVertical(azimuthDeg, ref landingForward, ref landingUp, ref landingSide);
                this.trajectory[this.currentIndex].Time_seconds = elapsedTime;
                this.trajectory[this.currentIndex].X_meters = MetersPerFoot * landingSide;
                this.trajectory[this.currentIndex].Y_meters = MetersPerFoot * landingUp;
                this.trajectory[this.currentIndex].Z_meters = MetersPerFoot * landingForward;
                this.trajectory[this.currentIndex].Spin_revminute = (ushort)landingSpin;
                this.trajectory[this.currentIndex].Vx_mps = state[3] * MetersPerFoot;
                this.trajectory[this.currentIndex].Vy_mps = state[2] * MetersPerFoot;
                this.trajectory[this.currentIndex].Vz_mps = state[1] * MetersPerFoot;
                this.trajectory[this.currentIndex].Index = this.currentIndex;
                this.currentIndex++;
                // Carry becomes the forward distance in meters from state[4], replacing the
                // landing distance found in the loop.
                carry = MetersPerFoot * state[4];
                // Hands the landing state to the ground phase: position in meters and spin about
                // the third axis converted from rpm to rad/s. models 99 and 1 select coefficient
                // set 99 and spin model 1 in StepGroundPhase, atmosphere holds humidity, pressure
                // and temperature in that order, and wind is zero.
                Vector4 position = new Vector4(state[4], state[5], state[6], 0.0) * MetersPerFoot;
                Vector4 velocity = new Vector4(state[1], state[2], state[3], 0.0) * 0.44704;
                Vector4 spin = new Vector4(0.0, 0.0, landingSpin, 0.0) * RadiansPerSecondPerRpm;
                Vector4 models = new Vector4(99.0, 1.0, 0.0, 0.0);
                Vector4 atmosphere = new Vector4(50.0, 30.0, 72.0, 0.0);
                Vector4 wind = new Vector4(0.0, 0.0, 0.0, 0.0);
                // Returns how many ground points were written; they start at trajectory index 0,
                // over the earliest flight points.
                int rollPoints = this.SimulateBounceAndRoll(ref elapsedTime, ref position, ref velocity, ref spin, ref models, ref atmosphere, ref wind, true, maxPoints, 0);
                int rollIndex = 0;
                // Copies the ground points from the front of trajectory into the free slots after
                // the landing point, turning each by azimuth and stopping at the point cap.
                while (this.currentIndex < maxPoints && rollIndex < rollPoints)
                {
                    landingForward = this.trajectory[rollIndex].X_meters;
                    landingUp = this.trajectory[rollIndex].Y_meters;
                    landingSide = this.trajectory[rollIndex].Z_meters;
                    this.RotateAboutVertical(azimuthDeg, ref landingForward, ref landingUp, ref landingSide);
                    this.trajectory[this.currentIndex].Time_seconds = this.trajectory[rollIndex].Time_seconds;
                    this.trajectory[this.currentIndex].X_meters = landingSide;
                    this.trajectory[this.currentIndex].Y_meters = landingUp;
                    this.trajectory[this.currentIndex].Z_meters = landingForward;
                    this.trajectory[this.currentIndex].Index = this.currentIndex;
                    this.currentIndex++;
                    rollIndex++;
                }
                // total is the X value of the last point written; both distances are then set to 0
                // if outside 0 to 500 m, so a carry of 612 m is reported as 0.
                total = this.trajectory[this.currentIndex - 1].X_meters;
                if (carry < 0.0 || carry > 500.0)
                {
                    carry = 0.0;
                }
                if (total < 0.0 || total > 500.0)
                {
                    total = 0.0;
                }
                usedPoints = this.currentIndex;
            }
            // Trims trajectory to the used points and replaces the field, so after a run
            // trajectory.Length equals the number of points written.
            PRIBEVIO.BallPosition[] result = new PRIBEVIO.BallPosition[usedPoints];
            for (int i = 0; i < usedPoints; i++)
            {
                result[i] = this.trajectory[i];
            }
            this.trajectory = result;
            return true;
        }

        /// <summary>
        /// One classic fourth-order Runge-Kutta step of size step from time: slopes at the start,
        /// twice at the midpoint and at the end, combined with weights 1, 2, 2, 1 over 6. The
        /// derivatives array is reused for each evaluation and midState holds each trial state, so
        /// state itself changes only in the final loop. Index 0 is never touched.
        /// </summary>
        private void RungeKuttaStep(double area, double airDensity, double surfaceSpeed, double scaleHeight, double massPounds, double spinAxisSin, double spinAxisCos, double windX, double windZ, double step, double time, ref double[] state)
        {
            double[] k1 = new double[this.stateSize + 1];
            double[] k2 = new double[this.stateSize + 1];
            double[] k3 = new double[this.stateSize + 1];
            double[] k4 = new double[this.stateSize + 1];
            double[] derivatives = new double[this.stateSize + 1];
            double[] midState = new double[this.stateSize + 1];
            this.ComputeDerivatives(area, airDensity, surfaceSpeed, scaleHeight, massPounds, spinAxisSin, spinAxisCos, windX, windZ, time, ref state, ref derivatives);
            for (int i = 1; i <= this.stateSize; i++)
            {
                k1[i] = step * derivatives[i];
                midState[i] = state[i] + 0.5 * k1[i];
            }
            this.ComputeDerivatives(area, airDensity, surfaceSpeed, scaleHeight, massPounds, spinAxisSin, spinAxisCos, windX, windZ, time + 0.5 * step, ref midState, ref derivatives);
            for (int i = 1; i <= this.stateSize; i++)
            {
                k2[i] = step * derivatives[i];
                midState[i] = state[i] + 0.5 * k2[i];
            }
            this.ComputeDerivatives(area, airDensity, surfaceSpeed, scaleHeight, massPounds, spinAxisSin, spinAxisCos, windX, windZ, time + 0.5 * step, ref midState, ref derivatives);
            for (int i = 1; i <= this.stateSize; i++)
            {
                k3[i] = step * derivatives[i];
                // The last trial state takes a full k3 step, for the end-point slope.
                midState[i] = state[i] + k3[i];
            }
            this.ComputeDerivatives(area, airDensity, surfaceSpeed, scaleHeight, massPounds, spinAxisSin, spinAxisCos, windX, windZ, time + step, ref midState, ref derivatives);
            for (int i = 1; i <= this.stateSize; i++)
            {
                k4[i] = step * derivatives[i];
                state[i] += (k1[i] + 2.0 * (k2[i] + k3[i]) + k4[i]) / 6.0;
            }
        }

        /// <summary>
        /// Fills derivatives for the seven-value state: accelerations at 1 to 3, position rates at
        /// 4 to 6 taken from the ground velocities, and 7 growing at the air-relative speed, so
        /// state[7] builds up path length through the air. Wind enters the force terms only through
        /// the relative velocity.
        /// </summary>
        private void ComputeDerivatives(double area, double airDensity, double surfaceSpeed, double scaleHeight, double massPounds, double spinAxisSin, double spinAxisCos, double windX, double windZ, double time, ref double[] state, ref double[] derivatives)
        {
            double relativeVx = state[1] - windX;
            double vy = state[2];
            double relativeVz = state[3] - windZ;
            double speed = Math.Sqrt(relativeVx * relativeVx + vy * vy + relativeVz * relativeVz);
            // Gravity over mass turns a force in pounds into ft/s², and the division by speed lets
            // the relative velocity components below act as a unit direction.
            double forceScale = this.gravity / (massPounds * speed);
            // Spin ratio with surface speed decaying as exp(−time / scaleHeight); at time 0, 22
            // ft/s surface speed over 146.67 ft/s gives about 0.15.
            double spinFactor = surfaceSpeed * Math.Exp(-time / scaleHeight) / speed;
            double dynamicPressure = this.DynamicPressure(airDensity, speed);
            // axialForce, built from LiftCoefficient, acts against the relative velocity in each
            // component; crossForce, built from DragCoefficient, acts across it through the
            // spin-axis sine and cosine. Both are in pounds: coefficient times dynamic pressure
            // times area.
            double axialForce = this.LiftCoefficient(spinFactor) * dynamicPressure * area;
            double crossForce = this.DragCoefficient(spinFactor, speed) * dynamicPressure * area;
            derivatives[1] = forceScale * (-axialForce * relativeVx + crossForce * (relativeVz * spinAxisSin - vy * spinAxisCos));
            // Vertical gravity uses the constant GravityImperial, so changing the gravity field
            // affects forceScale only.
            derivatives[2] = -GravityImperial - forceScale * (axialForce * vy - crossForce * relativeVx * spinAxisCos);
            derivatives[3] = forceScale * (-axialForce * relativeVz - crossForce * relativeVx * spinAxisSin);
            derivatives[4] = state[1];
            derivatives[5] = state[2];
            derivatives[6] = state[3];
            derivatives[7] = speed;
        }

        /// <summary>
        /// Starts one ground contact from the current state and steps it until height drops below
        /// zero, time reaches 20 s or pointIndex reaches maxPoints. The only return is when
        /// pointIndex reaches maxPoints; otherwise it calls itself for another contact, carrying
        /// time, position, velocity and spin forward through ref. The return value is the number of
        /// points written from index 0.
        /// </summary>
        private int SimulateBounceAndRoll(ref double time, ref Vector4 position, ref Vector4 velocity, ref Vector4 spin, ref Vector4 models, ref Vector4 atmosphere, ref Vector4 wind, bool useImpactAngle, int maxPoints, int pointIndex = 0)
        {
            double step = 0.01;
            double impactAngle = 0.0;
            double restitution = 0.0;
            // The incoming velocity is replaced by a vertical-only vector with the vertical part
            // reversed and halved; −10 leaves +5.
            Vector4 reflected = new Vector4(0.0, -velocity.Component(1) * 0.5, 0.0, 0.0);
            Vector4 zero = new Vector4(0.0, 0.0, 0.0, 0.0);
            velocity = reflected + zero;
            if (useImpactAngle)
            {
                velocity = reflected + zero;
                // Impact angle and restitution depend on the speed split by an angle from
                // Math.Atan. zero has length 0, so for a positive vertical part the Atan argument
                // is infinite and the angle is π/2; the cosine is then near 0, giving 26.7 − 22.5
                // = 4.2 degrees, and restitution is 0.24 − 0.003 × (speed − 54.5), so a speed of 5
                // gives 0.3885.
                impactAngle = RadiansPerDegree * (26.7 + 0.3 * (velocity.Length() * Math.Cos(Math.Atan(velocity.Component(1) / zero.Length())) - 75.0));
                restitution = 0.24 - 0.003 * (velocity.Length() * Math.Sin(Math.Atan(velocity.Component(1) / zero.Length())) - 54.5);
            }
            else
            {
                // A fixed angle of 0.3839724354387525 radians, which is 22 degrees.
                impactAngle = 0.3839724354387525;
                restitution = 0.24 - 0.003 * (velocity.Length() * Math.Sin(Math.Atan(velocity.Component(1) / zero.Length())) - 54.5);
            }
            // Heading from the ratio of the third to the first velocity component; impactRotation
            // turns about the third axis by impactAngle and headingRotation about the vertical by
            // heading.
            double heading = Math.Atan(velocity.Component(2) / velocity.Component(0));
            Matrix4 impactRotation = new Matrix4(new Vector4(Math.Cos(impactAngle), Math.Sin(impactAngle), 0.0, 0.0), new Vector4(-Math.Sin(impactAngle), Math.Cos(impactAngle), 0.0, 0.0), new Vector4(0.0, 0.0, 1.0, 0.0), null);
            Matrix4 headingRotation = new Matrix4(new Vector4(Math.Cos(heading), 0.0, Math.Sin(heading), 0.0), new Vector4(0.0, 1.0, 0.0, 0.0), new Vector4(-Math.Sin(heading), 0.0, Math.Cos(heading), 0.0), null);
            // Both rotations are orthonormal, so each transpose is its inverse; applying both
            // inverses puts velocity in the frame of the two rotations.
            Matrix4 impactInverse = impactRotation.Transpose();
            Matrix4 headingInverse = headingRotation.Transpose();
            Vector4 localVelocity = impactInverse * headingInverse * velocity;
            // Contact response in that frame: the first part mixes 5/7 of the incoming first part
            // with −2/7 of radius times spin about the third axis, and the second part is the
            // incoming second part times −restitution. With no spin and an incoming first part of
            // 10, the result is about 7.14.
            Vector4 bouncedVelocity = new Vector4(-0.2857142857142857 * (base.Ball().Diameter / 2.0) * spin.Component(2) + 0.7142857142857143 * localVelocity.Component(0), -restitution * localVelocity.Component(1), 0.0, 0.0);
            Matrix4 combinedRotation = headingRotation * impactRotation;
            velocity = combinedRotation * bouncedVelocity;
            // After the bounce, spin is set to −v / r about the third axis and turned back into
            // the world frame; 7.14 on a 0.021336 m radius gives about −335 rad/s.
            Vector4 localSpin = new Vector4(0.0, 0.0, -velocity.Component(0) / (base.Ball().Diameter / 2.0), 0.0);
            spin = combinedRotation * localSpin;
            // Height is reset to exactly 0, so the loop below runs at least once when time and
            // index allow it.
            position.SetComponent(1, 0.0);
            while (position.Component(1) >= 0.0 && time < 20.0 && pointIndex < maxPoints)
            {
                // StepGroundPhase writes the point at pointIndex; time and pointIndex advance
                // here, not inside it.
                this.StepGroundPhase(ref time, ref position, ref velocity, ref spin, pointIndex, ref models, ref atmosphere, ref wind, useImpactAngle);
                time += step;
                pointIndex++;
            }
            if (pointIndex >= maxPoints)
            {
                return pointIndex;
            }
            return this.SimulateBounceAndRoll(ref time, ref position, ref velocity, ref spin, ref models, ref atmosphere, ref wind, useImpactAngle, maxPoints, pointIndex);
        }

        /// <summary>
        /// Advances a ground-phase state by one explicit step of 0.005 s under gravity, drag and
        /// lift, updates spin, and stores the result at trajectory[index]. Air density and
        /// viscosity come from atmosphere as humidity, pressure and temperature, then density is
        /// converted by 14.594 / 0.3048³ and viscosity by 0.3048² into SI units.
        /// </summary>
        private void StepGroundPhase(ref double time, ref Vector4 position, ref Vector4 velocity, ref Vector4 spin, int index, ref Vector4 models, ref Vector4 atmosphere, ref Vector4 wind, bool useImpactAngle)
        {
            Vector4 gravityVector = new Vector4(0.0, -GravityMetric, 0.0, 0.0);
            double humidity = atmosphere.Component(0);
            double pressure = atmosphere.Component(1);
            double temperature = atmosphere.Component(2);
            double step = 0.005;
            double density = 0.00231 + (0.144 - 0.0002 * (temperature - 50.0)) * (pressure - 30.12) / 1800.0 - 0.005 * (temperature - 75.0) / 1000.0 - (0.01 + 0.0005 * (temperature - 50.0) * (humidity - 45.0)) / 90000.0;
            double viscosity = 232.9 * Math.Pow(temperature + 459.9, 1.5) / (temperature + 675.9) * Math.Pow(10.0, -10.0) / density * Math.Pow(0.3048, 2.0);
            density = density * 14.594 / Math.Pow(0.3048, 3.0);
            Vector4 relativeVelocity = velocity + wind;
            double relativeSpeed = relativeVelocity.Length();
            // Reynolds number 2 v r / ν and spin ratio |ω| r / v, both from the air-relative
            // velocity.
            double reynolds = 2.0 * relativeSpeed * (base.Ball().Diameter / 2.0) / viscosity;
            double spinRatio = spin.Length() * (base.Ball().Diameter / 2.0) / relativeSpeed;
            double dragCoefficient = 0.0;
            double liftCoefficient = 0.0;
            double dragSpinFactor = 0.0;
            double dragWaveAmplitude = 0.0;
            double liftFactor = 0.0;
            // models component 0 selects the coefficient set: 2 adds a Reynolds-dependent sine
            // term, and 4 and 99 are linear in spin ratio. Any other value leaves both
            // coefficients 0, so only gravity acts. With spin ratio 0.1, case 99 gives drag 0.3125
            // and lift 0.272.
            switch ((int)models.Component(0))
            {
                case 2:
                    {
                        double dragBase = 0.24;
                        dragSpinFactor = 0.18;
                        dragWaveAmplitude = 0.06;
                        liftFactor = 0.54;
                        dragCoefficient = dragBase + dragSpinFactor * spinRatio + dragWaveAmplitude * Math.Sin(Pi * (reynolds - 90000.0) / 200000.0);
                        liftCoefficient = liftFactor * Math.Pow(spinRatio, 0.4);
                        break;
                    }
                case 4:
                    dragCoefficient = 0.171 + 0.62 * spinRatio;
                    liftCoefficient = 0.083 + 0.885 * spinRatio;
                    break;
                case 99:
                    dragCoefficient = 0.2885 + 0.2402 * spinRatio;
                    liftCoefficient = 0.2524 + 0.1959 * spinRatio;
                    break;
            }
            Vector4 velocityDirection = relativeVelocity.Normalized();
            Vector4 spinDirection = spin.Normalized();
            // Lift points along spin direction × velocity direction and drag against the velocity;
            // both scale with ½ρv²πr², and dividing by mass gives accelerations, with gravity
            // added to the drag part.
            Vector4 liftDirection = spinDirection.Cross(velocityDirection);
            double speedSquared = relativeVelocity.Dot(relativeVelocity);
            Vector4 liftForce = liftDirection * liftCoefficient * 0.5 * density * speedSquared * Pi * Math.Pow(base.Ball().Diameter / 2.0, 2.0);
            Vector4 dragForce = velocityDirection * -1.0 * dragCoefficient * 0.5 * density * speedSquared * Pi * Math.Pow(base.Ball().Diameter / 2.0, 2.0);
            Vector4 liftAcceleration = liftForce / base.Ball().Mass;
            Vector4 dragAcceleration = dragForce / base.Ball().Mass + gravityVector;
            Vector4 acceleration = liftAcceleration + dragAcceleration;
            // Velocity is updated first, and the displacement uses the new velocity plus ½a·dt²;
            // the third component of the displacement is negated before it is added.
            Vector4 velocityChange = step * acceleration;
            Vector4 newVelocity = velocity + velocityChange;
            velocity = newVelocity;
            Vector4 displacement = step * velocity;
            Vector4 accelerationTerm = acceleration * 0.5 * Math.Pow(step, 2.0);
            Vector4 positionChange = displacement + accelerationTerm;
            positionChange.SetComponent(2, -positionChange.Component(2));
            position = position + positionChange;
            double spinDecay = 0.0;
            // models component 1 selects the spin update: 1 adds a torque term along the spin
            // direction, scaled by spin ratio and divided by MomentOfInertia; 2 multiplies spin by
            // exp(−2e-5 × spin ratio); any other value leaves spin as it is.
            switch ((int)models.Component(1))
            {
                case 1:
                    {
                        Vector4 currentRelativeVelocity = velocity + wind;
                        double spinTorque = -0.0125 * spinRatio * 0.5 * density * currentRelativeVelocity.Dot(currentRelativeVelocity) * Pi * Math.Pow(base.Ball().Diameter / 2.0, 2.0) * 2.0 * (base.Ball().Diameter / 2.0) / this.MomentOfInertia;
                        spin += spinTorque * step * spinDirection;
                        break;
                    }
                case 2:
                    spinDecay = 2E-05 * spinRatio;
                    spin *= Math.Exp(-spinDecay);
                    break;
            }
            // Fields are written at index, which SimulateBounceAndRoll counts from 0.
            this.trajectory[index].Time_seconds = time;
            this.trajectory[index].X_meters = 1.09361 * position.Component(0);
            this.trajectory[index].Y_meters = 1.09361 * position.Component(1);
            this.trajectory[index].Z_meters = 1.09361 * position.Component(2);
            this.trajectory[index].Vx_mps = 0.44704 * velocity.Component(0);
            this.trajectory[index].Vy_mps = 0.44704 * velocity.Component(1);
            this.trajectory[index].Vz_mps = 0.44704 * velocity.Component(2);
            this.trajectory[index].Index = index;
        }

        /// <summary>
        /// Dynamic pressure ½ρv² with ρ in lb/ft³; dividing by GravityImperial turns weight density
        /// into mass density, so the result is in lb/ft².
        /// </summary>
        private double DynamicPressure(double airDensity, double speed)
        {
            return 0.5 * airDensity * speed * speed / GravityImperial;
        }

        /// <summary>
        /// Spin ratio with surface speed decaying in time by exp(−0.5e-5 × time / r), times r, over
        /// speed.
        /// </summary>
        private double SpinFactor(double time, double surfaceSpeed, double speed)
        {
            return surfaceSpeed * Math.Exp(-0.5 * Math.Pow(10.0, -5.0) * time / (base.Ball().Diameter / 2.0)) * (base.Ball().Diameter / 2.0) / speed;
        }

        /// <summary>
        /// Drag coefficient from a log-squared Reynolds term and two spin-ratio terms, scaled by
        /// DragScale. For the golf-ball entry at 146.67 ft/s and spin ratio 0.15, the log term is
        /// about 0.0754 and the result about 0.246. spinFactor must be above zero for Math.Log and
        /// for Math.Pow with a fractional exponent.
        /// </summary>
        protected override double DragCoefficient(double spinFactor, double speed)
        {
            double reynoldsLogSquared = Math.Pow(Math.Log(base.Ball().Diameter / 2.0 * 2.0 * FeetPerMeter * speed / this.kinematicViscosity * Math.Pow(10.0, -5.0)), 2.0);
            return (base.Ball().DragBase - base.Ball().DragSlope * reynoldsLogSquared + base.Ball().DragPowerCoefficient * Math.Pow(spinFactor, base.Ball().DragPowerExponent) + base.Ball().DragLogCoefficient * Math.Log(spinFactor)) * base.Ball().DragScale;
        }

        /// <summary>
        /// For the golf-ball entry at s = 0.15 this is about 0.267; the log term adds to the result
        /// for s below 1, where ln s is negative.
        /// </summary>
        protected override double LiftCoefficient(double spinFactor)
        {
            return base.Ball().SpinScale * (base.Ball().SpinBase - base.Ball().SpinLogCoefficient * spinFactor * Math.Log(spinFactor) + base.Ball().SpinQuadraticCoefficient * spinFactor * spinFactor);
        }

        /// <summary>
        /// Reads launch, combines back and side spin into one rate and a tilt of the spin axis, and
        /// runs a flight without roll, discarding the carry and total values. Back spin 3000 and
        /// side spin 400 give about 3026.5 rpm and an axis of −7.6 degrees.
        /// </summary>
        private void Run()
        {
            double totalSpin = Math.Sqrt(Math.Pow((double)this.launch.BackSpinRPM, 2.0) + Math.Pow((double)this.launch.SideSpinRPM, 2.0));
            double spinAxis = -Math.Atan2((double)this.launch.SideSpinRPM, (double)this.launch.BackSpinRPM) * DegreesPerRadian;
            double total = 0.0;
            double carry = 0.0;
            this.ComputeFlight(StartX, StartY, StartZ, (double)this.launch.BallSpeedMPH, (double)this.launch.LaunchAngleDeg, (double)this.launch.AzimuthDeg, totalSpin, spinAxis, false, ref carry, ref total);
        }

        /// <summary>
        /// Runs a simulation on the calling thread once any background run has finished, and
        /// returns the trimmed trajectory, whose length is the number of points written. Every slot
        /// is filled with a new BallPosition first, so ComputeFlight can set fields on it.
        /// </summary>
        internal override PRIBEVIO.BallPosition[] SimulateLaunch(PRIBEVIO.BallLaunch launch, int pointCount, double minimumHeight)
        {
            // Joined first, so the background thread is not still writing the fields reset below.
            this.backgroundRun?.Join();
            this.minimumHeight = minimumHeight;
            this.pointCount = pointCount;
            this.launch = launch;
            this.trajectory = new PRIBEVIO.BallPosition[pointCount];
            for (int i = 0; i < this.pointCount; i++)
            {
                this.trajectory[i] = new PRIBEVIO.BallPosition();
            }
            this.Run();
            return this.trajectory;
        }

        /// <summary>
        /// Returns once an earlier background run has ended, and results land in trajectory when
        /// this background Run ends.
        /// </summary>
        public void SimulateAsync(PRIBEVIO.BallLaunch launch, int pointCount, double minimumHeight)
        {
            this.backgroundRun?.Join();
            this.minimumHeight = minimumHeight;
            this.pointCount = pointCount;
            this.launch = launch;
            // trajectory is replaced here, so readers see this array being filled until the new
            // thread's Run swaps in the trimmed one.
            this.trajectory = new PRIBEVIO.BallPosition[pointCount];
            for (int i = 0; i < this.pointCount; i++)
            {
                this.trajectory[i] = new PRIBEVIO.BallPosition();
            }
            this.backgroundRun = new System.Threading.Thread(new System.Threading.ThreadStart(this.Run));
            this.backgroundRun.Start();
        }
    }

    /// <summary>
    /// Holds a ball's size, mass and the coefficients of its drag and lift formulas. Diameter is in
    /// meters and Mass in kilograms, as the simulator converts them to feet and pounds. ScaleHeight
    /// divides elapsed time in the spin decay of ComputeDerivatives.
    /// </summary>
    class BallProperties
    {
        private double diameter;
        private double mass;
        private double dragBase;
        private double dragSlope;
        private double dragPowerCoefficient;
        private double dragPowerExponent;
        private double dragLogCoefficient;
        private double dragScale;
        private double spinScale;
        private double spinBase;
        private double spinLogCoefficient;
        private double spinQuadraticCoefficient;
        private double scaleHeight;

        public double Diameter { get { return this.diameter; } set { this.diameter = value; } }
        public double Mass { get { return this.mass; } set { this.mass = value; } }
        public double DragBase { get { return this.dragBase; } set { this.dragBase = value; } }
        public double DragSlope { get { return this.dragSlope; } set { this.dragSlope = value; } }
        public double DragPowerCoefficient { get { return this.dragPowerCoefficient; } set { this.dragPowerCoefficient = value; } }
        public double DragPowerExponent { get { return this.dragPowerExponent; } set { this.dragPowerExponent = value; } }
        public double DragLogCoefficient { get { return this.dragLogCoefficient; } set { this.dragLogCoefficient = value; } }
        public double DragScale { get { return this.dragScale; } set { this.dragScale = value; } }
        public double SpinScale { get { return this.spinScale; } set { this.spinScale = value; } }
        public double SpinBase { get { return this.spinBase; } set { this.spinBase = value; } }
        public double SpinLogCoefficient { get { return this.spinLogCoefficient; } set { this.spinLogCoefficient = value; } }
        public double SpinQuadraticCoefficient { get { return this.spinQuadraticCoefficient; } set { this.spinQuadraticCoefficient = value; } }
        public double ScaleHeight { get { return this.scaleHeight; } set { this.scaleHeight = value; } }

        /// <summary>
        /// Returns a new instance on each call, filled for the given ball type; unknown types get
        /// the same values as ConsumerGradeGolfball, which is also the default argument.
        /// </summary>
        public static BallProperties CreateForBallType(PRIBEVIO.BallType ballType = PRIBEVIO.BallType.ConsumerGradeGolfball)
        {
            switch (ballType)
            {
                case PRIBEVIO.BallType.ConsumerGradeGolfball:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.042672;
                        ball.Mass = 0.04592619;
                        ball.DragBase = 0.49071;
                        ball.DragSlope = 0.1208;
                        ball.DragPowerCoefficient = 0.03225;
                        ball.DragPowerExponent = 2.5;
                        ball.DragLogCoefficient = 0.1134;
                        ball.DragScale = 0.92;
                        ball.SpinScale = 1.02;
                        ball.SpinBase = 0.073029;
                        ball.SpinLogCoefficient = 0.6312;
                        ball.SpinQuadraticCoefficient = 0.3963;
                        // With ScaleHeight 20, the spin term in ComputeDerivatives keeps
                        // exp(−5/20) ≈ 0.78 of its size after 5 s.
                        ball.ScaleHeight = 20.0;
                        return ball;
                    }
                case PRIBEVIO.BallType.RangeShortFlightGolfball:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.042672;
                        ball.Mass = 0.04592619;
                        ball.DragBase = 0.340693881156895;
                        ball.DragSlope = 0.0455582210901875;
                        ball.DragPowerCoefficient = 0.0428486574291343;
                        ball.DragPowerExponent = 0.857927454279768;
                        ball.DragLogCoefficient = 0.0888921613101476;
                        ball.DragScale = 1.37107558233353;
                        ball.SpinScale = 1.51690594751715;
                        ball.SpinBase = 0.0410049761644441;
                        ball.SpinLogCoefficient = 0.48913341917657;
                        ball.SpinQuadraticCoefficient = 0.281324624723394;
                        ball.ScaleHeight = 2.7312409261226;
                        return ball;
                    }
                // The soccer entries have a larger diameter and mass; with ScaleHeight 0.584, the
                // spin term falls to exp(−1/0.584) ≈ 0.18 after one second.
                case PRIBEVIO.BallType.SoccerBall3:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.1821;
                        ball.Mass = 0.3;
                        ball.DragBase = 0.413374008750983;
                        ball.DragSlope = 0.0919086130591666;
                        ball.DragPowerCoefficient = 1.35794958843853;
                        ball.DragPowerExponent = 6.23169169099087;
                        ball.DragLogCoefficient = 0.0864279392056292;
                        ball.DragScale = 1.34381853304264;
                        ball.SpinScale = 1.25932586922526;
                        ball.SpinBase = 0.0493073896575579;
                        ball.SpinLogCoefficient = 0.383795225529718;
                        ball.SpinQuadraticCoefficient = 0.670874243455125;
                        ball.ScaleHeight = 0.584353634618872;
                        return ball;
                    }
                case PRIBEVIO.BallType.SoccerBall4:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.21;
                        ball.Mass = 0.39;
                        ball.DragBase = 0.364887462105645;
                        ball.DragSlope = 0.0455582210901875;
                        ball.DragPowerCoefficient = 0.0464524479767662;
                        ball.DragPowerExponent = 0.904619133400392;
                        ball.DragLogCoefficient = 0.0966072841661363;
                        ball.DragScale = 0.946582182959203;
                        ball.SpinScale = 1.09600435300415;
                        ball.SpinBase = 0.0396611358041725;
                        ball.SpinLogCoefficient = 0.324461279077888;
                        ball.SpinQuadraticCoefficient = 0.184931639403669;
                        ball.ScaleHeight = 3.1379369574777;
                        return ball;
                    }
                case PRIBEVIO.BallType.SoccerBall5:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.2184;
                        ball.Mass = 0.41;
                        ball.DragBase = 0.258183561144979;
                        ball.DragSlope = 0.0390541028407271;
                        ball.DragPowerCoefficient = 0.0376140698852788;
                        ball.DragPowerExponent = 0.857927454279768;
                        ball.DragLogCoefficient = 0.0456957931074908;
                        ball.DragScale = 1.47736398537894;
                        ball.SpinScale = 1.09554364432855;
                        ball.SpinBase = 0.0144036469133703;
                        ball.SpinLogCoefficient = 0.544838992832912;
                        ball.SpinQuadraticCoefficient = 0.0324701921317436;
                        ball.ScaleHeight = 1.72912953384948;
                        return ball;
                    }
                default:
                    {
                        BallProperties ball = new BallProperties();
                        ball.Diameter = 0.042672;
                        ball.Mass = 0.04592619;
                        ball.DragBase = 0.49071;
                        ball.DragSlope = 0.1208;
                        ball.DragPowerCoefficient = 0.03225;
                        ball.DragPowerExponent = 2.5;
                        ball.DragLogCoefficient = 0.1134;
                        ball.DragScale = 0.92;
                        ball.SpinScale = 1.02;
                        ball.SpinBase = 0.073029;
                        ball.SpinLogCoefficient = 0.6312;
                        ball.SpinQuadraticCoefficient = 0.3963;
                        ball.ScaleHeight = 20.0;
                        return ball;
                    }
            }
        }
    }
}
