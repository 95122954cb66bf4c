using System.Linq;
using DataSystem;
using Xunit;
using Zenlanix.BallNormalization;
using Zenlanix.Saving;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SettingsAndClubsTests
    {
        private const string SettingsKey = "4a8bebcb-535a-4e04-a8e9-33dbdee411e2";
        private const string TagsKey = "383837a4-15b6-4c40-a349-3cb40a1f7efc";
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

        /// <summary>The settings page's account deletion asks first through the confirmation popup; its yes opens the
        /// account deletion page and closes the popup.</summary>
        [Fact]
        public void Deleting_the_account_opens_its_page_only_after_the_confirmation_popups_yes()
        {
            _app.Main(() =>
            {
                var opened = new System.Collections.Concurrent.ConcurrentQueue<string>();
                UnityEngine.Application.LogCallback log = (message, _, _) => { if (message.StartsWith("Application.OpenURL: ")) opened.Enqueue(message); };
                UnityEngine.Application.logMessageReceivedThreaded += log;
                try
                {
                    var playerManagement = UnityEngine.Object.FindObjectOfType<PlayerManagementController>(true);
                    SessionWithShots.Field<UnityEngine.UI.Button>(playerManagement, "_deleteFSXButton").onClick.Invoke();
                    AppScene.Frames(2);
                    var popup = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.ConfirmationPopupController>();
                    // Pressed again while the popup shows: the one popup's yes still opens the page once.
                    SessionWithShots.Field<UnityEngine.UI.Button>(playerManagement, "_deleteFSXButton").onClick.Invoke();
                    AppScene.Frames(2);
                    Assert.Empty(opened);

                    SessionWithShots.Field<UnityEngine.UIElements.Button>(popup, "_yesButton").SendEvent(new UnityEngine.UIElements.ClickEvent());
                    AppScene.Frames(2);
                    Assert.Equal(new[] { "Application.OpenURL: https://performance.vendor.example/account" }, opened);
                    Assert.Null(UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.ConfirmationPopupController>());
                }
                finally
                {
                    UnityEngine.Application.logMessageReceivedThreaded -= log;
                }
            });
        }

        [Fact]
        public void The_club_and_the_balls_chosen_in_the_clubs_menu_make_the_new_shot_group_and_its_pickers_list_each_club_types_clubs()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                var driver = SessionWithShots.Start(facade, "Clubs menu player", "Dr");
                try
                {
                    // The left menu's club button opens the menu on its clubs, a picker per club type of the shipped library.
                    SessionWithShots.PressLeftMenu("ClubButtonContainer");
                    var pickers = UnityEngine.Object.FindObjectOfType<ClubsPanelController>();
                    Assert.Equal(new[] { "Driver", "Fairway Wood", "Hybrid", "Iron", "Wedge", "Putter" }, SessionWithShots.Field<TMPro.TMP_Text[]>(pickers, "_typeNames").Select(name => name.text));
                    var irons = SessionWithShots.Field<UnityEngine.Transform[]>(pickers, "_containers")[3].GetComponentsInChildren<ClubItemComponent>();
                    Assert.Equal(new[] { "1i", "2i", "3i", "4i", "5i", "6i", "7i", "8i", "9i" }, irons.Select(item => SessionWithShots.Field<TMPro.TMP_Text>(item, "_clubName").text));
                    var sevenIron = irons.Single(item => item.Club.ClubName == "7i");
                    SessionWithShots.Click(sevenIron.GetToggle);

                    // Its balls tab: the ball in use from the range balls, normalized to a green premium ball.
                    var menu = UnityEngine.Object.FindObjectOfType<ClubsAndTagsSelectionMenuController>();
                    SessionWithShots.Click(SessionWithShots.Field<UnityEngine.UI.Toggle>(menu, "_ballsToggle"));
                    var balls = UnityEngine.Object.FindObjectOfType<BallsPanelController>();
                    foreach (var group in new[] { "_currentRrangeToggle", "_normalizedPremiumToggle" })
                        SessionWithShots.Click(SessionWithShots.Field<UnityEngine.UI.Toggle>(balls, group));
                    AppScene.Frames(1);
                    var ballButtons = UnityEngine.Object.FindObjectsOfType<BallSelectionController>();
                    var (rangeBall, premiumBall) = (ballButtons.Single(b => SessionWithShots.Field<bool>(b, "_isCurrent")), ballButtons.Single(b => !SessionWithShots.Field<bool>(b, "_isCurrent")));
                    foreach (var ball in new[] { rangeBall, premiumBall })
                        SessionWithShots.Field<UnityEngine.UI.Button>(ball, "_ballButton").onClick.Invoke();
                    SessionWithShots.Field<UnityEngine.UI.Button>(menu, "_applyButton").onClick.Invoke();

                    CloudAppTests.FramesUntil(() => facade.GetActiveShotGroup() is { Id: > 0, ClubName: "7i" });
                    var made = facade.GetActiveShotGroup();
                    Assert.Same(sevenIron.Club, made.Club);
                    Assert.Equal((SessionWithShots.Field<int>(rangeBall, "_ballId"), SessionWithShots.Field<int>(premiumBall, "_ballId"), (int)BallGroup.Range, (int)BallGroup.GreenPremium),
                        (made.CurrentBallId, made.NormalizeToBallId, made.CurrentBallGroupId.Value, made.NormalizeToBallGroupId.Value));
                    Assert.Contains(made.Tags, tag => tag.name == "Normalized");
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>A tag group's help informer clicked on the settings page's tags subpage opens its tooltip.</summary>
        [Fact]
        public void A_tag_groups_help_informer_clicked_opens_its_tooltip()
        {
            _app.Main(() =>
            {
                var settingsTags = UnityEngine.Object.FindObjectOfType<Zenlanix.Tags.TagLibraryVisualizer>(true);
                SessionWithShots.Field<UnityEngine.UI.Button>(settingsTags, "_addButton").onClick.Invoke();
                var tabs = SessionWithShots.Field<UnityEngine.GameObject>(settingsTags, "_groupTabsLayout").transform;
                var tab = tabs.GetChild(tabs.childCount - 1);
                try
                {
                    var informer = tab.GetComponent<TagManualInformer>();
                    SessionWithShots.Click(informer);
                    Assert.True(SessionWithShots.Field<UnityEngine.UI.Image>(informer, "_tooltipBox").enabled);
                }
                finally
                {
                    Zenlanix.Tags.TagManager.RemoveTagGroup(tab.GetComponent<Zenlanix.Tags.TagGroupComponent>().TagGroup);
                    AppScene.Frames(1);
                }
            });
        }

        /// <summary>A tag group made with the settings page's add-group button takes a tag typed in the clubs-and-tags menu's tags
        /// panel; the tag chosen and applied, the active group carries it and takes the next shot; the next start offers both, and a
        /// second tag library stored beside the current one stays in the file when the library is saved again.</summary>
        [Fact]
        public void A_tag_made_in_a_settings_tag_group_is_applied_to_the_next_shots_group_and_offered_again_at_the_next_start()
        {
            _app.Main(() =>
            {
                var settingsTags = UnityEngine.Object.FindObjectOfType<Zenlanix.Tags.TagLibraryVisualizer>(true);
                SessionWithShots.Field<UnityEngine.UI.Button>(settingsTags, "_addButton").onClick.Invoke();
                var tabs = SessionWithShots.Field<UnityEngine.GameObject>(settingsTags, "_groupTabsLayout").transform;
                var group = tabs.GetChild(tabs.childCount - 1).GetComponent<Zenlanix.Tags.TagGroupComponent>().TagGroup;
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                SessionWithShots.Start(facade, "Tags player", "Dr");
                try
                {
                    SessionWithShots.PressLeftMenu("ClubButtonContainer");
                    var menu = UnityEngine.Object.FindObjectOfType<ClubsAndTagsSelectionMenuController>();
                    SessionWithShots.Click(SessionWithShots.Field<UnityEngine.UI.Toggle>(menu, "_tagsToggle"));
                    var panel = UnityEngine.Object.FindObjectOfType<TagsPanelController>();
                    SessionWithShots.Field<TMPro.TMP_InputField>(panel, "_searchCreateInputField").text = "Windy";
                    AppScene.Frames(1);
                    // No tab is expanded (a group's tab shows once it has tags): the tag goes to the library's first group, the one made.
                    SessionWithShots.Field<UnityEngine.UI.Button>(panel, "_createTagButton").onClick.Invoke();
                    AppScene.Frames(3);
                    var tab = UnityEngine.Object.FindObjectsOfType<TabItemController>().Single(t => t.GetTagGroup == group);
                    var row = tab.GetComponentsInChildren<TagItemPanel>().Single(r => SessionWithShots.Field<TMPro.TMP_Text>(r, "_tagName").text == "Windy");
                    SessionWithShots.Click(SessionWithShots.Field<UnityEngine.UI.Toggle>(row, "_selectionToggle"));
                    SessionWithShots.Field<UnityEngine.UI.Button>(menu, "_applyButton").onClick.Invoke();
                    CloudAppTests.FramesUntil(() => facade.GetActiveShotGroup() is { Id: > 0 } g && g.Tags.Any(t => t.name == "Windy"));
                    var tagged = facade.GetActiveShotGroup();
                    SessionWithShots.Feed(facade, ToolbarShots.Launch(120f, 18f, 5500f));
                    Assert.Single(tagged.Shots);
                }
                finally
                {
                    SessionWithShots.End();
                }

                // The next start: the shipped save library reads the app's files again, the settings page's tag library controller
                // makes the tag library from it as the initializer starts it, and the tags subpage, shown again, offers the group read
                // back, with its tag; then the running start's save library again.
                var running = ServiceLocator.Instance.SaveLibrary;
                var tagLibrary = UnityEngine.Object.FindObjectOfType<Zenlanix.UiManagment.PageComponents.MainSettingsComponent>(true).TagLibraryController;
                void StartWith(SaveLibrary saveLibrary)
                {
                    ServiceLocator.Instance.SaveLibrary = saveLibrary;
                    tagLibrary.InitializeAsync();
                    settingsTags.ResetVisualization();
                    AppScene.Frames(1);
                }
                SaveLibrary ReadBack()
                {
                    var saveLibrary = Host.BootstrapScene.Asset<SaveLibrary>("SaveLibrary");
                    saveLibrary.Initialize();
                    return saveLibrary;
                }
                const string otherGuid = "6f2d0c1e-9a4b-4e57-8c3d-2b1a0f9e7d65";
                var written = ReadBack();
                var file = (TagCollectionDataModel)written.GetSaveDataModel(TagsKey);
                file.Libraries.Add(new Zenlanix.Tags.SerializableTagLibrary { name = "Fitting days", guid = otherGuid });
                written.WriteJson(file);
                try
                {
                    StartWith(ReadBack());
                    var offered = tabs.GetComponentsInChildren<Zenlanix.Tags.TagGroupComponent>().Single(tab => tab.TagGroup.GetName() == group.GetName()).TagGroup;
                    Assert.NotSame(group, offered);
                    Assert.Equal(new[] { "Windy" }, offered.GetTags().Select(tag => tag.name));
                    Zenlanix.Tags.TagManager.RemoveTagGroup(offered);
                    Assert.Contains(((TagCollectionDataModel)ReadBack().GetSaveDataModel(TagsKey)).Libraries, library => library.guid == otherGuid);
                }
                finally
                {
                    StartWith(running);
                    Zenlanix.Tags.TagManager.SaveLibrary();
                }
            });
        }

        [Fact]
        public void A_selected_settings_tags_edit_button_puts_the_focus_in_its_name_field()
        {
            _app.Main(() =>
            {
                // A tag chip of the settings page's tag groups, selected, then its edit button pressed; the field's focus goes
                // through the scene's event system, as the player's does.
                var events = new UnityEngine.GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
                var tag = new UnityEngine.GameObject("Settings tag");
                tag.SetActive(false);
                var chip = Host.ScenePlaceholders.Carrying<Zenlanix.Tags.SettingsTagComponent>(tag);
                var field = SessionWithShots.Field<TMPro.TMP_InputField>(chip, "_editTagInputField");
                // The name field's text, as the chip's prefab holds it.
                field.textComponent = field.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                tag.SetActive(true);
                try
                {
                    SessionWithShots.Field<UnityEngine.UI.Toggle>(chip, "_selectToggle").isOn = true;
                    SessionWithShots.Field<UnityEngine.UI.Button>(chip, "_editTagButton").onClick.Invoke();
                    Assert.True(field.isFocused);
                }
                finally
                {
                    UnityEngine.Object.Destroy(field.gameObject);
                    UnityEngine.Object.Destroy(chip.gameObject);
                    UnityEngine.Object.Destroy(events.gameObject);
                }
            });
        }
    }
}
