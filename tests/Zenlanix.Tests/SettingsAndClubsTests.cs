using System.Linq;
using Xunit;
using Zenlanix.DataStructures.Club;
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

        [Fact]
        public void The_club_pickers_list_the_clubs_of_each_club_type()
        {
            _app.Main(() =>
            {
                var groups = _app.Scene.Context.Container.Resolve<ClubLibrary>().GetClubGroups;
                groups.ForEach(group => group.Initialize());
                Assert.Equal(new[] { "Driver", "Fairway Wood", "Hybrid", "Iron", "Wedge", "Putter" }, groups.Select(g => g.GetClubTypeName));
                var irons = groups.Single(g => g.GetClubTypeName == "Iron").Clubs;
                Assert.Contains(irons, club => club.ClubName == "7i" && club.ClubType == (int)Club.ClubTypes.Iron);
            });
        }
    }
}
