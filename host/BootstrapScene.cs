// The start's scene opening: what the engine does when it opens the "Bootstrap" scene, and no more. There is no scene
// file, so the scene's root objects are made here: the Zenject SceneContext with the app's installers, the app's
// initializer and the scene components that the installers look up; the assets the scene would hand them are blank
// placeholders. Program runs it; the app's tests open the scene through it too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(dataDir, "Data"));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Resources"));
            Environment.SetEnvironmentVariable("SEGMENT_RECORD_FILE", Path.Combine(dataDir, "segment.jsonl"));
            Environment.SetEnvironmentVariable("UNITY_BUILD_SCENES", string.Join(",",
                Zenlanix.Tools.SceneId.BOOTSTRAP_SCENE, Zenlanix.Tools.SceneId.LOADER_SCENE, Zenlanix.Tools.SceneId.MAIN_SCENE,
                Zenlanix.Tools.SceneId.UI_SCENE, Zenlanix.Tools.SceneId.ADDITIVEDRIVINGRANGE_SCENE));

            // The cloud web API: its stand-in, on this machine.
            var cloud = new CloudApi.CloudApiServer();
            cloud.Start();
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", cloud.BaseUrl);
            Console.WriteLine($"[host] data folder {dataDir}; cloud stand-in at {cloud.BaseUrl}");

            SceneManager.activeSceneChanged += (_, scene) => Console.WriteLine($"[host] active scene: {scene.name}");
            Console.WriteLine($"[host] opening scene {SceneManager.GetActiveScene().name}");

            // The Bootstrap scene's root objects, inactive until the context has injected them (Zenject's SceneContext wakes first).
            var saveLibrary = Blank<Zenlanix.Saving.SaveLibrary>();
            var context = Root("SceneContext");
            var sceneContext = context.AddComponent<SceneContext>();
            var global = context.AddComponent<Zenject.Installers.GlobalInstaller>();
            Set(global, "_saveLibrary", saveLibrary);
            Set(global, "_viewLibrary", Blank<ViewLibrary>());
            Set(global, "_clubLibrary", Blank<Zenlanix.DataStructures.Club.ClubLibrary>());
            Set(global, "_uiColorSettings", Blank<Zenlanix.Global.Settings.UIColorSettings>());
            Set(global, "_clubsAndTagsSelectionMenuColorSettings", Blank<Zenlanix.Global.Settings.ClubsAndTagsSelectionMenuColorSettings>());
            var fsx = context.AddComponent<FSXInstaller>();
            foreach (var view in new[] { "_topView", "_sideView", "_isometric", "_hitting" })
                Set(fsx, view + "LineRenderingSystem", Root(view.TrimStart('_') + "LineRenderingSystem").AddComponent<LineRenderingSystem>());
            Set(fsx, "_targetFlagObject", Root("TargetFlag"));
            Set(fsx, "_targetGreenObject", Root("TargetGreen"));
            sceneContext.Installers.Add(global);
            sceneContext.Installers.Add(fsx);

            // The scene components that the installers bind from the hierarchy (their scene wiring is not here).
            foreach (var type in new[] { typeof(UIScreenCollector), typeof(Zenlanix.Global.Settings.ThemeCoordinator), typeof(MonitorSelection.MultiMonitorComponent),
                         typeof(Zenlanix.WorldToScreenSpace.WorldToScreenSpaceController), typeof(Zenlanix.Components.FlightView.FlightViewRender),
                         typeof(DisplaySettingsController), typeof(DistanceMarkerRenderingSystem), typeof(DynamicContainer) })
                Root(type.Name).AddComponent(type);

            // The scene objects that the app finds by name, active from the start (GameObject.Find sees only active objects).
            new GameObject("DynamicObjectParent");
            var heatmap = new GameObject("Heatmap");
            heatmap.AddComponent<HeatmapDataHolder>().mesh = heatmap.AddComponent<MeshRenderer>();

            // The app's initializer, with the scene's flight simulation and the same save library asset.
            var flightSimulation = Root("FlightSimulation").AddComponent<Zenlanix.Flight.FlightSimulation>();
            var initializer = Root("FSXProInitializer").AddComponent<FSXPro.FSXProInitializer>();
            Set(initializer, "_saveLibrary", saveLibrary);
            Set(initializer, "_flightSimulation", flightSimulation);

            // ---- h6: the reports page's ReportController (its UI is blank placeholders), with the report layouts the app ships
            // (ReportLayouts) handed to it where the scene would.
            var reportController = Root("ReportController").AddComponent<Zenlanix.Reports.Components.ReportController>();
            void BlankReferences(Component component)
            {
                for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (f.IsDefined(typeof(SerializeField)) && f.GetValue(component) == null && f.FieldType != typeof(Zenlanix.Screenshots.ScreenshotViewController)
                            && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract))
                        {
                            var child = new GameObject(f.Name);
                            child.transform.SetParent(component.transform);
                            f.SetValue(component, f.FieldType == typeof(GameObject) ? child : child.AddComponent(f.FieldType));
                        }
            }
            BlankReferences(reportController);
            foreach (var part in reportController.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c != reportController && c.GetType().Assembly == reportController.GetType().Assembly))
                BlankReferences(part);
            Set(reportController, "_reports", ReportLayouts.Load());
            // The renderer's screenshot view is made after the context has run: its injection needs the screenshot scene's
            // EllipseRenderingSystem, which no installer here binds (the shipped layout has no screenshot module).
            void BlankScreenshotView() => Set(reportController.GetComponentInChildren<Zenlanix.Reports.Components.ReportRenderer>(true), "screenshotViewController",
                new GameObject("screenshotViewController").AddComponent<Zenlanix.Screenshots.ScreenshotViewController>());
            // The settings save model that the app reads by its key (handedness for the shown values, the colour theme), until
            // the save library asset is handed over.
            var settings = ScriptableObject.CreateInstance<Zenlanix.Saving.SettingsDataModel>();
            settings.SetGuidKey(Guid.Parse("4a8bebcb-535a-4e04-a8e9-33dbdee411e2"));
            Set(saveLibrary, "saveDataModels", new Zenlanix.Saving.SaveDataModel[] { settings });
            // ---- end of h6's block

            step("SceneContext.Run (installers, injection, IInitializables)", () => sceneContext.Run());
            BlankScreenshotView(); // h6's block, above
            // Then the scene wakes: the context, the initializer (early in the execution order: its Awake makes the service
            // locator that the other components' OnEnable read), then the rest.
            foreach (var root in Roots.OrderBy(r => r == context ? 0 : r == initializer.gameObject ? 1 : 2))
                step($"Awake/OnEnable of {root.name}", () => root.SetActive(true));
            return new Opened { DataDir = dataDir, Cloud = cloud, Context = sceneContext, Initializer = initializer };
        }

        // A blank asset as the engine loads one: its serialized arrays and lists are empty, not null.
        public static T Blank<T>() where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            for (var type = typeof(T); type != typeof(ScriptableObject); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(asset) == null
                        && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(asset, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            return asset;
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Roots.Add(go);
            return go;
        }

        // What the engine does when it loads a scene: sets the serialized field from the scene's data.
        public static void Set(object target, string field, object value)
        {
            var info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            info.SetValue(target, value);
        }
    }
}
