using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.CameraManagment.Locator;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class StartTests
    {
        private readonly AppScene _app;

        public StartTests(AppScene app) { _app = app; }

        [Fact]
        public void The_start_loads_the_app_scenes_and_registers_its_services()
        {
            _app.Main(() =>
            {
                var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToList();
                Assert.Contains(Tools.SceneId.MAIN_SCENE, scenes);
                Assert.Contains(Tools.SceneId.UI_SCENE, scenes);
                // The initializer's Awake and Start ran to their end: each service its Awake makes is registered, and neither
                // threw.
                var services = ServiceLocator.Instance;
                Assert.All(new object[] { services.DeviceConnectionHandler, services.UnitDisplaySettings, services.SubscriptionManager,
                    services.SaveLibrary, services.FeatureLockingController, services.LangugageDataModel, services.ViewDataFactory,
                    services.ColorChangeController, services.SessionCoordinatorLoadingController, services.ComparisonSystem,
                    services.AppWorkflowManager, services.ShotGroupConfiguration, services.DataManager, services.NetworkManager }, Assert.NotNull);
                Assert.DoesNotContain(_app.StartErrors, error => error.Contains(nameof(FSXPro.FSXProInitializer)));
                // The units page sets its toggles from the shipped settings, which name a face-angle display.
                Assert.DoesNotContain(_app.StartErrors, error => error.Contains("Mismatching FACE ANGLE"));
                // The subscription page builds its text as it wakes, through its texts' swap components.
                Assert.DoesNotContain(_app.StartErrors, error => error.Contains(nameof(SubscriptionOptionsPageComponent)));
                // The initializer got past the cameras: each base camera item holds a camera made from the scene's camera data.
                var cameras = _app.Scene.Context.Container.Resolve<CamerasController>();
                Assert.NotNull(cameras.GetCamerasByType<IsometricViewCameraItem>().GetCamera());
                Assert.NotNull(cameras.GetCamerasByType<HittingViewCameraItem>().GetCamera());
                Assert.NotNull(cameras.GetCamerasByType<ChaseViewCameraItem>().GetCamera());
                // The rendering systems that the isometric overlay and the screenshots inject resolve from the scene.
                Assert.NotNull(_app.Scene.Context.Container.Resolve<EllipseRenderingSystem>());
                Assert.NotNull(_app.Scene.Context.Container.Resolve<BallMarkerRenderingSystem>());
            });
        }

        [Fact]
        public void A_UI_camera_the_locator_already_holds_is_taken_as_the_cameras_controller_is_made()
        {
            _app.Main(() =>
            {
                // The UI camera's data beside the other camera data, and the scene's UI camera registered before the controller is
                // made: the locator hands it over at once, and it goes under the data's parent.
                var container = _app.Scene.Context.Container;
                var data = new UnityEngine.GameObject("UICameraData").AddComponent<Zenlanix.CameraManagment.Data.SimpleCameraData>();
                data.transform.SetParent(UnityEngine.GameObject.Find("CameraSystemData").transform);
                data.cameraParent = data.transform;
                var locator = new CameraLocationCoordinator();
                var camera = new UnityEngine.GameObject("OG_CameraUI").AddComponent<UnityEngine.Camera>();
                locator.AddCamera("OG_CameraUI", camera);
                CamerasController cameras = null;
                try
                {
                    cameras = new CamerasController(container.Resolve<Zenlanix.Repositories.IGenericSessionDataSource>(),
                        container.Resolve<CameraItemsFactory>(), container.Resolve<CamerasFactory>(), locator);
                    Assert.Equal(data.transform, camera.transform.parent);
                }
                finally
                {
                    cameras?.Dispose();
                    UnityEngine.Object.DestroyImmediate(data.gameObject);
                }
            });
        }

        [Fact]
        public void A_page_registered_by_its_game_object_and_destroyed_by_it_leaves_the_scene()
        {
            _app.Main(() =>
            {
                var ui = _app.Scene.Context.Container.Resolve<Zenlanix.UiManagment.UiManager>();
                var page = new UnityEngine.GameObject("Registered page");
                ui.CreatePage(page);
                ui.DestroyPage(page);
                AppScene.Frames(1);
                Assert.Null(ui.GetElement(page));
                Assert.True(page == null);
            });
        }

        [Fact]
        public void The_host_start_stops_at_the_SDK_licence_check()
        {
            // The host's own start, as `dotnet run --project host` runs it: nothing in it passes the SDK's screen licence
            // check, so the room settings stop the UI manager's pages and the services after them are not made.
            using var host = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(System.AppContext.BaseDirectory, "Host.dll")}\" 1")
                { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = Path.GetTempPath() });
            var errors = host.StandardError.ReadToEndAsync();
            var output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("GetRoomConfig: ScreenAPI is not initialized", output + errors.Result);
            var services = output.Split('\n').Single(line => line.Contains("services the initializer registered"));
            Assert.DoesNotContain(nameof(ServiceLocator.DataManager), services);
            Assert.DoesNotContain(nameof(ServiceLocator.AppWorkflowManager), services);
            // The settings page's device panel starts before its set-up, which the stopped pages never run: its view waits for it.
            Assert.DoesNotContain("DeviceMainModel..ctor", output + errors.Result);
        }
    }
}
