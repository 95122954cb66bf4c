// The start's scene opening: what the engine does when it opens the "Bootstrap" scene, and no more. There is no scene
// file, so the scene's root objects are made here: the Zenject SceneContext with the app's installers, the app's
// initializer and the scene components that the installers look up; the data assets the scene would hand them are the
// ones the app ships (005_Zenlanix/Resources/Assets), the rest are blank placeholders. Program runs it; the app's tests
// open the scene through it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Host
{
    public static class BootstrapScene
    {
        private static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>The opened scene's root pieces.</summary>
        public sealed class Opened
        {
            public string DataDir;
            public CloudApi.CloudApiServer Cloud;
            public SceneContext Context;
            public FSXPro.FSXProInitializer Initializer;
        }

        /// <summary>Opens the scene with the app's files under dataDir; step runs each stage (the host reports a stage that throws).</summary>
        public static Opened Open(string dataDir, Action<string, Action> step)
        {
            // The app's files go to a fresh temp folder; the scenes in build order open with the first.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataDir, "persistent"));
            // The device SDK keeps its room file in the working folder on this system.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(dataDir).FullName);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(dataDir, "Data"));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Resources"));
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
            Environment.SetEnvironmentVariable("SEGMENT_RECORD_FILE", Path.Combine(dataDir, "segment.jsonl"));
            Environment.SetEnvironmentVariable("UNITY_BUILD_SCENES", string.Join(",",
                Zenlanix.Tools.SceneId.BOOTSTRAP_SCENE, Zenlanix.Tools.SceneId.LOADER_SCENE, Zenlanix.Tools.SceneId.MAIN_SCENE,
                Zenlanix.Tools.SceneId.UI_SCENE, Zenlanix.Tools.SceneId.ADDITIVEDRIVINGRANGE_SCENE));

            // Before the first scene the engine runs its packages' start: crash reporting, with the app's runtime configuration.
            StartCrashReporting();

            // The cloud web API: its stand-in, on this machine.
            var cloud = new CloudApi.CloudApiServer();
            cloud.Start();
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", cloud.BaseUrl);
            Console.WriteLine($"[host] data folder {dataDir}; cloud stand-in at {cloud.BaseUrl}");

            SceneManager.activeSceneChanged += (_, scene) => Console.WriteLine($"[host] active scene: {scene.name}");
            Console.WriteLine($"[host] opening scene {SceneManager.GetActiveScene().name}");

            // The Bootstrap scene's root objects, inactive until the context has injected them (Zenject's SceneContext wakes first).
            var saveLibrary = Asset<Zenlanix.Saving.SaveLibrary>("SaveLibrary");
            var context = Root("SceneContext");
            ScenePlaceholders.References = Root("SerializedReferences");
            var sceneContext = context.AddComponent<SceneContext>();
            var global = context.AddComponent<Zenject.Installers.GlobalInstaller>();
            Set(global, "_saveLibrary", saveLibrary);
            var viewLibrary = Asset<ViewLibrary>("ViewLibrary");
            Set(global, "_viewLibrary", viewLibrary);
            var clubLibrary = Asset<Zenlanix.DataStructures.Club.ClubLibrary>("ClubLibrary");
            Set(global, "_clubLibrary", clubLibrary);
            Set(global, "_uiColorSettings", Blank<Zenlanix.Global.Settings.UIColorSettings>());
            Set(global, "_clubsAndTagsSelectionMenuColorSettings", Blank<Zenlanix.Global.Settings.ClubsAndTagsSelectionMenuColorSettings>());
            var fsx = context.AddComponent<FSXInstaller>();
            // Each view's tracers, with their pool of blank tracer lines; the isometric one draws that view (the field's
            // default is the hitting view).
            var tracerLine = new GameObject("TracerLine", typeof(LineRenderer), typeof(LineRenderingComponent));
            tracerLine.SetActive(false);
            tracerLine.GetComponent<LineRenderer>().sharedMaterial = new Material("");
            foreach (var view in new[] { "_topView", "_sideView", "_isometric", "_hitting" })
            {
                var lines = Root(view.TrimStart('_') + "LineRenderingSystem").AddComponent<LineRenderingSystem>();
                var pool = lines.gameObject.AddComponent<Zenlanix.Pooling.ObjectPoolingController>();
                Set(pool, "_poolablePrefab", tracerLine);
                Set(lines, "linePoolingController", pool);
                if (view == "_isometric") Set(lines, "view", Enum.Parse(typeof(LineRenderingSystem).GetField("view", BindingFlags.Instance | BindingFlags.NonPublic).FieldType, "IsometricView"));
                Set(fsx, view + "LineRenderingSystem", lines);
            }
            Set(fsx, "_targetFlagObject", Root("TargetFlag"));
            Set(fsx, "_targetGreenObject", Root("TargetGreen"));
            Set(fsx, "_colorLibrary", Asset<ColorLibrary>("ColorLibrary"));
            sceneContext.Installers.Add(global);
            sceneContext.Installers.Add(fsx);

            // The scene components that the installers bind from the hierarchy (their scene wiring is not here).
            foreach (var type in new[] { typeof(Zenlanix.Global.Settings.ThemeCoordinator), typeof(MonitorSelection.MultiMonitorComponent),
                         typeof(Zenlanix.WorldToScreenSpace.WorldToScreenSpaceController), typeof(Zenlanix.Components.FlightView.FlightViewRender),
                         typeof(DistanceMarkerRenderingSystem), typeof(EllipseRenderingSystem), typeof(ApexGridRenderingSystem),
                         typeof(CurveRenderingSystem), typeof(OfflineRenderingSystem), typeof(BallMarkerRenderingSystem), typeof(DynamicContainer) })
                ScenePlaceholders.Carrying(Root(type.Name), type);
            // The theme coordinator reads the UI document on its own object.
            ScenePlaceholders.Carrying<UnityEngine.UIElements.UIDocument>(Roots.Single(r => r.name == nameof(Zenlanix.Global.Settings.ThemeCoordinator)));

            // The scene objects that the app finds by name, active from the start (GameObject.Find sees only active objects).
            new GameObject("DynamicObjectParent");
            // The UI manager finds the screen collector by type and each page's canvas in it by name: blank canvases.
            // The canvases wake after the initializer (under one inactive root until then), as the scene's objects do.
            var canvasRoot = Root("Canvases");
            var canvases = new[] {
                "Canvas-SessionRecovery", "Canvas-RecoveryInProgress", "Canvas-DefaultLayout", "Canvas-MainSettings", "Canvas-Eula", "SearchDialog",
                "Canvas-Reports", "Canvas-SessionLibraryBrowser", "Canvas-SubscriptionOptions", "Canvas-PLMSubscriptionUploadLimitPopup",
                "Canvas-PLMDeviceConnection", "Canvas-PLMDeviceDisconnectPopup", "Canvas-UniversalHeader", "Canvas-Licensing",
                "Canvas-PerformanceFittingClubPanel", "Canvas-BallStatus", "Canvas-HittingView", "Canvas-CoverScreenDisplay2",
                "Canvas-SecondScreenOptions-Display2", "Canvas-AdditionalInformation-Display2" }.ToDictionary(name => name, name => ScenePlaceholders.At(canvasRoot, name));
            Set(new GameObject(nameof(UIScreenCollector)).AddComponent<UIScreenCollector>(), "canvasPrefabsList", canvases.Values.ToList());
            // What the pages find on their canvases by path and type (the recovery manager runs its check on the recovery
            // page's component).
            foreach (var (canvas, path, type) in PageParts)
            {
                var part = path == "" ? canvases[canvas] : ScenePlaceholders.At(canvases[canvas], path);
                if (type != null) ScenePlaceholders.Carrying(part, type);
            }
            // The second screen's club views, which its page finds by position as children 2 to 5 of the club panel.
            for (var i = 0; i < 6; i++)
            {
                var child = ScenePlaceholders.At(canvases["Canvas-AdditionalInformation-Display2"], "Panel-Background/ClubViewDataPanel/" + i);
                if (i >= 2) ScenePlaceholders.Carrying<MiveZa.UI.Reports.ClubScreen.ClubPanelBase>(child);
            }
            // The theme coordinator's two style sheets, which it loads from Resources by path: blank assets.
            foreach (var theme in new[] { "LightStyles", "DarkStyles" })
                Resources.Register("Prefabs/Themes/" + theme, Blank<UnityEngine.UIElements.StyleSheet>());
            // The loading overlay, a page that the app makes from its prefab, found by the page's name (the collector falls
            // back to the prefabs under Resources): a blank prefab with its page component.
            var loading = new GameObject(nameof(Zenlanix.UiManagment.Pages.CanvasLoadingPage));
            loading.SetActive(false);
            ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.LoadingPageComponent>(loading);
            Resources.Register("Prefabs/OldUiSystem/" + loading.name, loading);
            CameraSystemData();
            // The heatmap found by name: its mesh with a blank material, and a blank texture for each club image it indexes.
            var heatmap = new GameObject("Heatmap").AddComponent<HeatmapDataHolder>();
            heatmap.mesh = heatmap.gameObject.AddComponent<MeshRenderer>();
            heatmap.mesh.sharedMaterial = new Material("");
            var clubImages = (int)typeof(HeatmapController).GetField("ClubsImageCount", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            heatmap.clubTextures = Enumerable.Range(0, clubImages).Select(_ => new Texture2D(1, 1)).ToArray();

            // The app's initializer, with the scene's flight simulation and the same save library asset.
            var flightSimulation = Root("FlightSimulation").AddComponent<Zenlanix.Flight.FlightSimulation>();
            var initializer = Root("FSXProInitializer").AddComponent<FSXPro.FSXProInitializer>();
            Set(initializer, "_saveLibrary", saveLibrary);
            Set(initializer, "_flightSimulation", flightSimulation);

            // The reports page's ReportController (its UI is blank placeholders), with the report layouts the app ships
            // (ReportLayouts) handed to it where the scene would.
            var reportController = ScenePlaceholders.Carrying<Zenlanix.Reports.Components.ReportController>(Root("ReportController"));
            Set(reportController, "_reports", ReportLayouts.Load());

            // The left menu's compare toggle, blank: the session data aggregator waits for it (and the clubs-and-tags menu's balls
            // panel, below) before it joins the data manager's shots, the comparison and the session's end.
            ScenePlaceholders.Carrying<CompareToggleControllerComponent>(Root(nameof(CompareToggleControllerComponent)));
            // The reports page's component on its canvas (the page switches its refresh button while a report renders), with the
            // scene's report controller.
            var reportsPage = ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.CanvasReportPageComponent>(canvases["Canvas-Reports"]);
            UnityEngine.Object.DestroyImmediate(reportsPage.ReportController.gameObject);
            Set(reportsPage, "_reportController", reportController);
            // The views' serialized show events, empty as the engine loads them (the report's loading view shows while it renders).
            foreach (var view in UnityEngine.Object.FindObjectsOfType<ViewComponent>(true))
                Set(view, "onShowEvent", new UnityEngine.Events.UnityEvent());
            // The isometric camera's anchors for a report's pictures, blank: the camera is set back to its view after a report.
            var isometricData = UnityEngine.Object.FindObjectOfType<Zenlanix.CameraManagment.Data.IsometricCameraData>(true);
            foreach (var size in new[] { "Big", "Medium", "Small", "SuperSmall" })
                Set(isometricData, "_isometricCamReportGenerationAnchor" + size, ScenePlaceholders.At(isometricData.gameObject, "ReportGenerationAnchor" + size).transform);
            // The first display's UI camera (the views size their markers by it) and the default layout's cameras of both
            // displays (the layout page sizes itself by the first), blank, under the ids the cameras look them up by.
            foreach (var id in new[] { "UICameraDisplay1", "CameraDefaultLayout1", "CameraDefaultLayout2" })
                Set(ScenePlaceholders.Carrying<Zenlanix.CameraManagment.CameraLocationController>(Root(id)), "_id", id);
            // The views' labels, blank texts (the views size their font by the camera).
            foreach (var (owner, label) in new[] { (typeof(CurveRenderingSystem), "curveLabel"), (typeof(CurveRenderingSystem), "azimuthLabel"), (typeof(OfflineRenderingSystem), "offlineLabel") })
                ScenePlaceholders.Carrying<TMPro.TextMeshProUGUI>((GameObject)owner.GetField(label, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType(owner, true)));
            // The target mode's data tiles panel, blank, which the world-to-screen controller shows or hides as a session ends.
            Set(ScenePlaceholders.Carrying<Zenlanix.WorldToScreenSpace.WorldToScreenSpaceUI>(Root("TargetModeDataTiles")), "_link",
                Zenlanix.WorldToScreenSpace.WorldToScreenSpaceController.Link.TargetModeDataTiles);
            // The ball markers' pool holds blank ball markers (the views mark where each shot lands).
            var ballMarker = new GameObject("BallMarker");
            ballMarker.SetActive(false);
            ScenePlaceholders.Carrying<SpriteRenderer>(ballMarker);
            ScenePlaceholders.Carrying<BallMarkerComponent>(ballMarker);
            Set(typeof(BallMarkerRenderingSystem).GetField("ballMarkerPoolingController", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<BallMarkerRenderingSystem>(true)), "_poolablePrefab", ballMarker);

            // The canvas the prefab loader puts the app's prefabs on, found by its id, and the overlay behind them.
            var uiCanvas = Root(CanvasIds.UiCanvas);
            ScenePlaceholders.Carrying<Canvas>(uiCanvas);
            Set(ScenePlaceholders.Carrying<Zenlanix.Tools.CanvasManagement.CanvasController>(uiCanvas), "_id", CanvasIds.UiCanvas);
            ScenePlaceholders.Carrying<PrefabLoaderBackgroundController>(Root(nameof(PrefabLoaderBackgroundController)));
            // The main menu, a prefab the initializer loads by path: its installer and controller, and the controller's
            // carousel items (one per feature, the signature fit's card apart), which the app ships as data (Assets/MainMenu).
            var mainMenu = ScenePlaceholders.Prefab(new MainMenuModel().PrefabPath);
            var mainMenuController = ScenePlaceholders.Carrying<Zenlanix.Components.Popups.MainMenuController>(mainMenu);
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Assets/MainMenu").text, mainMenuController);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.MainMenuInstaller>(mainMenu);
            // Its cards and their drop shadow move within its carousel; each card holds the element before the titles it takes.
            var cards = new[] { "LeftPlaceholder", "LeftCard", "CenterCard", "RightCard", "RightPlaceholder" };
            ScenePlaceholders.Within(mainMenu, "Carousel", cards.Append("DropShadow").ToArray());
            ScenePlaceholders.Child(mainMenu, cards);

            // The session browser (the main menu's session history): its club filter's tree names the groups of the club
            // library the app ships.
            foreach (var clubTree in UnityEngine.Object.FindObjectsOfType<ClubLibraryPathTreeController>(true))
                Set(clubTree, "clubLibrary", clubLibrary);

            // The end-session dialog, a page made on demand from its canvas in Resources.
            ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.EndSessionDialogPageComponent>(ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.EndSessionDialog)));

            // The pages the main menu's Play button opens and the settings page's language buttons. The player selection page
            // (performance analysis with player management on), made from its prefab by name: its page component, whose player
            // selection component goes back to the main menu through it (a reference back to the component being filled).
            ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.PlayerSelectionPageComponent>(
                ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.PlayerSelectionPage)));
            // The two-button popup (the signature fit's notice of an empty club inventory).
            ScenePlaceholders.Carrying<Assets.Scripts.Zenlanix.UiManagment.PageComponents.TwoButtonsPageComponent>(
                ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.TwoButtonsPopup)));
            // One language button per language the string table offers: the language controller finds each as its child by
            // its setter and button, and the setter selects its language through the controller.
            var languages = UnityEngine.Object.FindObjectOfType<LanguageController>(true);
            foreach (var language in System.Xml.Linq.XDocument.Parse(Resources.Load<TextAsset>("Languages").text).Root.Elements())
            {
                var button = ScenePlaceholders.At(languages.gameObject, language.Name.LocalName);
                ScenePlaceholders.Carrying<UnityEngine.UI.Button>(button);
                var setter = ScenePlaceholders.Carrying<LanguageSetter>(button);
                Set(setter, "_setLanguage", language.Name.LocalName);
                UnityEngine.Object.DestroyImmediate(Get<Component>(setter, "_controller").gameObject);
                Set(setter, "_controller", languages);
            }

            // The range session that the main menu's Play button starts on performance analysis. Its second screen lists its
            // data tiles by position: the children of its top-left and bottom-right panels (it reads six) and of its
            // customizable panel (two), each with a data tile, and the tiles' view on the page.
            var secondScreen = canvases["Canvas-AdditionalInformation-Display2"];
            foreach (var (panel, tiles) in new[] { ("DataTilePanel/TopLeft", 3), ("DataTilePanel/BottomRight", 3), ("CustomizableDataTilePanel", 2) })
                for (var i = 0; i < tiles; i++)
                    ScenePlaceholders.Carrying<DataTileComponent>(ScenePlaceholders.At(secondScreen, $"Panel-Background/{panel}/{i}"));
            ScenePlaceholders.Carrying<DataTileView>(secondScreen);
            // The end-session dialog's confirm offers an online account's player the upload of the session (a page made on
            // demand from its canvas in Resources).
            ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.SendSessionToFSXLivePageComponent>(
                ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.SendSessionToFSXLive)));
            // The confirmation popup, a prefab the dialog coordinator loads by path (the settings page's account deletion asks
            // through it): its controller and its installer.
            var confirmationPopup = ScenePlaceholders.Prefab(new DialogPopupModel().PrefabPath);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.ConfirmationPopupController>(confirmationPopup);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.ConfirmationPopupInstaller>(confirmationPopup);
            // The views that the layout container swaps in are blank prefabs.
            foreach (var view in (Zenlanix.Workflows.ConfiguredView[])typeof(ViewLibrary).GetField("views", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewLibrary))
            {
                var prefab = new GameObject(view.GetName());
                prefab.SetActive(false);
                Set(view, "viewPrefab", prefab);
            }

            // The range session's menus, prefab instances that the UI scene holds (no line loads them; they hide, not go, when the
            // range's scene unloads): the right-side menu with its target mode toggle (which opens the edit-target menu, a page
            // made on demand), the clubs-and-tags selection menu and the left menu, whose club and ball buttons open it. Zenject
            // injects a scene's prefab instances as the scene loads, each prefab's installers in a sub-container of their own.
            var rightMenu = ScenePlaceholders.Prefab(new Zenlanix.Components.SessionRightMenu.SessionRightMenuPrefabModel().PrefabPath);
            ScenePlaceholders.Carrying<Zenlanix.Components.SessionRightMenu.SessionRightMenuInstaller>(rightMenu);
            Set(ScenePlaceholders.Carrying<Zenlanix.Components.SessionRightMenu.TargetModeToggleButtonController>(ScenePlaceholders.At(rightMenu, "TargetMode")),
                "_buttonType", Zenlanix.Components.SessionRightMenu.MenuButtonType.TargetMode);
            // The clubs-and-tags menu, with the shipped club and colour libraries, a club picker per club type of the library
            // (read by position), each with a toggle per club, and its balls panel (which the session data aggregator waits for).
            var clubsMenu = ScenePlaceholders.Prefab(new Zenlanix.Components.SessionRightMenu.ClubsAndTagsSelectionMenuPrefabModel().PrefabPath);
            var clubsMenuInstaller = ScenePlaceholders.Carrying<ClubsAndTagsSelectionMenuInstaller>(clubsMenu);
            Set(clubsMenuInstaller, "_clubLibray", clubLibrary);
            Set(clubsMenuInstaller, "_colorLibrary", Get<ColorLibrary>(fsx, "_colorLibrary"));
            // Its view and its installer hold the one balls panel.
            var clubsMenuView = Get<Component>(clubsMenuInstaller, "_viewController");
            UnityEngine.Object.DestroyImmediate(Get<Component>(clubsMenuView, "_ballsPanelController").gameObject);
            Set(clubsMenuView, "_ballsPanelController", Get<BallsPanelController>(clubsMenuInstaller, "_ballsPanelController"));
            var clubPickers = Get<ClubsPanelController>(clubsMenuInstaller, "_clubsPanelController");
            var clubGroups = clubLibrary.GetClubGroups;
            ScenePlaceholders.Elements(clubPickers, "_containers", clubGroups.Count);
            ScenePlaceholders.Elements(clubPickers, "_typeNames", clubGroups.Count);
            // One club chosen at a time: the pickers' toggles are in one toggle group.
            var clubToggles = ScenePlaceholders.Carrying<UnityEngine.UI.ToggleGroup>(clubPickers.gameObject);
            for (var i = 0; i < clubGroups.Count; i++)
            {
                clubGroups[i].Initialize();
                foreach (var club in clubGroups[i].Clubs)
                    ScenePlaceholders.Carrying<ClubItemComponent>(ScenePlaceholders.At(Get<Transform[]>(clubPickers, "_containers")[i].gameObject, club.ClubName))
                        .GetComponent<UnityEngine.UI.Toggle>().group = clubToggles;
            }
            // The left menu; its view builds its context menu on its element of that name.
            var leftMenu = ScenePlaceholders.Prefab("LeftMenu");
            var leftMenuView = Get<Component>(ScenePlaceholders.Carrying<Zenlanix.Tools.Components.LeftMenu.LeftMenuInstaller>(leftMenu), "_viewController").gameObject;
            ScenePlaceholders.Elements(leftMenuView, "ContextMenu", typeof(Zenlanix.Components.LeftMenu.ShotGroups.ContextMenuPCController));
            // The clubs-and-tags menu's tags come from the tag library that the settings page's tag library controller makes when the initializer
            // starts the scene's IInitializables, which it finds among the objects active as it wakes: a scene object of its own, with the
            // default tag library the app ships (Assets/TagLibrary: its key, the one the shipped tag collection names as its current library).
            var tagLibraryController = Get<Component>(canvases["Canvas-MainSettings"].GetComponent<Zenlanix.UiManagment.PageComponents.MainSettingsComponent>(), "_tagLibraryController");
            tagLibraryController.transform.SetParent(null);
            Set(tagLibraryController, "defaultLibrary", Asset<Zenlanix.Tags.TagLibrary>("TagLibrary"));
            SceneManager.sceneLoaded += (scene, _) =>
            {
                if (scene.name == Zenlanix.Tools.SceneId.UI_SCENE)
                    foreach (var menu in new[] { rightMenu, clubsMenu, leftMenu })
                        // As the engine does with what a scene's loading throws: logged, and the load goes on.
                        try { SceneManager.MoveGameObjectToScene(sceneContext.Container.InstantiatePrefab(menu, null), scene); }
                        catch (Exception e) { Debug.LogException(e); }
            };

            // The range's bottom data tiles, a prefab the data tiles coordinator loads by path as the main scene loads: its
            // controller and installer, and the tile layout the controller copies for each of the config's parameters (a tree
            // asset in Resources), whose tile holds the tile view's elements.
            var dataTiles = ScenePlaceholders.Prefab(new BottomDataTilesModel().PrefabPath);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.BottomDataTilesController>(dataTiles);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.BottomDataTilesInstaller>(dataTiles);
            ScenePlaceholders.Tree(Zenlanix.Global.PrefabConstants.GetFullPath(Zenlanix.Global.PrefabConstants.UIDataTile), typeof(Zenlanix.Components.Popups.DataTileController));
            // The left menu's average button loads the averages panel, a prefab by path: its controller and installer, and
            // the button layout it copies for each parameter it offers (a tree asset in Resources).
            var averages = ScenePlaceholders.Prefab(new Zenlanix.Components.Popups.AveragePanelPopupModel().PrefabPath);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.AveragePanelPopupController>(averages);
            ScenePlaceholders.Carrying<Zenlanix.Components.Popups.AveragePanelPopupInstaller>(averages);
            ScenePlaceholders.Tree(Zenlanix.Global.PrefabConstants.UIAvgToggleButton, typeof(Zenlanix.Tools.Components.LeftMenu.AveragePanel.AveragePanelToggleController));
            // The bottom tiles' add button opens the data tile options page (made on demand from its canvas in Resources), whose tile
            // settings hold a toggle per shot parameter the view data factory names (each but None).
            var tileOptions = ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.DataTileOptionsPage));
            ScenePlaceholders.Carrying<Zenlanix.UiManagment.PageComponents.DataTileOptionsPageComponent>(tileOptions);
            var tileToggles = Get<GameObject>(ScenePlaceholders.Carrying<Zenlanix.Saving.Components.DataTileConfigDataModelComponent>(tileOptions), "togglesParent");
            foreach (var parameter in Enum.GetValues<Zenlanix.UnitDisplay.ShotParameter>().Where(p => p != Zenlanix.UnitDisplay.ShotParameter.None))
            {
                var toggle = ScenePlaceholders.At(tileToggles, parameter.ToString());
                ScenePlaceholders.Carrying<UnityEngine.UI.Toggle>(toggle);
                Set(ScenePlaceholders.Carrying<ParameterToggleComponent>(toggle), "shotParameter", parameter);
            }

            // The pages that the UI manager makes on demand from their canvases in Resources (the signature fit's, the player
            // pages and their popup), with what the pages look up on them by path and type.
            foreach (var (page, path, type) in DemandPageParts)
            {
                var canvas = ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + page);
                ScenePlaceholders.Carrying(path == "" ? canvas : ScenePlaceholders.At(canvas, path), type);
            }
            // The login page's username and password fields carry the state display (normal, error) the page looks up on them.
            var loginPage = ScenePlaceholders.Prefab("Prefabs/OldUiSystem/LoginCreatePlayerPage").GetComponent<Zenlanix.UiManagment.PageComponents.LoginCreatePlayerPageComponent>();
            foreach (var input in new[] { "_loginInput", "_passwordInput" })
                ScenePlaceholders.Carrying<Zenlanix.Components.UI.InputFieldWithStates>(Get<TMPro.TMP_InputField>(loginPage, input).gameObject);
            // The edit-target menu's slider ranges, in the distance unit it shows (yards, or metres: OnDistanceChanged). Its
            // distance slider and the double slider's two (whose line masks take the distance slider's range,
            // SetBottomAndTopMaskRandomTargetMode) run from its minimum distance (MinimumTargetDistanceDefaultValue, where
            // ResetInputFields and SetDefaultRandomValues start them) to 400, a round figure past a long driver's carry (the code
            // names none); its radius slider holds a percentage of the distance (SetValues, SetTargetModeCurrentSessionData), 0
            // to 100, of whose range the difficulty buttons set fractions (SetTargetRadiusDifficultySliderValue).
            var targetMenu = Resources.Load<Zenlanix.Components.TargetPractice.TargetModeEditTargetMenuController>("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.TargetModeMenuPage));
            var minimumDistance = (float)targetMenu.GetType().GetField("MinimumTargetDistanceDefaultValue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var doubleSlider = Get<DoubleSlider>(targetMenu, "_doubleSlider");
            foreach (var slider in new[] { Get<UnityEngine.UI.Slider>(targetMenu, "_targetDistanceSlider"), Get<UnityEngine.UI.Slider>(doubleSlider, "_minSlider"), Get<UnityEngine.UI.Slider>(doubleSlider, "_maxSlider") })
                (slider.maxValue, slider.minValue) = (400, minimumDistance);
            Get<UnityEngine.UI.Slider>(targetMenu, "_targetRadiusSlider").maxValue = 100;
            // The report popup that the default layout's report button opens (made on demand from its canvas in Resources), with
            // its report-type buttons, each of the type its field names (the popup finds the button of the type it selects).
            var reportPopup = ScenePlaceholders.Carrying<Zenlanix.Reports.Components.ReportWarningPopupComponent>(
                ScenePlaceholders.Prefab("Prefabs/OldUiSystem/" + nameof(Zenlanix.UiManagment.Pages.ReportsWarningPopup)));
            foreach (var button in reportPopup.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Zenlanix.Reports.Components.CustomReportsBtn) && f.IsDefined(typeof(SerializeField))))
                Set(button.GetValue(reportPopup), "_reportType", Enum.GetValues<Zenlanix.Reports.Components.ReportType>().Single(type =>
                    button.Name.StartsWith("_" + type.ToString().Replace("Report", ""), StringComparison.OrdinalIgnoreCase)));
            // The questionnaire's panels: prefabs in Resources under their type's name, which its page finds in its list by the
            // name each question gives, with the tracers a panel indexes by its buttons' positions; the club categories and
            // objectives the panels offer are data the app ships (Assets/ClubCategories, Assets/FittingObjectives).
            var panels = QuestionnairePanels.Select(type => ScenePlaceholders.Carrying(ScenePlaceholders.Prefab(type.Name), type)).ToList();
            Set(Resources.Load<Zenlanix.PerformanceFitting.PerformanceFitMain>("Prefabs/OldUiSystem/PerformanceFittingPage"), "prefabs", panels.Select(panel => panel.gameObject).ToList());
            foreach (var (owner, field, count) in QuestionnaireTracers)
                ScenePlaceholders.Elements(panels.Single(panel => panel.GetType() == owner), field, count);
            var clubCategories = Asset<ClubViewSO>("ClubCategories");
            foreach (var (owner, field) in new[] { (typeof(Zenlanix.PerformanceFitting.PerformanceFitClubCategory), "_clubCategorySO"), (typeof(Zenlanix.PerformanceFitting.PerformanceFitClubModel), "_clubModelSO") })
                Set(panels.Single(panel => panel.GetType() == owner), field, clubCategories);
            Set(panels.OfType<Zenlanix.PerformanceFitting.PerformanceFitPrimaryObjective>().Single(), "_objectiveDataSO", Asset<ClubViewSO>("FittingObjectives"));

            // The licence entry of a user without a licence: the no-licence popup that the licensing page loads (shown when the
            // sign-in finds no licence), the enter-licence and add-device popups that the no-licence popup loads (its licence and
            // subscription cards' Continue), and the add-device setup that the add-device popup loads; each prefab its view and
            // its installer.
            foreach (var (model, view, installer) in new (PrefabModelBase, Type, Type)[] {
                         (new NoLicensePopupModel(), typeof(Zenlanix.Components.Popups.NoLicensePopupController), typeof(Zenlanix.Components.Popups.NoLicensePopupInstaller)),
                         (new Zenlanix.Components.Popups.EnterLicensePopupModel(), typeof(Zenlanix.Components.Popups.EnterLicensePopupController), typeof(Zenlanix.Components.Popups.EnterLicensePopupInstaller)),
                         (new AddDevicePopupModel(), typeof(Zenlanix.Components.Popups.AddDevicePopupController), typeof(Zenlanix.Components.Popups.AddDevicePopupInstaller)),
                         (new AddDeviceSetupModel(), typeof(Zenlanix.Components.Popups.AddDeviceSetupController), typeof(Zenlanix.Components.Popups.AddDeviceSetupInstaller)) })
            {
                var popup = ScenePlaceholders.Prefab(model.PrefabPath);
                ScenePlaceholders.Carrying(popup, view);
                ScenePlaceholders.Carrying(popup, installer);
            }
            // The device disconnect popup's licensing page is the scene's one licensing page, whose component the popups above
            // are handed.
            var disconnectPopup = canvases["Canvas-PLMDeviceDisconnectPopup"].GetComponent<Zenlanix.UiManagment.Pages.PLMConnectionInfoPopupComponent>();
            UnityEngine.Object.DestroyImmediate(disconnectPopup.licenseActivationCanvas.gameObject);
            disconnectPopup.licenseActivationCanvas = canvases["Canvas-Licensing"].GetComponent<LicensingPageComponent>();

            // The device connection's state source, which the settings page's device panel, its slots and search grid and the
            // licence entry's popups wait for through the injection coordinator: on its object the providers it hands out (the
            // connector provider that hands on the device panel's connector, its debug switch off; the auto-connect provider it
            // starts; the slot manager provider) and a left and a right slot's state provider, which the slot manager provider holds.
            var deviceState = Root(nameof(DeviceStateSource));
            ScenePlaceholders.Carrying<AutoConnectProvider>(deviceState);
            ScenePlaceholders.Carrying<ConnectorUsingSlotsProvider>(deviceState);
            var slotManager = ScenePlaceholders.Carrying<SlotManagerProvider>(deviceState);
            slotManager.RightProvider.Description.SlotType = Zenlanix.SDK.SDKDataModel.ConnectionType.Right;
            var stateSource = ScenePlaceholders.Carrying<DeviceStateSource>(deviceState);
            foreach (var side in new[] { nameof(SlotManagerProvider.LeftProvider), nameof(SlotManagerProvider.RightProvider) })
            {
                UnityEngine.Object.DestroyImmediate(Get<Component>(stateSource, side).gameObject);
                Set(stateSource, side, Get<Component>(slotManager, side));
            }
            // The add-device setup's scan animates the loading dots it finds by name in its loading graphics.
            ScenePlaceholders.Named(ScenePlaceholders.Prefab(new AddDeviceSetupModel().PrefabPath), "LoadingGraphics", "loadingDot1", "loadingDot2", "loadingDot3", "loadingDot4");

            // The signature fit's hit-shots step. The default layout's view switcher is its overlay (it finds its layout container
            // as its parent) with a view button (it takes the first unlocked one, by its lock).
            var layoutPage = canvases["Canvas-DefaultLayout"].GetComponent<Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent>();
            var viewSwitch = Get<Component>(layoutPage, "viewsSwitchPageComponent");
            viewSwitch.transform.SetParent(Get<Component>(layoutPage, "layoutContainerComponent").transform);
            Set(viewSwitch, "_hideView", true);
            ScenePlaceholders.Elements(viewSwitch, "viewButtons", 1);
            var viewButton = Get<TabButton[]>(viewSwitch, "viewButtons")[0].gameObject;
            // Its lock's button is the lock symbol the lock shows over the view button (pressed, it opens the subscription page), not
            // the view button.
            Set(ScenePlaceholders.Carrying<LockableUiComponent>(viewButton), "lockButton", ScenePlaceholders.Carrying<UnityEngine.UI.Button>(ScenePlaceholders.At(viewButton, "lockButton")));
            // The layout's splitter, whose position the step moves in the saved layout (which records the positions of the
            // splitters that carry a drag component): a drag component of the default layout's id, which looks up the first
            // display's canvas by its id.
            var layoutSave = canvases["Canvas-DefaultLayout"].GetComponent<Zenlanix.Saving.Components.LayoutDataModelComponent>();
            ScenePlaceholders.Elements(layoutSave, "splitters", 1);
            var splitter = Get<GameObject[]>(layoutSave, "splitters")[0];
            ScenePlaceholders.Carrying<RectTransform>(splitter);
            Set(ScenePlaceholders.Carrying<LayoutDragComponent>(splitter), "_layoutDragComponentId", Components.Layout.Coordinators.LayoutDragComponentId.DefaultLayout);
            var display1 = Root(CanvasIds.DefaultDisplay1);
            ScenePlaceholders.Carrying<Canvas>(display1);
            Set(ScenePlaceholders.Carrying<Zenlanix.Tools.CanvasManagement.CanvasController>(display1), "_id", CanvasIds.DefaultDisplay1);

            // What the lines look up on the objects that serialized references hold (in the scene and in the blank prefabs).
            foreach (var (owner, field, type) in ReferenceParts)
                foreach (var component in ScenePlaceholders.Everywhere(owner))
                {
                    var value = owner.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(component);
                    ScenePlaceholders.Carrying(value as GameObject ?? ((Component)value).gameObject, type, component);
                }
            // The settings page's tag group tabs show their group's name in their name field's text component.
            var groupNameInput = Get<TMPro.TMP_InputField>(Get<GameObject>(UnityEngine.Object.FindObjectOfType<Zenlanix.Tags.TagLibraryVisualizer>(true), "_groupTabPrefab")
                .GetComponent<Zenlanix.Tags.TagGroupComponent>(), "_groupNameInput");
            groupNameInput.textComponent = ScenePlaceholders.Carrying<TMPro.TextMeshProUGUI>(ScenePlaceholders.At(groupNameInput.gameObject, "Text"));
            // The serialized lists that the start indexes, with a blank element for each index.
            foreach (var (owner, field, count) in IndexedParts)
                foreach (var component in ScenePlaceholders.Everywhere(owner))
                    ScenePlaceholders.Elements(component, field, count);
            // Each of the room page's input fields edits the setting of its type, in the order of the types.
            var roomInputs = Get<List<Settings.Room.RoomConfigInputField>>(UnityEngine.Object.FindObjectOfType<Settings.Room.RoomConfigPanelController>(true), "configInputFields");
            for (var i = 0; i < roomInputs.Count; i++)
                Set(roomInputs[i], "inputType", (Settings.Room.InputType)i);
            // The save data components' keys.
            foreach (var (type, key) in SaveKeys)
                foreach (var component in ScenePlaceholders.Everywhere(type))
                    Set(component, "saveDataModelGuid", key);
            // A tab group selects its tab at sibling index 0 when it wakes (and a theme change recolours the selected tab): one
            // blank tab there (its target graphic the image it requires), in its list of tabs, with the view it shows for the
            // tab's position left empty (skipped).
            foreach (TabGroup tabs in UnityEngine.Object.FindObjectsOfType<TabGroup>(true))
            {
                var tab = ScenePlaceholders.Carrying<TabButton>(ScenePlaceholders.At(tabs.gameObject, "Tab"));
                tab.targetGraphic = tab.GetComponent<UnityEngine.UI.Image>();
                Set(tabs, "allTabButtons", new List<TabButton> { tab });
                tabs.viewSwaps = new List<ViewComponent> { null };
            }

            step("SceneContext.Run (installers, injection, IInitializables)", () => sceneContext.Run());
            // Then the scene wakes: the context, the initializer (early in the execution order: its Awake makes the service
            // locator that the other components' OnEnable read), the popup canvas (registered as it wakes; the licensing page
            // loads its popup on it as it wakes), then the rest.
            foreach (var root in Roots.OrderBy(r => r == context ? 0 : r == initializer.gameObject ? 1 : r == uiCanvas ? 2 : 3))
                step($"Awake/OnEnable of {root.name}", () => root.SetActive(true));
            // The session browser and the subscription page show only when the app opens them (their pages' SetActive and Show,
            // whose OnEnable builds the subscription page's text): hidden once their canvases are registered (the UI manager
            // takes only active canvases) and have woken.
            foreach (var opened in new[] { "Canvas-SessionLibraryBrowser", "Canvas-SubscriptionOptions" })
                canvases[opened].SetActive(false);
            return new Opened { DataDir = dataDir, Cloud = cloud, Context = sceneContext, Initializer = initializer };
        }

        // The parts of the page canvases that the pages look up: (canvas, path on it, component found there).
        private const string Settings = "Parent-SettingsContent/Content/";
        private static readonly (string Canvas, string Path, Type Component)[] PageParts =
        {
            ("Canvas-SessionRecovery", "", typeof(Zenlanix.UiManagment.PageComponents.SessionRecoveryPageComponent)),
            ("Canvas-MainSettings", Settings + "DisplayControlsContent", typeof(DisplaySettingsController)),
            ("Canvas-MainSettings", Settings + "LanguageSettingsPanel/Panel/Language", typeof(LanguageSettingVisualizer)),
            ("Canvas-MainSettings", Settings + "LanguageSettingsPanel/Panel/Language", typeof(LanguageController)),
            ("Canvas-MainSettings", Settings + "UnitsContent", typeof(UnitDisplayController)),
            ("Canvas-MainSettings", Settings + "TagsContent", typeof(Zenlanix.Tags.TagLibraryVisualizer)),
            ("Canvas-MainSettings", Settings + "RoomConfig", typeof(Settings.Room.RoomConfigPanelController)),
            ("Canvas-MainSettings", Settings + "Panel-DeviceConnection", typeof(DeviceConnections.DeviceMainComponent)),
            ("Canvas-MainSettings", Settings + "BrandingContent", null),
            ("Canvas-MainSettings", Settings + "BrandManagement", null),
            ("Canvas-MainSettings", Settings + "PlayerManagement", typeof(PlayerManagementController)),
            ("Canvas-MainSettings", "", typeof(Zenlanix.UiManagment.PageComponents.MainSettingsComponent)),
            ("Canvas-SubscriptionOptions", "", typeof(SubscriptionOptionsPageComponent)),
            ("Canvas-PLMSubscriptionUploadLimitPopup", "", typeof(Zenlanix.UiManagment.PageComponents.PLMSubscriptionUploadLimitPageComponent)),
            ("Canvas-PLMDeviceDisconnectPopup", "", typeof(Zenlanix.UiManagment.Pages.PLMConnectionInfoPopupComponent)),
            ("Canvas-Licensing", "", typeof(LicensingPageComponent)),
            ("Canvas-UniversalHeader", "", typeof(UniversalHeaderComponent)),
            ("Canvas-PerformanceFittingClubPanel", "", typeof(Zenlanix.UiManagment.PageComponents.PerformanceFittingClubPanelComponent)),
            ("Canvas-BallStatus", "", typeof(Zenlanix.UiManagment.PageComponents.BallStatusPageComponent)),
            ("Canvas-SecondScreenOptions-Display2", "", typeof(Zenlanix.UiManagment.PageComponents.SecondScreenOptionsPageComponent)),
            ("Canvas-AdditionalInformation-Display2", "Panel-Background/DataTilePanel/TopLeft", null),
            ("Canvas-AdditionalInformation-Display2", "Panel-Background/DataTilePanel/BottomRight", null),
            ("Canvas-AdditionalInformation-Display2", "Panel-Background/CustomizableDataTilePanel", null),
            ("Canvas-DefaultLayout", "", typeof(Zenlanix.Saving.Components.LayoutDataModelComponent)),
            ("Canvas-SessionLibraryBrowser", "", typeof(Zenlanix.UiManagment.PageComponents.SessionBrowserPageComponent)),
            ("Canvas-SessionLibraryBrowser", "", typeof(SessionLoadingScrollRectController)),
            ("Canvas-Eula", "", typeof(Zenlanix.Components.UI.EulaScreenComponent)),
            ("Canvas-DefaultLayout", "", typeof(Canvas)),
            ("Canvas-DefaultLayout", "", typeof(Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent)),
        };

        // The save keys that the scene gives its save data components: (component, the key of its model).
        private static readonly (Type Component, string Key)[] SaveKeys =
        {
            (typeof(Zenlanix.Saving.Components.LayoutDataModelComponent), SystemGuids.LayoutConfigDataModelGuid),
            (typeof(Zenlanix.Saving.Components.ClubConfigDataModelComponent), SystemGuids.ClubConfig),
            (typeof(Zenlanix.Saving.Components.IsoConfigDataModelComponent), SystemGuids.IsoConfigGuid),
            (typeof(Zenlanix.Saving.Components.FlightConfigDataModelComponent), SystemGuids.FlightConfig),
            (typeof(Zenlanix.Saving.Components.DataTileConfigDataModelComponent), SystemGuids.DataTileConfig),
            (typeof(ShotTreeConfigDataModelComponent), SystemGuids.ShotTreeConfig),
            (typeof(TableConfigDataModelComponent), SystemGuids.TableConfig),
            (typeof(ClubAllConfigDataModelComponent), SystemGuids.ClubConfig),
        };

        // The parts of the pages made on demand that the pages look up: (page, path on its canvas, component found there).
        private static readonly (string Page, string Path, Type Component)[] DemandPageParts =
        {
            ("PerformanceFittingInformationPage", "", typeof(Zenlanix.UiManagment.PageComponents.PerformanceFittingInformationPageComponent)),
            ("PerformanceFittingPage", "", typeof(Zenlanix.PerformanceFitting.PerformanceFitMain)),
            ("LoginCreatePlayerPage", "", typeof(Zenlanix.UiManagment.PageComponents.LoginCreatePlayerPageComponent)),
            ("CreateFsxLivePlayerPage", "", typeof(Zenlanix.UiManagment.PageComponents.CreateFsxLivePlayerPageComponent)),
            ("InformationPopup", "", typeof(Assets.Scripts.Zenlanix.UiManagment.PageComponents.InformationPopupPageComponent)),
            ("InformationPopup", "Panel-Background/Panel-Parent/Text-Header", typeof(TMPro.TMP_Text)),
            ("InformationPopup", "Panel-Background/Panel-Parent/Text-Description", typeof(TMPro.TMP_Text)),
            ("InformationPopup", "Panel-Background/Panel-Parent/Button-FlatFill/ActualButton - Confirm", typeof(UnityEngine.UI.Button)),
            // The edit-target menu that the right-side menu's target toggle opens.
            (nameof(Zenlanix.UiManagment.Pages.TargetModeMenuPage), "", typeof(Zenlanix.Components.TargetPractice.TargetModeEditTargetMenuController)),
            // The session library row's delete confirmation.
            (nameof(Zenlanix.UiManagment.Pages.SessionDeleteConfirmationPopup), "", typeof(Data.Session.UI.SessionHistoryDeleteComponent)),
            // The signature fit's potential page, which its hit-shots step goes on to.
            (nameof(Zenlanix.UiManagment.Pages.PotentialPage), "", typeof(Zenlanix.UiManagment.PageComponents.PotentialPageComponent)),
        };

        // The questionnaire's panels, one per question in its order, the results last.
        private static readonly Type[] QuestionnairePanels =
        {
            typeof(Zenlanix.PerformanceFitting.PerformanceFitHandicapInput), typeof(Zenlanix.PerformanceFitting.PerformanceFitClubCategory),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitClubBrand), typeof(Zenlanix.PerformanceFitting.PerformanceFitClubModel),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitDriverLoft), typeof(Zenlanix.PerformanceFitting.PerformanceFitDriverLoftInput),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitDriverFlex), typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeight),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeightDesired), typeof(Zenlanix.PerformanceFitting.PerformanceFitDirectionTendency),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitDirectionTendencyDesired), typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShape),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShapeDesired), typeof(Zenlanix.PerformanceFitting.PerformanceFitPrimaryObjective),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitDriverAesthetics), typeof(Zenlanix.PerformanceFitting.PerformanceFitExcludeBrand),
            typeof(Zenlanix.PerformanceFitting.PerformanceFitDisplayResults),
        };

        // The tracers the panels index by their buttons' positions: one per answer but "don't know".
        private static readonly (Type Owner, string Field, int Count)[] QuestionnaireTracers =
        {
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeight), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotHeight>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeight), "_commonTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotHeight>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeightDesired), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotHeight>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotHeightDesired), "_commonTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotHeight>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitDirectionTendency), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.DirectionalTendency>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitDirectionTendencyDesired), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.DirectionalTendency>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShape), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotShape>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShape), "_blueTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotShape>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShapeDesired), "_highlightedTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotShape>().Length - 1),
            (typeof(Zenlanix.PerformanceFitting.PerformanceFitShotShapeDesired), "_blueTracers", Enum.GetValues<Assets.Scripts.Zenlanix.PerformanceFitting.ShotShape>().Length - 1),
        };

        // What the start finds by type on the objects that serialized references hold: (component, its field, component found there).
        private static readonly (Type Owner, string Field, Type Component)[] ReferenceParts =
        {
            (typeof(MultiMonitorToggle), "_screen", typeof(UnityEngine.UI.Image)),
            (typeof(Zenlanix.Pooling.ObjectPoolingController), "_poolablePrefab", typeof(LineRenderer)),
            (typeof(Zenlanix.Pooling.ObjectPoolingController), "_poolablePrefab", typeof(LineRenderingComponent)),
            (typeof(ApexGridRenderingSystem), "zLabel", typeof(TMPro.TMP_Text)),
            (typeof(ApexGridRenderingSystem), "yLabel", typeof(TMPro.TMP_Text)),
            (typeof(DisplaySettingsController), "_oneScreenText", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(DisplaySettingsController), "_highContrastImage", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(DisplaySettingsController), "_highContrastText", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(UnitDisplayController), "_buttonMPHText", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(Zenlanix.UiManagment.PageComponents.MainSettingsComponent), "_hideKeyboardImage", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(Zenlanix.UiManagment.PageComponents.MainSettingsComponent), "_hideKeyboardText", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(UniversalHeaderComponent), "_loadSessionButton", typeof(UnityEngine.UI.Button)),
            (typeof(UniversalHeaderComponent), "_exitButton", typeof(UnityEngine.UI.Button)),
            (typeof(UniversalHeaderComponent), "_backButton", typeof(UnityEngine.UI.Button)),
            (typeof(UniversalHeaderComponent), "_backToMainButton", typeof(UnityEngine.UI.Button)),
            (typeof(UniversalHeaderComponent), "_headerLogo", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(UniversalHeaderComponent), "_headerBackground", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(UniversalHeaderComponent), "_dropdownIcon", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            (typeof(UniversalHeaderComponent), "_dropdownText", typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent)),
            // The layout container initialises the club and isometric settings of the view it swaps in.
            (typeof(Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent), "layoutContainerComponent", typeof(Zenlanix.Saving.Components.ClubConfigDataModelComponent)),
            (typeof(Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent), "layoutContainerComponent", typeof(Zenlanix.Saving.Components.IsoConfigDataModelComponent)),
            (typeof(SessionLoadingScrollRectController), "_sessionButton", typeof(Data.Session.UI.SessionButtonComponent)),
            // The layout page takes the sizes of its view options and view switch panels at its start.
            (typeof(Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent), "viewsOptionPageComponent", typeof(Zenlanix.UiManagment.PageComponents.RectTransformParamsSetter)),
            (typeof(Zenlanix.UiManagment.PageComponents.DefaultLayoutPageComponent), "viewsSwitchPageComponent", typeof(Zenlanix.UiManagment.PageComponents.RectTransformParamsSetter)),
            // The licensing page's login panel (the page switches it on; its sign-in goes back to the page).
            (typeof(LicensingPageComponent), "_loginPanel", typeof(LicensingLoginPanel)),
            // The device panel's slots fade their device model text, and the panel sets the handedness texts' swap keys.
            (typeof(DeviceConnections.SlotComponent), "_deviceModelTMP", typeof(CanvasGroup)),
            (typeof(DeviceConnections.DeviceMainComponent), "_leftSlotHandednessTMP", typeof(TextSwapComponent)),
            (typeof(DeviceConnections.DeviceMainComponent), "_rightSlotHandednessTMP", typeof(TextSwapComponent)),
            // The club view's spin labels are set through their swap components as the spin display changes.
            (typeof(ClubAllConfigDataModelComponent), "textAxisTilt", typeof(TextSwapComponent)),
            (typeof(ClubAllConfigDataModelComponent), "textTotalSpin", typeof(TextSwapComponent)),
            // The subscription page sets its title and description through their swap components as it shows.
            (typeof(SubscriptionOptionsPageComponent), "_title", typeof(TextSwapComponent)),
            (typeof(SubscriptionOptionsPageComponent), "_description", typeof(TextSwapComponent)),
            // The data tile options page fades its panel.
            (typeof(Zenlanix.UiManagment.PageComponents.DataTileOptionsPageComponent), "_panel", typeof(CanvasGroup)),
            (typeof(ClubsAndTagsSelectionMenuController), "_selectedTagPrefab", typeof(SelectedTagItem)),
            // The clubs-and-tags menu's tags panel: a tab per tag group, with a row per tag.
            (typeof(TagsPanelController), "_tabPrefab", typeof(TabItemController)),
            (typeof(TabItemController), "_tagsPrefab", typeof(TagItemPanel)),
            // The settings page's tags subpage: a tab per tag group (its toggle, its tags' controller and visualizer, its name and
            // delete button, its help informer, whose controller is the tabs' layout).
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab", typeof(UnityEngine.UI.Toggle)),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab", typeof(Zenlanix.Tags.TagController)),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab", typeof(Zenlanix.Tags.TagVisualizer)),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab", typeof(Zenlanix.Tags.TagGroupComponent)),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab", typeof(TagManualInformer)),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabsLayout", typeof(TagManualController)),
            (typeof(Zenlanix.Tags.TagGroupComponent), "_deleteButton", typeof(UnityEngine.UI.Image)),
        };

        // The serialized references that the scene leaves unset, where a line takes another object when one is null: (component, its field).
        internal static readonly (Type Owner, string Field)[] UnsetReferences =
        {
            // The end-session dialog saves the layout of the default layout page's component.
            (typeof(Zenlanix.UiManagment.PageComponents.EndSessionDialogPageComponent), "layoutContainerComponent"),
            // The layout splitter's opposite shot tree splitter, which no line on a job's path reads (a blank one has no id to
            // register under).
            (typeof(LayoutDragComponent), nameof(LayoutDragComponent.OppositeShotTreeLayoutDragComponent)),
        };

        // The serialized references that hold a prefab the app copies (each copy with its own parts): (component, its field).
        internal static readonly (Type Owner, string Field)[] PrefabReferences =
        {
            // The session browser's rows.
            (typeof(SessionLoadingScrollRectController), "_sessionButton"),
            // The clubs-and-tags menu's ball buttons.
            (typeof(BallsPanelController), "_ballSelectionPrefab"),
            // The clubs-and-tags menu's chips of the chosen tags.
            (typeof(ClubsAndTagsSelectionMenuController), "_selectedTagPrefab"),
            // The tags panel's tabs and their tag rows; the settings page's tag group tabs.
            (typeof(TagsPanelController), "_tabPrefab"),
            (typeof(TabItemController), "_tagsPrefab"),
            (typeof(Zenlanix.Tags.TagLibraryVisualizer), "_groupTabPrefab"),
        };

        // The serialized lists that the start indexes: (component, its field, one blank element per index the code reads).
        private static readonly (Type Owner, string Field, int Count)[] IndexedParts =
        {
            // One toggle and one image per device type, indexed by the type.
            (typeof(Settings.Room.RoomConfigPanelController), "_deviceToggles", Enum.GetValues<Zenlanix.SDK.SDKDataModel.DeviceType>().Length),
            (typeof(Settings.Room.RoomConfigPanelController), "_deviceImages", Enum.GetValues<Zenlanix.SDK.SDKDataModel.DeviceType>().Length),
            // The room page's input fields, one per setting it fills and reads by the field's type (set below), each with its two
            // backgrounds, indexed 0 for its whole input and 1 for its decimal input.
            (typeof(Settings.Room.RoomConfigPanelController), "configInputFields", Enum.GetValues<Settings.Room.InputType>().Length),
            (typeof(Settings.Room.RoomConfigInputField), "activeBackgrounds", 2),
            // Each theme's colour: 0 white, 1 dark.
            (typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent), "Colors", 2),
            // Each theme's sprite: 0 white, 1 dark (the header shows the last on the main menu).
            (typeof(Zenlanix.ColorChangeSystem.Components.ChangeColorComponent), "Sprites", 2),
            // The signature fit's potential page: one data panel per kind of figure it shows, indexed by the kind.
            (typeof(Zenlanix.UiManagment.PageComponents.PotentialPageComponent), "_potentialDataPanels", Enum.GetValues<Zenlanix.UiManagment.Pages.PotentialPage.PanelsTypes>().Length),
        };

        /// <summary>The crash-reporting package's start, with the runtime configuration asset the app ships; off without SENTRY_DSN.</summary>
        public static IDisposable StartCrashReporting() =>
            Sentry.Unity.SentryInitialization.Init(ScriptableObject.CreateInstance<SentryRuntimeConfiguration>());

        // The camera data objects that CamerasController finds under "CameraSystemData/", each holding a blank camera
        // prefab and its parent; the isometric camera carries the virtual cameras its item reads.
        private static void CameraSystemData()
        {
            var root = new GameObject("CameraSystemData").transform;
            T Data<T>(string name) where T : Component
            {
                var data = new GameObject(name).AddComponent<T>();
                data.transform.SetParent(root);
                return data;
            }

            var isometric = Data<Zenlanix.CameraManagment.Data.IsometricCameraData>("IsometricCameraData");
            var virtualCameras = new[] { "_idleCamera", "_lookCamera", "_airFollowCamera", "_groundFollowCamera" };
            var isometricCamera = CameraPrefab("IsometricCamera", virtualCameras);
            foreach (var field in virtualCameras)
                Set(isometricCamera.GetComponent<Zenlanix.CameraManagment.Data.ChaseCameraVirtualCameraData>(), field,
                    isometricCamera.transform.Find(field).GetComponent<Cinemachine.CinemachineVirtualCamera>());
            Set(isometric, "_cameraPrefab", isometricCamera);
            Set(isometric, "_cameraParent", isometric.transform);
            var flightView = Data<Zenlanix.CameraManagment.Data.FlightViewCameraData>("FlightViewCameraData");
            flightView.topFlightViewCameraPrefab = CameraPrefab("TopFlightViewCamera");
            flightView.sideFlightViewCameraPrefab = CameraPrefab("SideFlightViewCamera");
            flightView.cameraParent = flightView.transform;
            foreach (var name in new[] { "HeatmapCameraData", "HittingViewCameraData", "ChaseCameraData" })
            {
                var data = Data<Zenlanix.CameraManagment.Data.SimpleCameraData>(name);
                data.cameraPrefab = CameraPrefab(name.Replace("Data", ""));
                data.cameraParent = data.transform;
            }
        }

        // A blank camera prefab: an asset outside the scene (registered as the build's assets are), whose copies wake.
        private static GameObject CameraPrefab(string name, params string[] virtualCameras)
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            prefab.AddComponent<Camera>();
            if (virtualCameras.Length > 0)
                prefab.AddComponent<Zenlanix.CameraManagment.Data.ChaseCameraVirtualCameraData>();
            foreach (var virtualCamera in virtualCameras)
                new GameObject(virtualCamera, typeof(Cinemachine.CinemachineVirtualCamera)).transform.SetParent(prefab.transform);
            Resources.Register("CameraSystemData/" + name, prefab);
            prefab.SetActive(true);
            return prefab;
        }

        // A data asset the app ships (Resources/Assets/<name>.json: its serialized fields as the engine keeps them); a field
        // that refers to other assets lists their files, each named after its asset's class.
        public static T Asset<T>(string name) where T : ScriptableObject => (T)Asset(typeof(T), name);

        private static ScriptableObject Asset(Type type, string name)
        {
            var asset = Blank(type);
            var json = JObject.Parse(Resources.Load<TextAsset>("Assets/" + name).text);
            for (var t = type; t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsArray && typeof(ScriptableObject).IsAssignableFrom(f.FieldType.GetElementType()) && json.Remove(f.Name, out var files))
                    {
                        var element = f.FieldType.GetElementType();
                        var assets = files.Select(file => Asset(element.Assembly.GetTypes().Single(c => c.Name == Path.GetFileName((string)file) && element.IsAssignableFrom(c)), (string)file)).ToArray();
                        var array = Array.CreateInstance(element, assets.Length);
                        Array.Copy(assets, array, assets.Length);
                        f.SetValue(asset, array);
                    }
            JsonUtility.FromJsonOverwrite(json.ToString(), asset);
            return asset;
        }

        // A blank asset as the engine loads one: its serialized arrays and lists are empty, not null.
        public static T Blank<T>() where T : ScriptableObject => (T)Blank(typeof(T));

        internal static ScriptableObject Blank(Type assetType)
        {
            var asset = ScriptableObject.CreateInstance(assetType);
            for (var type = assetType; type != typeof(ScriptableObject); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(asset) == null && ScenePlaceholders.EmptyList(f.FieldType) is System.Collections.IList empty)
                        f.SetValue(asset, empty);
            return asset;
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Roots.Add(go);
            return go;
        }

        private static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

        // What the engine does when it loads a scene: sets the serialized field from the scene's data.
        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

        // The serialized field of the name, on the target's class or a base class.
        private static FieldInfo Field(object target, string field)
        {
            var type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) type = type.BaseType;
            return type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }
    }
}
