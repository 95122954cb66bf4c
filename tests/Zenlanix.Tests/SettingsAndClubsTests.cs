using Xunit;
using Zenlanix.Saving;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SettingsAndClubsTests
    {
        private const string SettingsKey = "4a8bebcb-535a-4e04-a8e9-33dbdee411e2";
        private readonly AppScene _app;

        public SettingsAndClubsTests(AppScene app) { _app = app; }

        [Fact]
        public void A_setting_changed_is_saved_and_read_back_at_the_next_start()
        {
            _app.Main(() =>
            {
                var settings = (SettingsDataModel)ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SettingsKey);
                var fpsLimit = settings.fpsLimit;
                settings.fpsLimit = fpsLimit + 30;
                ServiceLocator.Instance.SaveLibrary.WriteJson(settings);

                // The next start opens the shipped save library again and reads the saved settings from the app's files.
                var nextStart = Host.BootstrapScene.Asset<SaveLibrary>("SaveLibrary");
                nextStart.Initialize();
                Assert.Equal(fpsLimit + 30, ((SettingsDataModel)nextStart.GetSaveDataModel(SettingsKey)).fpsLimit);
                settings.fpsLimit = fpsLimit;
                ServiceLocator.Instance.SaveLibrary.WriteJson(settings);
            });
        }
    }
}
