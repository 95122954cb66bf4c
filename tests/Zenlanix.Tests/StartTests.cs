using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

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
            });
        }
    }
}
