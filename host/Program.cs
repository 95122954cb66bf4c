// The start: stands in for the Unity engine's part and no more. It opens the "Bootstrap" scene as the engine would.
// There is no scene file, so the scene's root objects are made here: the Zenject SceneContext with the app's installers,
// the app's initializer and the scene components that the installers look up; the assets the scene would hand them are
// blank placeholders. Then it runs the container and the frame loop for some frames and prints what happened.
// Usage: dotnet run --project host [-- frames]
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
    internal static class Program
    {
        private static readonly List<GameObject> Roots = new List<GameObject>();

        private static int Main(string[] args)
        {
            var frames = args.Length > 0 && int.TryParse(args[0], out var n) ? n : 300;
            var log = new ErrorLog(Console.Error);
            Console.SetError(log);

            // The app's files go to a fresh temp folder; the scenes in build order open with the first.
            var dataDir = Path.Combine(Path.GetTempPath(), "zenlanix-host-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataDir, "persistent"));
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(dataDir, "Data"));
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(AppContext.BaseDirectory, "Resources"));
            Environment.SetEnvironmentVariable("SEGMENT_RECORD_FILE", Path.Combine(dataDir, "segment.jsonl"));
            Environment.SetEnvironmentVariable("UNITY_BUILD_SCENES", string.Join(",",
                Zenlanix.Tools.SceneId.BOOTSTRAP_SCENE, Zenlanix.Tools.SceneId.LOADER_SCENE, Zenlanix.Tools.SceneId.MAIN_SCENE,
                Zenlanix.Tools.SceneId.UI_SCENE, Zenlanix.Tools.SceneId.ADDITIVEDRIVINGRANGE_SCENE));

            // The cloud web API: its stand-in, on this machine.
            using var cloud = new CloudApi.CloudApiServer();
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

            var errors = 0;
            Step("SceneContext.Run (installers, injection, IInitializables)", () => sceneContext.Run(), ref errors);
            // Then the scene wakes: the context, the initializer (early in the execution order: its Awake makes the service
            // locator that the other components' OnEnable read), then the rest.
            foreach (var root in Roots.OrderBy(r => r == context ? 0 : r == initializer.gameObject ? 1 : 2))
                Step($"Awake/OnEnable of {root.name}", () => root.SetActive(true), ref errors);

            Console.WriteLine($"[host] running {frames} frames");
            for (var i = 0; i < frames; i++)
                Step($"frame {i}", () => EngineLoop.RunFrame(1f / 60f), ref errors);

            Console.WriteLine($"[host] after {frames} frames ({Time.time:0.0} s):");
            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                Console.WriteLine($"[host]   scene {scene.name}: {scene.GetRootGameObjects().Length} root objects");
            }
            Console.WriteLine($"[host]   objects: {string.Join(", ", UnityEngine.Object.FindObjectsOfType<GameObject>(true).Select(g => g.name))}");
            var locator = ServiceLocator.Instance;
            var services = locator == null ? Array.Empty<string>() : typeof(ServiceLocator).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetValue(locator) != null).Select(p => p.Name).ToArray();
            Console.WriteLine($"[host]   services the initializer registered: {services.Length} of {typeof(ServiceLocator).GetProperties(BindingFlags.Instance | BindingFlags.Public).Length}: {string.Join(", ", services)}");
            Console.WriteLine($"[host]   licence key stored: {(PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey) == "" ? "none" : "yes")}");
            Step("device check", () =>
            {
                var live = ServiceLocator.Instance?.DeviceConnectionHandler?.GetLiveConnectionTypes();
                Console.WriteLine($"[host]   devices connected: {(live == null ? "no device handler" : live.Count == 0 ? "none" : string.Join(", ", live))}");
            }, ref errors);
            string sdk;
            try { new PRIBEVIO.FlightEquation(); sdk = "initialised"; }
            catch (Exception e) { sdk = "not initialised with a key (" + e.Message + ")"; }
            Console.WriteLine($"[host]   device SDK (flight model): {sdk}");
            Application.Quit();
            Console.WriteLine($"[host] failed host steps: {errors}; errors and warnings the app logged: {log.Counts.Values.Sum()} ({log.Counts.Count} kinds, each shown once above)");
            foreach (var entry in log.Counts.Where(e => e.Value > 1))
                Console.WriteLine($"[host]   {entry.Value,5} x {entry.Key}");
            Console.Out.Flush();
            // Like the engine's player, the process ends here even where the app left threads running.
            Environment.Exit(0);
            return 0;
        }

        // The engine's console: each error or warning the app logs is shown the first time, then only counted.
        private sealed class ErrorLog : StringWriter
        {
            private readonly TextWriter _out;
            public readonly Dictionary<string, int> Counts = new Dictionary<string, int>();

            public ErrorLog(TextWriter output) { _out = output; }

            public override void WriteLine(string value)
            {
                var lines = (value ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                var key = string.Join(" ", lines.Take(2));
                lock (Counts)
                {
                    Counts[key] = Counts.TryGetValue(key, out var c) ? c + 1 : 1;
                    if (c == 0) _out.WriteLine(string.Join("\n    ", lines.Take(4)));
                }
            }
        }

        // A blank asset as the engine loads one: its serialized arrays and lists are empty, not null.
        private static T Blank<T>() where T : ScriptableObject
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
        private static void Set(object target, string field, object value)
        {
            var info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            info.SetValue(target, value);
        }

        private static void Step(string what, Action action, ref int errors)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors++;
                var inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                Console.WriteLine($"[host] {what} failed: {e.GetType().Name}: {e.Message}" + (inner != e ? $" <- {inner.GetType().Name}: {inner.Message}" : ""));
                e = inner;
                foreach (var line in e.StackTrace?.Split('\n').Take(4) ?? Array.Empty<string>())
                    Console.WriteLine("[host]   " + line.Trim());
            }
        }
    }
}
