using System.Reflection;
using Xunit;
using Zenlanix.EventSystem;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;

namespace Zenlanix.Tests
{
    /// <summary>The shot path's rules that the session tests (SessionShotsTests) rest on: scene components handed out by class, a device shot's single-frame stages, and no shot without the flight model.</summary>
    [Collection(App.Name)]
    public class ShotPathTests
    {
        private readonly AppScene _app;

        public ShotPathTests(AppScene app) { _app = app; }

        [Fact]
        public void A_scene_component_is_handed_to_those_waiting_for_its_class()
        {
            _app.Main(() =>
            {
                // As the session data aggregator waits for the balls panel, a scene component of the same base.
                Zenlanix.Global.Settings.ThemeCoordinator handed = null;
                // The callback gets the component once one of that class is found.
                _app.Scene.Context.Container.Resolve<InjectionCoordinator>().Inject<Zenlanix.Global.Settings.ThemeCoordinator>(coordinator => handed = coordinator);
                Assert.Same(UnityEngine.Object.FindObjectOfType<Zenlanix.Global.Settings.ThemeCoordinator>(), handed);
                // Checked as well because Assert.Same also passes when both are null, which is the
                // case when no such component exists.
                Assert.NotNull(handed);
            });
        }

        [Fact]
        public void A_device_shot_is_worked_out_in_a_single_frame_and_its_first_total_reaches_the_app()
        {
            _app.Main(() =>
            {
                var processing = CoreServiceLocator.Instance.ShotProcessingSystem;
                IShot singleFrame = null, total = null;
                object announced = null;
                void SingleFrame(IShot shot) => singleFrame = shot;
                void Total(IShot shot) => total = shot;
                void Announced(object shot) => announced = shot;
                // Handlers are attached before the launch, so no stage's event is missed.
                processing.OnSimulatedTotalDistanceProcessed += SingleFrame;
                processing.OnTotalDistanceProcessed += Total;
                EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent += Announced;
                try
                {
                    // As SDKFacade hands on a launch from a connected device.
                    var shot = processing.ProcessBallLaunch(ToolbarShots.Launch(150f, 11f, 2600f), simulated: false);
                    // Two frames are given for the stages and the event to arrive.
                    AppScene.Frames(2);
                    Assert.Same(shot, singleFrame);
                    Assert.Same(shot, total);
                    Assert.Same(shot, announced);
                }
                finally
                {
                    // Removed in finally so later shots do not write into these locals.
                    processing.OnSimulatedTotalDistanceProcessed -= SingleFrame;
                    processing.OnTotalDistanceProcessed -= Total;
                    EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= Announced;
                }
            });
        }

        [Fact]
        public void Without_the_flight_model_a_launch_gives_no_shot()
        {
            // A private static flag, looked up before Main.
            var licensed = typeof(PRIBEVIO.FlightEquation).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static);
            _app.Main(() =>
            {
                // Clearing the flag makes the flight model count as not initialized.
                licensed.SetValue(null, false);
                try
                {
                    Assert.Empty(ToolbarShots.Feed(ToolbarShots.Launch(150f, 11f, 2600f)));
                }
                finally
                {
                    // Restored in finally so later tests get shots even if the assertion fails.
                    licensed.SetValue(null, true);
                }
            });
        }
    }
}
