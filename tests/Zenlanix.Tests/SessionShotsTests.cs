using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Xunit;
using Zenlanix.Repositories;
using UniRx;
using UnityEngine.UIElements;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tests
{
    /// <summary>
    /// Shots fed as the development toolbar feeds them into a session started as the app starts one, read back from the app's
    /// own consumers: the data manager's groups, the tiles' and the averages' figures, the comparison and the tracers, the
    /// target mode's score, and the session's end.
    /// </summary>
    [Collection(App.Name)]
    public class SessionShotsTests
    {
        private static readonly UnityEngine.Vector3 Tee = new PerformanceShot().ImpactOffset;
        private readonly AppScene _app;

        public SessionShotsTests(AppScene app) { _app = app; }

        private DataSystemFacade Facade => _app.Scene.Context.Container.Resolve<DataSystemFacade>();

        /// <summary>The range's bottom data tiles, as the main scene loaded them.</summary>
        private static VisualElement BottomTiles => UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.BottomDataTilesController>().GetComponent<UIDocument>().rootVisualElement;

        /// <summary>A bottom tile's figure and its shot's group's average, as they show.</summary>
        private static (double Value, double Average) Figures(ShotParameter parameter)
        {
            var tile = BottomTiles.Q("Grid").Q(parameter.ToString());
            return (double.Parse(tile.Q<Label>("ValueLabel").text), double.Parse(tile.Q<Label>("LeftLabel").text));
        }

        [Fact]
        public void Three_shots_show_their_own_carry_total_and_offline_and_their_average_on_the_bottom_tiles_and_fly_above_ground()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Tiles player", "7i");
                var parameters = new[] { ShotParameter.Carry, ShotParameter.TotalDistance, ShotParameter.Offline };
                try
                {
                    // The bottom tiles' add button opens the tile options, whose toggle of each parameter adds its tile.
                    BottomTiles.Q("AddParametersButton").SendEvent(new ClickEvent());
                    AppScene.Frames(2);
                    foreach (var toggle in UnityEngine.Object.FindObjectsOfType<ParameterToggleComponent>().Where(t => parameters.Contains(t.ShotParameter)))
                        SessionWithShots.Click(toggle.GetComponent<UnityEngine.UI.Toggle>());
                    SessionWithShots.Field<UnityEngine.UI.Button>(UnityEngine.Object.FindObjectOfType<Zenlanix.UiManagment.PageComponents.DataTileOptionsPageComponent>(), "_closeBackground").onClick.Invoke();
                    AppScene.Frames(2);

                    // Each shot fed on its own: the tiles show its figures.
                    var shown = new List<double[]>();
                    foreach (var launch in new[] { ToolbarShots.Launch(150f, 11f, 2600f), ToolbarShots.Launch(140f, 13f, 3000f, sideSpinRpm: 600f),
                                 ToolbarShots.Launch(120f, 18f, 5500f, sideSpinRpm: -400f, azimuthDeg: -2f) })
                    {
                        SessionWithShots.Feed(Facade, launch);
                        AppScene.Frames(2);
                        shown.Add(parameters.Select(p => Figures(p).Value).ToArray());
                    }
                    var shots = group.Shots.ToList();
                    Assert.Equal(new[] { 1, 2, 3 }, shots.Select(s => s.ShotNumber));
                    foreach (var shot in shots)
                    {
                        // From the tee to where it stops, above the ground throughout.
                        var path = shot.ProjectilePositions.Select(p => (UnityEngine.Vector3)p).ToList();
                        Assert.Equal(Tee, path[0]);
                        Assert.Equal(path[^1], (UnityEngine.Vector3)shot.EndpointAfterRolling);
                        Assert.All(path, p => Assert.True(p.y > Tee.y - 0.5f, $"below ground at {p}"));
                        Assert.InRange(shot.BallData.FlightCarryDistance_M, path[^1].z - Tee.z - 1f, path[^1].z - Tee.z + Math.Abs(path[^1].x - Tee.x) + 1f);
                        Assert.Equal(path[^1].x - Tee.x, shot.BallData.FlightOfflineDistance_M, 2);
                        // Its carry on its tile, in yards.
                        Assert.Equal(FSXMath.UnitConversion.M2YDS(shot.BallData.FlightCarryDistance_M), shown[shot.ShotNumber - 1][0], 0.051);
                    }
                    // Each shot's own figures on the tiles, and beside the last their average over the group.
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        var values = shown.Select(v => v[i]).ToList();
                        Assert.Equal(3, values.Distinct().Count());
                        Assert.Equal(values.Average(), Figures(parameters[i]).Average, 0.051);
                    }
                    Assert.True(shown[1][2] * shown[2][2] < 0, "the two curved shots finish on opposite sides");
                }
                finally
                {
                    // The tiles taken off with their close buttons.
                    foreach (var parameter in parameters)
                        BottomTiles.Q("Grid").Q(parameter.ToString())?.Q("CloseButton").SendEvent(new ClickEvent());
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void The_left_menus_average_button_opens_the_averages_panel_which_opens_again_on_the_average_chosen_in_it()
        {
            _app.Main(() =>
            {
                SessionWithShots.Start(Facade, "Averages player", "7i");
                Zenlanix.Components.Popups.AveragePanelPopupController Panel() => UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.AveragePanelPopupController>();
                // The panel opened with the left menu's average button: a button per parameter it offers.
                List<Zenlanix.Tools.Components.LeftMenu.AveragePanel.AveragePanelToggleController> Open()
                {
                    SessionWithShots.PressLeftMenu("AvgButtonContainer");
                    return SessionWithShots.Field<List<Zenlanix.Tools.Components.LeftMenu.AveragePanel.AveragePanelToggleController>>(Panel(), "_buttonsList");
                }
                // Closed with its close button (it goes once it has faded).
                void Close()
                {
                    Panel().GetComponent<UIDocument>().rootVisualElement.Q("CloseButton").SendEvent(new ClickEvent());
                    AppScene.Frames(60);
                }
                void Choose(ShotParameter parameter)
                {
                    Open().Single(button => button.ShotParameter == parameter).Container.Q("Button").SendEvent(new ClickEvent());
                    Close();
                }
                try
                {
                    Choose(ShotParameter.BallSpeed);
                    Assert.Null(Panel());
                    Assert.Equal(ShotParameter.BallSpeed, Open().Single(button => button.IsSelected).ShotParameter);
                    Close();

                    // The next start: the shipped save library reads the app's files again, and the averages' aggregator the app
                    // binds, made as the start makes it, reports the average chosen; then the running start's save library again.
                    var running = ServiceLocator.Instance.SaveLibrary;
                    var nextStart = Host.BootstrapScene.Asset<Zenlanix.Saving.SaveLibrary>("SaveLibrary");
                    nextStart.Initialize();
                    ServiceLocator.Instance.SaveLibrary = nextStart;
                    Zenlanix.Components.Popups.AveragePanelDataAggregator averages;
                    try
                    {
                        averages = _app.Scene.Context.Container.Instantiate<Zenlanix.Components.Popups.AveragePanelDataAggregator>();
                    }
                    finally
                    {
                        ServiceLocator.Instance.SaveLibrary = running;
                    }
                    averages.Cleanup();
                    Assert.Equal(ShotParameter.BallSpeed, ((Zenlanix.Tools.Components.LeftMenu.ILeftMenuDAAverageDataSource)averages).GetCurrentShotParameter());
                }
                finally
                {
                    // The default average chosen again.
                    Choose(ShotParameter.Carry);
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void A_shot_goes_to_the_group_of_the_selected_club_and_the_comparison_of_the_groups_gives_the_tracer_of_the_last()
        {
            _app.Main(() =>
            {
                var driver = SessionWithShots.Start(Facade, "Club player", "Dr");
                try
                {
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f));
                    var iron = SessionWithShots.Select(Facade, "7i");
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(120f, 18f, 5500f));
                    Assert.Equal(new[] { 1 }, driver.Shots.Select(s => s.ShotNumber));
                    Assert.Equal(new[] { 2 }, iron.Shots.Select(s => s.ShotNumber));

                    // The comparison the session data aggregator hands the views and the reports: the session's groups, the
                    // last shot selected, which the isometric view draws as its tracer.
                    var comparison = _app.Scene.Context.Container.Resolve<IGenericSessionDataSource>().GetShotGroupsForComparison();
                    Assert.Equal(new[] { driver, iron }, comparison.ShotGroups.OrderBy(g => g.Shots[0].ShotNumber));
                    Assert.Equal(2, comparison.ShotCount);
                    Assert.Same(iron.Shots[0], comparison.SelectedShot.Shot);
                    var isometric = UnityEngine.Object.FindObjectsOfType<LineRenderingSystem>().Single(system => system.name == "isometricLineRenderingSystem");
                    var tracer = isometric.GetComponentsInChildren<UnityEngine.LineRenderer>(true).First();
                    Assert.Equal(iron.Shots[0].ProjectilePositions.Select(p => (UnityEngine.Vector3)p), Enumerable.Range(0, tracer.positionCount).Select(tracer.GetPosition));
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The club report's side view of the club head (made with blank art, one head image per kind) draws the active shot
        /// of a group that holds only its club's name, as a session stored without the club's record reads back.</summary>
        [Fact]
        public void The_club_head_side_view_draws_the_shot_of_a_group_with_only_a_club_name()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Side view player", "7i");
                var view = Host.ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubHeadSideView>(new UnityEngine.GameObject("ClubHeadSideView"));
                try
                {
                    Host.ScenePlaceholders.Elements(view, "m_ClubHeadImages", 9);
                    view.m_ClubHeadImages.ForEach(image => image.AddComponent<UnityEngine.RectTransform>());
                    _app.Scene.Context.Container.Inject(view, null);
                    AppScene.Frames(2);
                    group.Club = null;
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(120f, 18f, 5500f));
                    AppScene.Frames(2);
                    Assert.Equal(18f, SessionWithShots.Field<float>(view, "m_fCurrBallLaunchAngle"), 1);
                }
                finally
                {
                    UnityEngine.Object.Destroy(view.gameObject);
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The club head's top view opened on the active shot of a group that has no club (as a group stored without its
        /// club reads back) takes the group's club name.</summary>
        [Fact]
        public void The_club_head_top_view_takes_the_active_shot_of_a_group_with_no_club()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Top view player", "Dr");
                var club = group.Club;
                var holder = new UnityEngine.GameObject("ClubHeadTopView");
                try
                {
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f));
                    group.Club = null;
                    holder.SetActive(false);
                    var view = Host.ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubHeadTopView>(holder);
                    _app.Scene.Context.Container.Inject(view, null);
                    holder.SetActive(true);
                    AppScene.Frames(2);
                    Assert.Equal(group.ClubName, SessionWithShots.Field<string>(view, "_activeClubName"));
                }
                finally
                {
                    group.Club = club;
                    UnityEngine.Object.Destroy(holder);
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The club head's top view opened on an active shot that has no club data shows its face angle as a dash, not as 0°.</summary>
        [Fact]
        public void The_club_head_top_view_shows_a_dash_for_the_face_angle_of_a_shot_without_club_data()
        {
            _app.Main(() =>
            {
                SessionWithShots.Start(Facade, "Top view face player", "Dr");
                var holder = new UnityEngine.GameObject("ClubHeadTopView");
                PerformanceShot shot = null;
                SelmeDex.Models.ClubData clubData = null;
                try
                {
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f));
                    shot = Facade.GetActiveShot();
                    clubData = shot.ClubData;
                    shot.ClubData = null;
                    holder.SetActive(false);
                    var view = Host.ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubHeadTopView>(holder);
                    _app.Scene.Context.Container.Inject(view, null);
                    holder.SetActive(true);
                    AppScene.Frames(2);
                    Assert.Equal("-", SessionWithShots.Field<TMPro.TMP_Text>(view, "textClubFaceAngleAmount").text);
                }
                finally
                {
                    UnityEngine.Object.Destroy(holder);
                    if (shot != null) shot.ClubData = clubData;
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The club head's top view opened on a session with no shot yet: left-handed chosen on the left menu before the
        /// first shot draws that shot left-handed; back to right-handed, an open face turns the head the other way from a closed one.</summary>
        [Fact]
        public void The_club_head_top_view_takes_the_handedness_chosen_before_the_first_shot_and_turns_the_head_by_the_face_angle_sign()
        {
            _app.Main(() =>
            {
                SessionWithShots.Start(Facade, "Top view hand player", "Dr");
                var holder = new UnityEngine.GameObject("ClubHeadTopView");
                try
                {
                    holder.SetActive(false);
                    var view = Host.ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubHeadTopView>(holder);
                    _app.Scene.Context.Container.Inject(view, null);
                    holder.SetActive(true);
                    AppScene.Frames(2);
                    SessionWithShots.PressLeftMenu("LeftHandedButtonContainer");
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f));
                    AppScene.Frames(2);
                    Assert.True(SessionWithShots.Field<bool>(view, "m_bLeftHanded"));

                    SessionWithShots.PressLeftMenu("RightHandedButtonContainer");
                    var shot = Facade.GetActiveShot();
                    float HeadTurn(float faceDeg)
                    {
                        shot.ClubData = new SelmeDex.Models.ClubData { FaceToTarget_DEG = faceDeg };
                        view.SetValuesForShot(shot, Zenlanix.DataStructures.Club.Club.ClubTypes.Driver, "Dr");
                        return UnityEngine.Mathf.DeltaAngle(0f, SessionWithShots.Field<UnityEngine.RectTransform>(view, "_activeClub").eulerAngles.z);
                    }
                    Assert.Equal(-HeadTurn(-3f), HeadTurn(3f), 3);
                }
                finally
                {
                    SessionWithShots.PressLeftMenu("RightHandedButtonContainer");
                    UnityEngine.Object.Destroy(holder);
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The club head's top view opened on the shot of the driver chosen in the clubs-and-tags menu shows the driver's head,
        /// and, with the spin display set to the spin axis, labels its spin as the spin axis.</summary>
        [Fact]
        public void The_club_head_top_view_shows_the_driver_head_and_the_spin_axis_for_a_driver_shot()
        {
            _app.Main(() =>
            {
                SessionWithShots.Start(Facade, "Top view driver player", "7i");
                SessionWithShots.Select(Facade, "Dr");
                var settings = ServiceLocator.Instance.UnitDisplaySettings;
                var display = settings.SelectedSpinDisplay;
                var holder = new UnityEngine.GameObject("ClubHeadTopView");
                try
                {
                    settings.SetSpinDisplay(SpinDisplay.Total);
                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f, sideSpinRpm: 600f));
                    holder.SetActive(false);
                    var view = Host.ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubHeadTopView>(holder);
                    _app.Scene.Context.Container.Inject(view, null);
                    holder.SetActive(true);
                    AppScene.Frames(2);
                    Assert.Same(SessionWithShots.Field<UnityEngine.RectTransform>(view, "_driver"), SessionWithShots.Field<UnityEngine.RectTransform>(view, "_activeClub"));
                    Assert.Equal(LanguageProcessor.GetString("spin axis"), SessionWithShots.Field<TMPro.TMP_Text>(view, "textBallSpinHeader").text);
                }
                finally
                {
                    settings.SetSpinDisplay(display);
                    UnityEngine.Object.Destroy(holder);
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>The next shot's group button, enabled as the data system hands the active state round (another component's
        /// CallActiveArgs) in the same frame, before its Start: the change is taken without a throw.</summary>
        [Fact]
        public void The_next_shot_group_button_takes_an_active_change_that_comes_before_its_start()
        {
            _app.Main(() =>
            {
                var holder = new UnityEngine.GameObject("NextShotShotGroupButton");
                holder.SetActive(false);
                _app.Scene.Context.Container.Inject(Host.ScenePlaceholders.Carrying<NextShotShotGroupButtonComponent>(holder), null);
                try
                {
                    holder.SetActive(true);
                    Facade.CallActiveArgs();
                }
                finally
                {
                    UnityEngine.Object.Destroy(holder);
                    AppScene.Frames(1);
                }
            });
        }

        /// <summary>The shot tree's handle enabled while the tree is expanded shows the expanded handle, not the collapsed one.</summary>
        [Fact]
        public void The_shot_tree_handle_enabled_while_the_tree_is_expanded_shows_it_expanded()
        {
            _app.Main(() =>
            {
                var resize = Zenlanix.EventSystem.EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnShotTreeResizeEvent>();
                var expanded = resize.Expanded;
                var holder = new UnityEngine.GameObject("ShotTreeHandle");
                holder.SetActive(false);
                var handle = Host.ScenePlaceholders.Carrying<ShotTreeCollapseImageComponent>(holder);
                try
                {
                    resize.InvokeExpansion(true, false);
                    holder.SetActive(true);
                    Assert.False(SessionWithShots.Field<UnityEngine.GameObject>(handle, "objectCollapsedHandle").activeSelf);
                    Assert.True(handle.GetImage.gameObject.activeSelf);
                }
                finally
                {
                    UnityEngine.Object.Destroy(holder);
                    resize.InvokeExpansion(expanded, false);
                    AppScene.Frames(1);
                }
            });
        }

        [Fact]
        public void After_the_sessions_last_group_is_deleted_the_next_shot_goes_to_a_new_group_in_a_colour_of_the_shipped_library()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Regroup player", "7i");
                try
                {
                    // Each of the session's groups deleted through the data system, the last clearing the active group.
                    foreach (var deleted in Facade.GetActiveSession().ShotGroups.ToList())
                        Facade.DeleteShotGroup(deleted);
                    Assert.Null(Facade.GetActiveShotGroup());

                    SessionWithShots.Feed(Facade, ToolbarShots.Launch(150f, 11f, 2600f));
                    var regrouped = Assert.Single(Facade.GetActiveSession().ShotGroups);
                    Assert.NotSame(group, regrouped);
                    Assert.Single(regrouped.Shots);
                    Assert.Contains((UnityEngine.Color)regrouped.Color, Host.BootstrapScene.Asset<ColorLibrary>("ColorLibrary").GetColors());
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void A_static_carry_target_set_in_the_edit_target_menu_round_a_drives_carry_scores_the_drive_and_not_a_short_iron_in_yards_and_in_metres()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Target player", "Dr");
                // The units page's distance toggle (on: metric), switched as the page switches it.
                var units = UnityEngine.Object.FindObjectOfType<UnitDisplayController>(true);
                var metric = SessionWithShots.Field<UnityEngine.UI.Toggle>(units, "_toggleDistance");
                var toggle = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.SessionRightMenu.TargetModeToggleButtonController>();
                try
                {
                    var (drive, iron) = (ToolbarShots.Launch(160f, 12f, 2600f), ToolbarShots.Launch(120f, 18f, 5500f));
                    SessionWithShots.Feed(Facade, drive);
                    var carry = group.Shots[0].ProjectilePositions.Last().z - Tee.z;
                    foreach (var isMetric in new[] { false, true })
                    {
                        metric.isOn = isMetric;
                        units.SetDistanceSystem(metric);
                        // The toggle opens the edit-target menu: a static carry target (its distance in the unit the menu shows),
                        // then Apply. In metres: the easy (largest) size at the drive's carry, capped at the range's width
                        // (ClampValueToRangeWidth). In yards: a ring of 3 m dragged on the radius slider (a percentage of the
                        // distance), centred 2.85 m (3.1 yd) past the drive's landing, which the drive hits only as its distance
                        // to the target is taken back to metres.
                        var (distance, radius) = isMetric ? (carry, 32.9184f) : (carry + 2.85f, 3f);
                        SessionWithShots.Click(toggle);
                        AppScene.Frames(2);
                        var menu = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.TargetPractice.TargetModeEditTargetMenuController>();
                        foreach (var choice in new[] { "_staticToggle", "_carryToggle" })
                            SessionWithShots.Click(SessionWithShots.Field<UnityEngine.UI.Toggle>(menu, choice));
                        if (isMetric)
                            SessionWithShots.Field<UnityEngine.UI.Button>(menu, "_easyDifficultyButton").onClick.Invoke();
                        else
                            SessionWithShots.Field<UnityEngine.UI.Slider>(menu, "_targetRadiusSlider").value = 100 * radius / distance;
                        SessionWithShots.Field<UnityEngine.UI.Slider>(menu, "_targetDistanceSlider").value = isMetric ? distance : FSXMath.UnitConversion.M2YDS(distance);
                        SessionWithShots.Field<UnityEngine.UI.Button>(menu, "_applyButton").onClick.Invoke();

                        CloudAppTests.FramesUntil(() => Facade.GetActiveShotGroup() is { Id: > 0, IsTargetMode: true, Shots.Count: 0 });
                        var target = Facade.GetActiveShotGroup();
                        Assert.True(target.IsStaticTargetMode && target.CarryTargetMode);
                        Assert.Equal(distance, target.TargetPosition, 2);
                        Assert.Equal(radius, target.TargetModeRadius, 3);
                        Assert.Equal("Dr", target.ClubName);
                        Assert.Contains(group, Facade.GetActiveSession().ShotGroups);
                        // The same drive lands inside it, a short iron well short of it.
                        AppScene.Frames(2);
                        SessionWithShots.Feed(Facade, drive, iron);
                        Assert.Equal(new[] { true, false }, target.Shots.Select(s => s.TargetHit));
                        // Target practice switched off with the toggle again.
                        SessionWithShots.Click(toggle);
                    }
                }
                finally
                {
                    if (toggle.Model.IsActive) SessionWithShots.Click(toggle);
                    metric.isOn = false;
                    units.SetDistanceSystem(metric);
                    SessionWithShots.End();
                }
            });
        }

        /// <summary>With player management on (the settings' toggle), Play on performance analysis opens the player selection;
        /// the player's row and Next start the session, and the analysis screen opens on it with its driver's group.</summary>
        [Fact]
        public void A_session_started_from_the_player_selection_opens_the_analysis_screen_with_its_drivers_group()
        {
            _app.Main(() =>
            {
                var uiManager = _app.Scene.Context.Container.Resolve<Zenlanix.UiManagment.IUiManager>();
                // The settings' toggle is on while player management is off.
                var playerManagementOff = SessionWithShots.Field<UnityEngine.UI.Toggle>(UnityEngine.Object.FindObjectOfType<PlayerManagementController>(true), "_playerManagementToggle");
                playerManagementOff.isOn = false;
                SessionWithShots.Wait(Facade.CreatePlayer("selection player"));
                var groupsOnOpen = new List<int>();
                Action opened = () => groupsOnOpen.Add(Facade.GetActiveSession().ShotGroups.Count);
                Zenlanix.EventSystem.EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnOpenAnalysisCanvasEvent>().simpleEvent += opened;
                try
                {
                    MainMenuButtons.Play("PERFORMANCE ANALYSIS");
                    var selection = uiManager.GetElement<Zenlanix.UiManagment.Pages.PlayerSelectionPage>()
                        .GetPageComponent<Zenlanix.UiManagment.PageComponents.PlayerSelectionPageComponent>().GetPlayerSelectionComponent();
                    selection.SetSelectedPlayer(AppScene.Wait(Facade.FetchPlayerByUsernameAsync("selection player")));
                    SessionWithShots.Field<UnityEngine.UI.Button>(selection, "_nextButton").onClick.Invoke();
                    CloudAppTests.FramesUntil(() => groupsOnOpen.Count > 0);
                    Assert.Equal(1, groupsOnOpen[0]);
                }
                finally
                {
                    Zenlanix.EventSystem.EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnOpenAnalysisCanvasEvent>().simpleEvent -= opened;
                    SessionWithShots.End();
                    playerManagementOff.isOn = true;
                    AppScene.Frames(2);
                }
            });
        }

        /// <summary>With player management off, Play on performance analysis starts the session for the player of the stored
        /// full name, in whatever case it is stored, when the stored username finds none.</summary>
        [Fact]
        public void A_session_started_without_player_management_is_for_the_player_of_the_stored_full_name()
        {
            _app.Main(() =>
            {
                var stored = (UnityEngine.PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey), UnityEngine.PlayerPrefs.GetString(PlayerPrefsKeys.FullNameKey));
                SessionWithShots.Wait(Facade.CreatePlayer("Full Name Player"));
                SessionWithShots.Wait(Facade.CreatePlayer("another player"));
                UnityEngine.PlayerPrefs.SetString(PlayerPrefsKeys.UsernameKey, "no such account");
                UnityEngine.PlayerPrefs.SetString(PlayerPrefsKeys.FullNameKey, "Full Name Player");
                try
                {
                    MainMenuButtons.Play("PERFORMANCE ANALYSIS");
                    CloudAppTests.FramesUntil(() => Facade.GetActiveSession()?.ShotGroups.Count == 1);
                    Assert.Equal("Full Name Player", Facade.GetActivePlayer().playerName);
                    Assert.Equal(Facade.GetActivePlayer().ID, Facade.GetActiveSession().PlayerForeignKey);
                }
                finally
                {
                    UnityEngine.PlayerPrefs.SetString(PlayerPrefsKeys.UsernameKey, stored.Item1);
                    UnityEngine.PlayerPrefs.SetString(PlayerPrefsKeys.FullNameKey, stored.Item2);
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void The_end_session_dialogs_confirm_ends_the_session_and_shows_the_main_menu()
        {
            _app.Main(() =>
            {
                var group = SessionWithShots.Start(Facade, "Ended player", "7i");
                var shown = new List<string>();
                using (_app.Scene.Context.Container.Resolve<Zenlanix.UiManagment.UiManager>().OnShowComponentViewObservable.Subscribe(shown.Add))
                    SessionWithShots.End();
                Assert.Contains("Canvas-MainMenu", shown.Skip(1));
                var menu = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.MainMenuController>().GetComponent<UIDocument>();
                Assert.Equal(PickingMode.Position, menu.rootVisualElement.Q("PlayButton").pickingMode);
                Assert.False(ServiceLocator.Instance.AppWorkflowManager.shotProcessor.IsHittingEnabled);
                ToolbarShots.Feed(ToolbarShots.Launch(150f, 11f, 2600f));
                Assert.Empty(group.Shots);
                Assert.Null(Facade.GetActiveSession());
            });
        }

        [Fact]
        public void A_club_groups_shot_groups_are_tree_items_under_their_sessions_own_item()
        {
            _app.Main(() =>
            {
                var session = new PerformanceSession();
                var sessionItem = new Zenlanix.ShotTree.SessionNavigatorItem(session);
                var club = new ClubGroup { Session = session };
                club.Combos.Add(new ShotGroup { Session = session });

                var child = (Zenlanix.ShotTree.ShotGroupNavigatorItem)Assert.Single(new Zenlanix.ShotTree.ClubGroupNavigatorItem(club).ChildItems);
                Assert.Same(sessionItem, child.GetParentItem());
                Assert.Same(sessionItem, session.NavigatorItem);
            });
        }

        [Fact]
        public void A_table_row_dropped_as_the_table_is_rebuilt_no_longer_follows_the_table_columns()
        {
            _app.Main(() =>
            {
                var container = _app.Scene.Context.Container;
                SessionWithShots.Start(Facade, "Table player", "Dr");
                // The table's tree, a club group row's controller (and a plain node view) in its factory's row prefab, and the
                // table view it hands its scrollbar.
                var holder = new UnityEngine.GameObject("TablePathTree");
                holder.SetActive(false);
                var table = Host.ScenePlaceholders.Carrying<TablePathTreeController>(holder);
                var rows = SessionWithShots.Field<NodeGameObjectFactory>(table, "childNodeGameObjectFactory");
                var row = SessionWithShots.Field<UnityEngine.GameObject>(rows, "prefabNode");
                row.AddComponent<Zenlanix.PathTree.ViewModel.NodeComponent>();
                Host.ScenePlaceholders.Carrying<Zenlanix.PathTree.ViewModel.TableClubGroupNodeController>(row);
                var view = new UnityEngine.GameObject("TableView");
                view.SetActive(false);
                table.SetParentTableView(view.AddComponent<MiveZa.UI.Reports.TableScreen.TableView>());
                container.Inject(table, null);
                container.Inject(rows, null);
                try
                {
                    holder.SetActive(true);
                    AppScene.Frames(2);
                    var old = (TableClubGroupNodeViewModel)Assert.Single(SessionWithShots.Field<Zenlanix.PathTree.ViewModel.PathTreeViewModel>(table, "tree").Root.Children);
                    var columns = old.TableParameters;
                    // The recovery's update rebuilds the table, then a column change is saved.
                    Zenlanix.EventSystem.EventManager.Instance.Invoke<Zenlanix.EventSystem.OnRecoveryUpdate>();
                    AppScene.Frames(2);
                    Assert.DoesNotContain(old, SessionWithShots.Field<Zenlanix.PathTree.ViewModel.PathTreeViewModel>(table, "tree").Root.Children);
                    var config = (Zenlanix.Saving.TableConfigDataModel)ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.TableConfig);
                    Zenlanix.EventSystem.EventManager.Instance.InvokeObject<Zenlanix.EventSystem.OnTableParametersChangedEvent>(config);
                    Assert.Same(columns, old.TableParameters);
                }
                finally
                {
                    UnityEngine.Object.Destroy(holder);
                    UnityEngine.Object.Destroy(view);
                    SessionWithShots.End();
                }
            });
        }
    }
}
