using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using UnityEngine;
using UnityEngine.UIElements;
using UniRx;
using Xunit;
using Zenlanix.Components.UI;
using Zenlanix.Components.Popups;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Object = UnityEngine.Object;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class MainMenuTests
    {
        private readonly AppScene _app;

        public MainMenuTests(AppScene app) { _app = app; }

        /// <summary>The carousel turned with its arrow and Play pressed on each card: performance analysis (player management
        /// on, as the settings page's toggle turns it) opens the player selection page, session history the session browser,
        /// focused practice (locked) does nothing, and the signature fit, with no club in the inventory, offers the inventory.
        /// Each page's own back or cancel button comes back to the menu.</summary>
        [Fact]
        public void Play_starts_the_feature_on_the_centre_card()
        {
            _app.Main(() =>
            {
                var menu = Object.FindObjectOfType<MainMenuController>();
                var ui = _app.Scene.Context.Container.Resolve<UiManager>();
                var workflow = ServiceLocator.Instance.AppWorkflowManager;
                var playerManagement = SessionWithShots.Field<UnityEngine.UI.Toggle>(Object.FindObjectOfType<PlayerManagementController>(true), "_playerManagementToggle");
                var container = SessionWithShots.Field<VisualElement>(menu, "_container");
                var before = (shown: SessionWithShots.Field<VisualElement>(menu, "_playButton").pickingMode == PickingMode.Position,
                    fit: SessionWithShots.Field<List<MainMenuCarouselItem>>(menu, "_carouselItems").Any(item => item.feature == ProFeatureType.SignatureFit));
                // Behind the licence checks: the menu as a passed licence check shows it, the signature fit's card as a passed
                // check of its licence adds it.
                menu.ShowMainMenu();
                menu.AddSfeToMainMenu();
                playerManagement.isOn = false;
                // No session and no session browser on screen, as a session's end and the browser's close leave them (the
                // scene's page canvases are all open at its start).
                var opened = (ui.CheckActive<DefaultLayoutPage>(), ui.CheckActive<SessionBrowserPage>());
                ui.HidePopup<DefaultLayoutPage>();
                ui.HidePopup<SessionBrowserPage>();
                AppScene.Frames(120);
                var started = new HashSet<ProFeatureType>();
                try
                {
                    for (var card = 0; card < 4; card++)
                    {
                        var feature = SessionWithShots.Field<ProFeatureType>(menu, "_feature");
                        Press(menu, "_playButton");
                        AppScene.Frames(60);
                        switch (feature)
                        {
                            case ProFeatureType.PerformanceAnalysis:
                                Assert.True(workflow.CheckState<ActiveSessionState>());
                                Assert.True(ui.CheckActive<PlayerSelectionPage>());
                                SessionWithShots.Field<UnityEngine.UI.Button>(ui.GetElement<PlayerSelectionPage>().GetPageComponent<PlayerSelectionPageComponent>()
                                    .GetPlayerSelectionComponent(), "_backButton").onClick.Invoke();
                                break;
                            case ProFeatureType.SessionHistory:
                                Assert.True(ui.CheckActive<SessionBrowserPage>());
                                var header = SessionWithShots.Field<UniversalHeaderComponent>(ui.GetElement<SessionBrowserPage>().GetPageComponent(), "_universalHeaderComponent");
                                SessionWithShots.Field<GameObject>(header, "_backButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                                break;
                            case ProFeatureType.FocusedPractice:
                                Assert.Equal(1f, container.style.opacity.value);
                                break;
                            case ProFeatureType.SignatureFit:
                                Assert.True(ui.CheckActive<TwoButtonsPopup>());
                                SessionWithShots.Field<UnityEngine.UI.Button>(ui.GetElement<TwoButtonsPopup>().GetPageComponent(), "_cancelButton").onClick.Invoke();
                                break;
                        }
                        AppScene.Frames(60);
                        Assert.Equal((feature, 1f), (feature, container.style.opacity.value));
                        Assert.False(ui.CheckActive<PlayerSelectionPage>() || ui.CheckActive<SessionBrowserPage>() || ui.CheckActive<TwoButtonsPopup>());
                        started.Add(feature);
                        Press(menu, "_rightButton");
                        AppScene.Frames(30);
                    }
                }
                finally
                {
                    playerManagement.isOn = true;
                    if (!before.fit) menu.RemoveSfe();
                    if (!before.shown) menu.HideMainMenu();
                    workflow.SetState<AppMenuState>();
                    if (opened.Item1) ui.ShowPopup<DefaultLayoutPage>();
                    if (opened.Item2) ui.ShowPopup<SessionBrowserPage>();
                    AppScene.Frames(30);
                }
                Assert.Equal(4, started.Count);
            });
        }

        /// <summary>A workflow step's panel, added to the UI manager as the step opens, leaves it as the step closes.</summary>
        [Fact]
        public void A_workflow_steps_panel_leaves_the_ui_manager_as_the_step_is_deactivated()
        {
            _app.Main(() =>
            {
                var ui = _app.Scene.Context.Container.Resolve<UiManager>();
                var prefab = new GameObject("StepPanel", typeof(Canvas));
                var panel = ScriptableObject.CreateInstance<Zenlanix.Workflows.Panel>();
                typeof(Zenlanix.Workflows.Panel).GetField("panel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, prefab);
                panel.isAddToUi = true;
                var step = ScriptableObject.CreateInstance<Zenlanix.Workflows.Step>();
                typeof(Zenlanix.Workflows.Step).GetField("panels", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(step, new[] { panel });
                _app.Scene.Context.Container.Inject(step, null);
                step.OnActivate();
                var copy = SessionWithShots.Field<List<GameObject>>(step, "spawnedPanels").Single();
                Assert.NotNull(ui.GetElement(copy));
                step.OnDeactivate();
                Assert.Null(ui.GetElement(copy));
                Object.Destroy(prefab);
            });
        }

        /// <summary>The previous-step event (a workflow panel's cancel) takes a running workflow back one step.</summary>
        [Fact]
        public void The_previous_step_event_takes_a_running_workflow_back_one_step()
        {
            _app.Main(() =>
            {
                const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
                var steps = new List<Zenlanix.Workflows.Step> { ScriptableObject.CreateInstance<Zenlanix.Workflows.Step>(), ScriptableObject.CreateInstance<Zenlanix.Workflows.Step>() };
                var branch = ScriptableObject.CreateInstance<Zenlanix.Workflows.Branch>();
                typeof(Zenlanix.Workflows.Branch).GetField("steps", Private).SetValue(branch, steps);
                var workflow = ScriptableObject.CreateInstance<Zenlanix.Workflows.Workflow>();
                typeof(Zenlanix.Workflows.Workflow).GetField("branches", Private).SetValue(workflow, new[] { branch });
                var key = System.Guid.NewGuid().ToString();
                typeof(DataModel).GetField("stringKey", Private).SetValue(workflow, key);
                var library = ScriptableObject.CreateInstance<Zenlanix.Workflows.WorkflowLibrary>();
                typeof(Zenlanix.Workflows.WorkflowLibrary).GetField("workflows", Private).SetValue(library, new[] { workflow });
                library.Initialize();
                var holder = new GameObject("WorkflowController");
                var controller = Host.ScenePlaceholders.Carrying<Zenlanix.Workflows.WorkflowController>(holder);
                typeof(Zenlanix.Workflows.WorkflowController).GetField("workflowLibrary", Private).SetValue(controller, library);
                AppScene.Frames(1);
                try
                {
                    controller.SetSelectedWorkflow(key);
                    controller.LoadWorkflow();
                    controller.NextStep();
                    Zenlanix.EventSystem.EventManager.Instance.Invoke<Zenlanix.EventSystem.OnPreviousStepEvent>();
                    Assert.Same(steps[0], branch.CurrentStep);
                }
                finally
                {
                    Object.Destroy(holder);
                    AppScene.Frames(1);
                }
            });
        }

        /// <summary>The EULA page, whose own component opens it at the start while no acceptance is written: its agree button
        /// writes the acceptance and closes the page (for the licensing page), and a main menu started after it, as the
        /// initializer loads one at the next start, shows itself.</summary>
        [Fact]
        public void The_eula_agreement_is_written_and_the_next_main_menu_shows()
        {
            _app.Main(() =>
            {
                var ui = _app.Scene.Context.Container.Resolve<UiManager>();
                var eula = Object.FindObjectOfType<EulaScreenComponent>();
                var panel = SessionWithShots.Field<GameObject>(eula, "_eulaPanel").activeSelf ? "_agreeButton" : "_agreeButtonOld";
                SessionWithShots.Field<UnityEngine.UI.Button>(eula, panel).onClick.Invoke();
                AppScene.Frames(2);
                Assert.True(TextEntryWriter.EntryExists(Application.dataPath + "/eula.txt", "eulaaccepted"));
                Assert.False(ui.CheckActive<EulaPage>());

                // The next start's main menu, made as the initializer's prefab loader makes it.
                var first = Object.FindObjectOfType<MainMenuController>();
                _app.Scene.Context.Container.Resolve<PrefabLoader>().CreatePrefabWithCoordinator<MainMenuCoordinator>(new MainMenuModel(), first.transform.parent).Subscribe();
                var next = Object.FindObjectsOfType<MainMenuController>().Single(menu => menu != first);
                try
                {
                    AppScene.Frames(60);
                    Assert.Equal(1f, SessionWithShots.Field<VisualElement>(next, "_container").style.opacity.value);
                    Assert.Equal(PickingMode.Position, SessionWithShots.Field<VisualElement>(next, "_playButton").pickingMode);
                }
                finally
                {
                    Object.Destroy(next.gameObject);
                    AppScene.Frames(1);
                }
            });
        }

        /// <summary>A main menu made as the initializer's prefab loader makes one and destroyed: a screen change after it
        /// (the screen coordinator's own resolution change) no longer lays out the destroyed menu's carousel cards.</summary>
        [Fact]
        public void A_destroyed_main_menus_carousel_no_longer_follows_screen_changes()
        {
            _app.Main(() =>
            {
                var first = Object.FindObjectOfType<MainMenuController>();
                _app.Scene.Context.Container.Resolve<PrefabLoader>().CreatePrefabWithCoordinator<MainMenuCoordinator>(new MainMenuModel(), first.transform.parent).Subscribe();
                var next = Object.FindObjectsOfType<MainMenuController>().Single(menu => menu != first);
                AppScene.Frames(60);
                var card = SessionWithShots.Field<VisualElement>(next, "_leftCard");
                Object.Destroy(next.gameObject);
                AppScene.Frames(1);

                card.style.left = Length.Percent(10);
                var screens = SessionWithShots.Field<global::Tools.Screens.ScreenCoordinator>(first, "_screenCoordinator");
                var resolutionChange = typeof(global::Tools.Screens.ScreenCoordinator).GetMethod("OnResolutionChange", BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    resolutionChange.Invoke(screens, new object[] { new Vector2(1280, 720) });
                    AppScene.Frames(2);
                    Assert.Equal(Length.Percent(10), card.style.left.value);
                }
                finally
                {
                    resolutionChange.Invoke(screens, new object[] { new Vector2(Screen.width, Screen.height) });
                    AppScene.Frames(2);
                }
            });
        }

        private static void Press(MainMenuController menu, string button) => SessionWithShots.Field<VisualElement>(menu, button).SendEvent(new ClickEvent());

    }
}
