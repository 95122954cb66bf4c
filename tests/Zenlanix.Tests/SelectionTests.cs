using System.Reflection;
using UniRx;
using UnityEngine;
using Xunit;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Tags;
using Club = Zenlanix.DataStructures.Club.Club;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SelectionTests
    {
        private readonly AppScene _app;

        public SelectionTests(AppScene app) { _app = app; }

        // The selection menu's aggregator as its prefab's installer makes it, on the scene's container; the menu's
        // panels are the prefab's blank placeholders, never woken.
        private ClubsAndTagsSelectionMenuDataAggregator Aggregator(out TagsPanelController tagsPanel)
        {
            // The scene's tag library controller, which the initializer starts with the scene's other IInitializables.
            if (TagManager.CurrentLibrary == null)
            {
                var tags = new GameObject("TagLibraryController").AddComponent<TagLibraryController>();
                Host.BootstrapScene.Set(tags, "defaultLibrary", Host.BootstrapScene.Blank<TagLibrary>());
                tags.InitializeAsync();
            }
            var menu = new GameObject("ClubsAndTagsSelectionMenu");
            menu.SetActive(false);
            tagsPanel = menu.AddComponent<TagsPanelController>();
            return (ClubsAndTagsSelectionMenuDataAggregator)_app.Scene.Context.Container.Instantiate(typeof(ClubsAndTagsSelectionMenuDataAggregator),
                new object[] { tagsPanel, menu.AddComponent<ClubsAndTagsSelectionMenuController>(), menu.AddComponent<BallsPanelController>() });
        }

        // What a tag row of the tags panel sends when its toggle is switched.
        private static void Toggle(TagsPanelController tagsPanel, Tag tag, bool isOn) =>
            ((BehaviorSubject<TagSelection>)typeof(TagsPanelController).GetField("_onSelectTagSubject", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tagsPanel))
                .OnNext(new TagSelection { TagItem = tag, IsSelected = isOn });

        [Fact]
        public void The_chosen_club_ball_and_tags_make_the_new_shot_group()
        {
            _app.Main(() =>
            {
                var aggregator = Aggregator(out var tagsPanel);
                try
                {
                    var club = new Club { ClubName = "7 Iron", ClubType = 4 };
                    Tag fitting = new Tag("fitting"), indoor = new Tag("indoor");
                    aggregator.SetSelectedClub(club);
                    aggregator.SetNormalizationWithSelectedGroup(3, 5, 1, 2);
                    Toggle(tagsPanel, fitting, true);
                    Toggle(tagsPanel, indoor, true);
                    Toggle(tagsPanel, indoor, false);

                    var group = aggregator.CreateNewShotGroup();
                    Assert.Same(club, group.Club);
                    Assert.Equal("7 Iron", group.ClubName);
                    Assert.Equal(new[] { fitting }, group.Tags);
                    Assert.Equal((3, 5, 1, 2), (group.CurrentBallId, group.NormalizeToBallId, group.CurrentBallGroupId.Value, group.NormalizeToBallGroupId.Value));

                    // A ball choice without both ball groups is no normalization at all.
                    aggregator.SetNormalizationWithSelectedGroup(3, 5, 1, -1);
                    group = aggregator.CreateNewShotGroup();
                    Assert.Equal((-1, -1, -1, -1), (group.CurrentBallId, group.NormalizeToBallId, group.CurrentBallGroupId.Value, group.NormalizeToBallGroupId.Value));
                }
                finally
                {
                    aggregator.Cleanup();
                }
            });
        }
    }
}
