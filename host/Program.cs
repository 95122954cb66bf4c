// The start: stands in for the Unity engine's part and no more. It opens the "Bootstrap" scene as the engine would
// (BootstrapScene), runs the frame loop for some frames and prints what happened.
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
        private static int Main(string[] args)
        {
            var frames = args.Length > 0 && int.TryParse(args[0], out var n) ? n : 300;
            var log = new ErrorLog(Console.Error);
            Console.SetError(log);

            var errors = 0;
            var opened = BootstrapScene.Open(Path.Combine(Path.GetTempPath(), "zenlanix-host-" + Environment.ProcessId),
                (what, action) => Step(what, action, ref errors));
            using var cloud = opened.Cloud;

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
