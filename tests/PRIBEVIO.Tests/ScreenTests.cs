using System;
using System.IO;
using System.Threading;
using Xunit;

namespace PRIBEVIO.Tests
{
    [Collection(SdkState.Name)]
    public class ScreenTests : IDisposable
    {
        // On this system the room file's Windows path is a file name in the working folder.
        private const string RoomFile = @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json";
        private const string LegacyFile = @"C:\ProgramData\Zenlanix\ZenlanixConfig";
        private readonly string previousFolder = Directory.GetCurrentDirectory();
        private readonly string scratch;

        public ScreenTests()
        {
            scratch = SdkState.UseScratchFolder();
            SdkState.BehindLicenceCheck(true);
        }

        public void Dispose()
        {
            SdkState.BehindLicenceCheck(false);
            Directory.SetCurrentDirectory(previousFolder);
            Directory.Delete(scratch, true);
        }

        private static ImpactData Launch(ScreenAPI screen, BallLaunch launch, bool rightHanded = true)
        {
            ImpactData impact = null;
            using var raised = new ManualResetEventSlim(false);
            screen.OnImpact += (s, e) => { impact = e.Data; raised.Set(); };
            screen.NewGC2BallLaunch(launch, rightHanded);
            Assert.True(raised.Wait(5000), "OnImpact is raised for every launch");
            return impact;
        }

        [Fact]
        public void Launch_raises_OnImpact_where_the_ball_meets_the_screen()
        {
            var screen = new ScreenAPI();
            ImpactData impact = Launch(screen, new BallLaunch { ShotNumber = 7, BallSpeedMPH = 100, LaunchAngleDeg = 20, BackSpinRPM = 3000, SideSpinRPM = 400 });

            // Default room: the GC2 tee is 3.6068 m from the screen, the screen is 4.8768 x 2.7432 m.
            double v = 100 * 0.44704, e = 20 * (3.14159 / 180.0);
            double t = 3.6068 / (v * Math.Cos(e));
            double y = v * Math.Sin(e) * t - 0.5 * 9.80665 * t * t;
            Assert.Equal(7, impact.ShotID);
            Assert.True(impact.ImpactScreenAboveGround);
            Assert.Equal(t * 1000.0, impact.TimeFromContactToScreenMs, 1);
            Assert.Equal(0, impact.XPosOnScreen, 3);
            Assert.Equal(y / 2.7432, impact.YPosOnScreen, 3);
            Assert.Equal(y, impact.ImpactPositionWorld_m[1], 3);
            Assert.Equal(Math.Sqrt(3000.0 * 3000 + 400 * 400), impact.TotalSpinRpm, 3);
            // Speed at the screen has lost what gravity took on the way up.
            Assert.True(impact.SpeedMetersPerSecondAtScreen < v);
            Assert.True(impact.ElevationDegreesAtScreen < 20);
            Assert.True(File.Exists(RoomFile), "the default room is written for next time");
        }

        [Fact]
        public void Screen_needs_the_licence_check()
        {
            var screen = new ScreenAPI();
            SdkState.BehindLicenceCheck(false);

            Assert.ThrowsAny<Exception>(() => screen.NewGC2BallLaunch(new BallLaunch { BallSpeedMPH = 100 }, true));
            Assert.ThrowsAny<Exception>(() => ScreenAPI.Initialize("short"));
            Assert.ThrowsAny<Exception>(() => ScreenAPI.Initialize("0123456789ABCDEF"));
            Assert.ThrowsAny<Exception>(() => screen.GetRoomConfig());
        }

        [Fact]
        public void A_ball_that_cannot_reach_the_screen_is_reported_at_once()
        {
            var screen = new ScreenAPI();
            ImpactData impact = null;
            screen.OnImpact += (s, e) => impact = e.Data;
            // Launched downwards: it meets the screen plane below the floor, so the event is
            // raised before NewGC2BallLaunch returns.
            screen.NewGC2BallLaunch(new BallLaunch { BallSpeedMPH = 60, LaunchAngleDeg = -10 }, true);

            Assert.NotNull(impact);
            Assert.False(impact.ImpactScreenAboveGround);
            Assert.True(impact.YPosOnScreen < 0);
        }

        [Fact]
        public void Room_file_and_handedness_set_the_geometry()
        {
            File.WriteAllText(LegacyFile, "# legacy room\nScreenWidth=4\nScreenHeight=3\nDeviceRightHand_X=0.5\nDeviceRightHand_Z=4\nDeviceLeftHand_X=-0.5\nDeviceLeftHand_Z=4\nRightHandAzimuth=5\n");
            var screen = new ScreenAPI();

            Assert.Equal(4, screen.ScreenWidthMeters());
            Assert.Equal(3, screen.ScreenHeightMeters());
            double[] right = screen.DevicePositionMeters(ScreenAPI.Model.GC2, true);
            double[] left = screen.DevicePositionMeters(ScreenAPI.Model.GC2, false);
            Assert.Equal(new[] { 0.5, 0.0, -4.0 }, right);
            Assert.Equal(-0.5, left[0]);
            // The tee is the device position plus the model's device-to-tee offset.
            Assert.Equal(new[] { 0.5 - 0.4572, 0.0, -4.254 }, screen.NominalTeePositionMeters(ScreenAPI.Model.GC2, true), new RoundedComparer());
            Assert.Equal(screen.CameraAspectRatio(), 4.0 / 3.0, 6);

            // The right-handed azimuth adjustment sends a straight shot off to the side.
            ImpactData impact = Launch(screen, new BallLaunch { BallSpeedMPH = 100, LaunchAngleDeg = 15 });
            Assert.True(impact.XPosOnScreen > 0.1);
            // A second ScreenAPI reads the room back from the file the first one wrote; the
            // left-handed setup has no adjustment, so its straight shot stays at its start.
            ImpactData leftImpact = Launch(new ScreenAPI(), new BallLaunch { BallSpeedMPH = 100, LaunchAngleDeg = 15 }, false);
            Assert.Equal((-0.5 + 0.4572) / 2.0, leftImpact.XPosOnScreen, 3);
        }

        private class RoundedComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double d) => 0;
        }
    }
}
