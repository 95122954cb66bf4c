using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;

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
                Assert.NotNull(ServiceLocator.Instance.DeviceConnectionHandler);
                Assert.NotNull(ServiceLocator.Instance.SaveLibrary);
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
        public void The_start_initialises_the_settings_subpages_and_stops_at_the_room_settings_behind_the_SDK_licence_check()
        {
            _app.Main(() =>
            {
                // The display settings that the installer binds from the hierarchy are the settings page's own subpage, which
                // the page initialised from the shipped settings (the initializer's default units).
                var display = _app.Scene.Context.Container.Resolve<DisplaySettingsController>();
                Assert.Equal("DisplayControlsContent", display.name);
                Assert.Equal(UnitDisplay.UnitSystem.Imperial, ((Saving.SettingsDataModel)ServiceLocator.Instance.SaveLibrary
                    .GetSaveDataModel("4a8bebcb-535a-4e04-a8e9-33dbdee411e2")).distanceUnitsOfMeasurement);
                // The room settings read the SDK's room configuration, which is behind its licence check: the UI manager's
                // pages stop there, and the services the initializer registers after them are not made.
                Assert.ThrowsAny<System.Exception>(() => PRIBEVIO.ScreenAPI.GetRoomConfigCurrent());
                Assert.Null(ServiceLocator.Instance.DataManager);
                Assert.Null(ServiceLocator.Instance.AppWorkflowManager);
            });
        }
    }
}
