using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace PRIBEVIO.Tests
{
    [Collection(SdkState.Name)]
    public class FlightTests : IDisposable
    {
        public FlightTests()
        {
            SdkState.BehindLicenceCheck(true);
        }

        public void Dispose()
        {
            SdkState.BehindLicenceCheck(false);
        }

        private static BallLaunch Drive(float backSpin = 2500, float sideSpin = 0, float azimuth = 0)
        {
            return new BallLaunch { ShotNumber = 1, BallSpeedMPH = 150, LaunchAngleDeg = 12, AzimuthDeg = azimuth, BackSpinRPM = backSpin, SideSpinRPM = sideSpin };
        }

        [Fact]
        public void Drive_gives_trajectory_carry_and_apex()
        {
            var flight = new FlightEquation();
            flight.SetEnvironment(0, 0, 80, 14.696, 70);

            BallPosition[] points = flight.GetTrajectorySynchronous(Drive());

            Assert.True(points.Length > 100);
            Assert.Equal(0, points[0].Z_meters, 6);
            Assert.True(points[points.Length - 1].Y_meters <= 0);
            double carry = flight.GetCarry();
            BallPosition apex = flight.GetPeakPosition();
            // A 150 mph drive at 12 degrees with 2500 rpm carries about 230 m and peaks near 28 m.
            Assert.InRange(carry, 200, 260);
            Assert.InRange(apex.Y_meters, 20, 40);
            Assert.InRange(apex.Z_meters, carry * 0.5, carry * 0.8);
            Assert.Equal(0, apex.X_meters, 6);
        }

        [Fact]
        public void Flight_needs_the_licence_check()
        {
            SdkState.BehindLicenceCheck(false);

            Assert.ThrowsAny<Exception>(() => new FlightEquation());
            // A key of the wrong length, and a key the licence check does not accept, are refused.
            Assert.ThrowsAny<Exception>(() => FlightEquation.InitializeDevice("short"));
            Assert.ThrowsAny<Exception>(() => FlightEquation.InitializeDevice("0123456789ABCDEF"));
            Assert.False(FlightEquation.initialized);
        }

        [Fact]
        public void Side_spin_curves_and_azimuth_turns_the_flight()
        {
            var flight = new FlightEquation();
            BallPosition straight = flight.GetTrajectorySynchronous(Drive()).Last();
            BallPosition withSide = flight.GetTrajectorySynchronous(Drive(sideSpin: 600)).Last();
            BallPosition turned = flight.GetTrajectorySynchronous(Drive(azimuth: 10)).Last();

            Assert.True(Math.Abs(withSide.X_meters) > 5, "side spin bends the flight sideways");
            Assert.True(Math.Abs(turned.X_meters) > 20, "azimuth starts the flight off the target line");
            // Azimuth alone turns the path about the start: the end point lies on the turned line.
            Assert.Equal(Math.Tan(10 * Math.PI / 180), Math.Abs(turned.X_meters / turned.Z_meters), 2);
            Assert.Equal(Math.Sqrt(straight.Z_meters * straight.Z_meters), Math.Sqrt(turned.Z_meters * turned.Z_meters + turned.X_meters * turned.X_meters), 0);
        }

        [Fact]
        public void Headwind_shortens_and_tailwind_lengthens_the_carry()
        {
            var flight = new FlightEquation();
            flight.SetEnvironment(0);
            flight.GetTrajectorySynchronous(Drive());
            double calm = flight.GetCarry();
            flight.SetEnvironment(8, 0);
            flight.GetTrajectorySynchronous(Drive());
            double withWind0 = flight.GetCarry();
            flight.SetEnvironment(8, 180);
            flight.GetTrajectorySynchronous(Drive());
            double withWind180 = flight.GetCarry();

            Assert.NotEqual(calm, withWind0, 1);
            Assert.NotEqual(calm, withWind180, 1);
            Assert.True((withWind0 - calm) * (withWind180 - calm) < 0, "opposite winds move the carry opposite ways");
        }

        [Fact]
        public void Ball_type_picks_the_flight_model()
        {
            var flight = new FlightEquation();
            flight.GetTrajectorySynchronous(Drive());
            double golf = flight.GetCarry();

            flight.BallType = BallType.SoccerBall5;
            flight.GetTrajectorySynchronous(Drive());
            double soccer = flight.GetCarry();

            flight.BallType = BallType.Baseball;
            flight.GetTrajectorySynchronous(Drive());
            double baseball = flight.GetCarry();

            Assert.True(soccer < golf * 0.8, "a light, large ball carries less");
            Assert.InRange(baseball, 1, 400);
            Assert.NotEqual(golf, baseball, 1);
        }

        [Fact]
        public void Segments_and_positions_follow_the_time_rules()
        {
            var flight = new FlightEquation();
            Assert.Equal(0, flight.GetPositionAtTime(1.0).Z_meters);

            flight.GetTrajectorySynchronous(Drive());
            var segments = flight.GetSegments(0, 1, 0.1);
            Assert.Equal(10, segments.Count);
            Assert.Equal(0.9, segments.Last().Time_seconds, 6);
            Assert.Empty(flight.GetSegments(1, 1, 0.1));

            BallPosition mid = flight.GetPositionAtTime(1.005);
            BallPosition a = flight.GetPositionAtTime(1.0), b = flight.GetPositionAtTime(1.01);
            Assert.InRange(mid.Z_meters, a.Z_meters, b.Z_meters);
            // Without a spin model, the spin and blended paths give a default position.
            Assert.Equal(0, flight.GetPositionAtTime(1.0, FlightEquation.PathType.WithSpin).Z_meters);
            // Only background runs mark the paths as finished.
            Assert.Empty(flight.GetAllPositions());
        }

        [Fact]
        public void Background_runs_report_completion_and_blend_in_spin()
        {
            var flight = new FlightEquation();
            var done = new CountdownEvent(2);
            bool sawNoSpin = false, sawSpin = false;
            flight.FlightComplete += (s, e) => { if (e.WithSpin) sawSpin = true; else sawNoSpin = true; done.Signal(); };

            flight.GetTrajectoryAsynchronous(Drive(backSpin: 0));
            flight.SetSpin(new SpinData { BackSpinRPM = 3000, SideSpinRPM = 0, ShotNumber = 1 }, 0.5);

            Assert.True(done.Wait(10000));
            Assert.True(sawNoSpin && sawSpin);
            BallPosition[] noSpin = flight.GetAllPositions();
            BallPosition[] spin = flight.GetAllPositions(FlightEquation.PathType.WithSpin);
            Assert.NotEmpty(noSpin);
            Assert.True(spin.Max(p => p.Y_meters) > noSpin.Max(p => p.Y_meters), "back spin lifts the ball");
            // After the blend window the blended path has become (almost all) the spin path.
            double blended = flight.GetPositionAtTime(3.0, FlightEquation.PathType.Blended).Y_meters;
            double withSpin = flight.GetPositionAtTime(3.0, FlightEquation.PathType.WithSpin).Y_meters;
            double withoutSpin = flight.GetPositionAtTime(3.0).Y_meters;
            Assert.True(Math.Abs(blended - withSpin) < 0.05 * Math.Abs(withSpin - withoutSpin));
            Assert.Throws<Exception>(() => flight.SetSpin(null));
        }

        [Fact]
        public void A_new_background_shot_drops_the_last_spin_path()
        {
            var flight = new FlightEquation();
            var done = new SemaphoreSlim(0);
            flight.FlightComplete += (s, e) => done.Release();
            flight.GetTrajectoryAsynchronous(Drive());
            flight.SetSpin(new SpinData { BackSpinRPM = 3000, SideSpinRPM = 0, ShotNumber = 1 });
            Assert.True(done.Wait(10000) && done.Wait(10000));
            double drive = flight.GetCarry();

            flight.GetTrajectoryAsynchronous(new BallLaunch { ShotNumber = 2, BallSpeedMPH = 70, LaunchAngleDeg = 20, BackSpinRPM = 6000 });
            Assert.True(done.Wait(10000));

            Assert.Empty(flight.GetAllPositions(FlightEquation.PathType.WithSpin));
            Assert.True(flight.GetCarry() < drive / 2, "the carry is the new shot's");
        }

        [Fact]
        public void A_second_background_simulation_gives_its_own_flight_whole()
        {
            var wedge = new BallLaunch { ShotNumber = 2, BallSpeedMPH = 70, LaunchAngleDeg = 30, BackSpinRPM = 8000 };
            BallPosition[] expected = new BallFlight.TrajectorySimulator(null, null).SimulateLaunch(wedge, 2000, 0);

            for (int shot = 0; shot < 20; shot++)
            {
                var simulator = new BallFlight.TrajectorySimulator(null, null);
                simulator.SimulateAsync(Drive(), 2000, 0);
                simulator.SimulateAsync(wedge, 2000, 0);
                // The finished run trims the samples to those it wrote.
                Assert.True(SpinWait.SpinUntil(() => simulator.GetAllPositions().Length < 2000, 10000));

                BallPosition[] points = simulator.GetAllPositions();
                Assert.Equal(expected.Select(p => p.Z_meters), points.Select(p => p.Z_meters));
                Assert.Equal(expected.Select(p => p.Y_meters), points.Select(p => p.Y_meters));
            }
        }
    }
}
