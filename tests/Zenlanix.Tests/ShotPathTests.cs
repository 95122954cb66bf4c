using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UniRx;
using Xunit;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tests
{
    /// <summary>The shot path: shots fed as the development toolbar feeds them, their flight, figures, averages, comparison and tracer.</summary>
    [Collection(App.Name)]
    public class ShotPathTests
    {
        private static readonly UnityEngine.Vector3 Tee = new PerformanceShot().ImpactOffset;
        private readonly AppScene _app;

        public ShotPathTests(AppScene app) { _app = app; }

        private static List<PerformanceShot> ThreeShots() => ToolbarShots.Feed(
                ToolbarShots.Launch(150f, 11f, 2600f),
                ToolbarShots.Launch(140f, 13f, 3000f, sideSpinRpm: 600f),
                ToolbarShots.Launch(120f, 18f, 5500f, sideSpinRpm: -400f, azimuthDeg: -2f))
            .Select(shot => new PerformanceShot(shot) { ShotGroup = new ShotGroup() }).ToList();

        private static DataInfo Tile(PerformanceShot shot, ShotParameter parameter) => ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, parameter);

        [Fact]
        public void A_scene_component_is_handed_to_those_waiting_for_its_class()
        {
            _app.Main(() =>
            {
                // As the session data aggregator waits for the balls panel, a scene component of the same base.
                Zenlanix.Global.Settings.ThemeCoordinator handed = null;
                _app.Scene.Context.Container.Resolve<InjectionCoordinator>().Inject<Zenlanix.Global.Settings.ThemeCoordinator>(coordinator => handed = coordinator);
                Assert.Same(UnityEngine.Object.FindObjectOfType<Zenlanix.Global.Settings.ThemeCoordinator>(), handed);
                Assert.NotNull(handed);
            });
        }

        [Fact]
        public void Each_shot_flies_from_the_tee_to_the_ground_and_the_tiles_show_its_own_carry_total_and_offline()
        {
            _app.Main(() =>
            {
                var shots = ThreeShots();
                Assert.Equal(3, shots.Count);
                foreach (var shot in shots)
                {
                    var path = shot.ProjectilePositions.Select(p => (UnityEngine.Vector3)p).ToList();
                    Assert.Equal(Tee, path[0]);
                    Assert.All(path, p => Assert.True(p.y > Tee.y - 0.5f, $"below ground at {p}"));
                    var end = path[^1];
                    Assert.Equal(end, (UnityEngine.Vector3)shot.EndpointAfterRolling);
                    Assert.InRange(shot.BallData.FlightCarryDistance_M, end.z - Tee.z - 1f, end.z - Tee.z + Math.Abs(end.x - Tee.x) + 1f);
                    Assert.Equal(end.x - Tee.x, shot.BallData.FlightOfflineDistance_M, 2);
                    Assert.Equal(shot.BallData.FlightCarryDistance_M, shot.BallData.FlightTotalDistance_M);
                    Assert.Equal(shot.BallData.FlightOfflineDistance_M, shot.BallData.FlightTotalOfflineDistance_M);
                    foreach (var parameter in new[] { ShotParameter.Carry, ShotParameter.TotalDistance, ShotParameter.Offline })
                        Assert.NotEqual("-", Tile(shot, parameter).DisplayValue());
                }
                Assert.Equal(3, shots.Select(shot => shot.BallData.FlightCarryDistance_M).Distinct().Count());
                Assert.Equal(3, shots.Select(shot => Tile(shot, ShotParameter.TotalDistance).GetValue()).Distinct().Count());
                Assert.True(Tile(shots[1], ShotParameter.Offline).GetValue() * Tile(shots[2], ShotParameter.Offline).GetValue() < 0, "the two curved shots finish on opposite sides");
            });
        }

        [Fact]
        public void The_average_of_fed_shots_averages_their_carry_total_and_offline()
        {
            _app.Main(() =>
            {
                var shots = ThreeShots();
                var average = ServiceLocator.Instance.ViewDataFactory.GetAverageShot(shots);
                Assert.Equal(shots.Average(s => s.BallData.FlightCarryDistance_M), average.BallData.FlightCarryDistance_M, 2);
                Assert.Equal(shots.Average(s => s.BallData.FlightTotalDistance_M), average.BallData.FlightTotalDistance_M, 2);
                Assert.Equal(shots.Average(s => s.BallData.FlightTotalOfflineDistance_M), average.BallData.FlightTotalOfflineDistance_M, 2);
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
                processing.OnSimulatedTotalDistanceProcessed += SingleFrame;
                processing.OnTotalDistanceProcessed += Total;
                EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent += Announced;
                try
                {
                    // As SDKFacade hands on a launch from a connected device.
                    var shot = processing.ProcessBallLaunch(ToolbarShots.Launch(150f, 11f, 2600f), simulated: false);
                    AppScene.Frames(2);
                    Assert.Same(shot, singleFrame);
                    Assert.Same(shot, total);
                    Assert.Same(shot, announced);
                }
                finally
                {
                    processing.OnSimulatedTotalDistanceProcessed -= SingleFrame;
                    processing.OnTotalDistanceProcessed -= Total;
                    EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= Announced;
                }
            });
        }

        [Fact]
        public void Without_the_flight_model_a_launch_gives_no_shot()
        {
            var licensed = typeof(PRIBEVIO.FlightEquation).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static);
            _app.Main(() =>
            {
                licensed.SetValue(null, false);
                try
                {
                    Assert.Empty(ToolbarShots.Feed(ToolbarShots.Launch(150f, 11f, 2600f)));
                }
                finally
                {
                    licensed.SetValue(null, true);
                }
            });
        }

        [Fact]
        public void Recalculating_the_comparison_gives_the_enabled_groups_with_their_shots()
        {
            _app.Main(() =>
            {
                var comparisonSystem = (ComparisonSystem)ServiceLocator.Instance.ComparisonSystem;
                var group = new ShotGroup();
                ThreeShots().ForEach(group.Shots.Add);
                ShotGroupDataModel.ShotGroupsForComparison comparison = null;
                using var subscription = comparisonSystem.OnComparisonOfShotGroupsObservable.Subscribe(c => comparison = c);
                comparisonSystem.SetEnabledForComparison(group, true);
                try
                {
                    comparisonSystem.Recalculate();
                    Assert.Contains(group, comparison.ShotGroups);
                    Assert.Equal(3, comparison.ShotCount);
                }
                finally
                {
                    comparisonSystem.SetEnabledForComparison(group, false);
                }
            });
        }

        [Fact]
        public void A_view_draws_the_selected_shot_of_a_comparison_as_a_tracer()
        {
            _app.Main(() =>
            {
                var shot = ThreeShots()[0];
                var isometric = UnityEngine.Object.FindObjectsOfType<LineRenderingSystem>().Single(system => system.name == "isometricLineRenderingSystem");
                isometric.HandleComparisonOfShotGroups(new ShotGroupDataModel.ShotGroupsForComparison
                {
                    ShotGroups = new List<ShotGroup> { shot.ShotGroup },
                    SelectedShot = new ShotGroupDataModel.SelectedShot { Shot = shot }
                });
                var tracer = isometric.GetComponentsInChildren<UnityEngine.LineRenderer>(true).First();
                var drawn = Enumerable.Range(0, tracer.positionCount).Select(tracer.GetPosition).ToList();
                Assert.Equal(shot.ProjectilePositions.Select(p => (UnityEngine.Vector3)p), drawn);
            });
        }
    }
}
