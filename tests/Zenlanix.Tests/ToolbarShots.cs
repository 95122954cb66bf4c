using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;

namespace Zenlanix.Tests
{
    /// <summary>
    /// Feeds shots as the development toolbar does: the ball launch, then its spin and club data, through the app's
    /// SDKFacade (from no connected device), and hands back the shots the shot processing system made of them.
    /// </summary>
    internal static class ToolbarShots
    {
        public static List<IShot> Feed(params BallLaunch[] launches)
        {
            var facade = (SDKFacade)CoreServiceLocator.Instance.DeviceEvents;
            var processing = CoreServiceLocator.Instance.ShotProcessingSystem;
            var shots = new List<IShot>();
            void Taken(IShot shot) => shots.Add(shot);
            processing.OnShotTaken += Taken;
            try
            {
                foreach (var launch in launches)
                {
                    facade.HandleOnBallLaunch(null, new BallLaunchArgs(launch));
                    Frames(6);
                    facade.HandleOnSpinData(null, new SpinDataArgs(new SpinData { BackSpinRPM = launch.BackSpinRPM, SideSpinRPM = launch.SideSpinRPM, RifleAxisDeg = launch.RifleAxisDeg }));
                    Frames(6);
                    facade.HandleOnClubData(null, new ClubDataArgs(new ClubData { ClubSpeedMPH = launch.BallSpeedMPH / 1.45f }));
                    Frames(10);
                }
            }
            finally
            {
                processing.OnShotTaken -= Taken;
            }
            return shots;
        }

        // The frames between the data, in real time as the toolbar's timers run (the app's storage works meanwhile).
        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                System.Threading.Thread.Sleep(16);
                AppScene.Frames(1);
            }
        }

        public static BallLaunch Launch(float ballSpeedMph, float launchAngleDeg, float backSpinRpm, float sideSpinRpm = 0f, float azimuthDeg = 0f) =>
            new BallLaunch { BallSpeedMPH = ballSpeedMph, LaunchAngleDeg = launchAngleDeg, BackSpinRPM = backSpinRpm, SideSpinRPM = sideSpinRpm, AzimuthDeg = azimuthDeg };
    }
}
