using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Zenlanix.Tests
{
    /// <summary>
    /// The engine's state is process-wide, so the app's tests share one Bootstrap scene, opened by the host's own code,
    /// and run one at a time. The engine runs on a main thread of its own, as the player does: the tests hand it their
    /// bodies (<see cref="AppScene.Main"/>) and move its frame loop on themselves.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class App : ICollectionFixture<AppScene>
    {
        public const string Name = "App";
    }

    public sealed class AppScene : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        public Host.BootstrapScene.Opened Scene;
        /// <summary>The errors the app logged while the scene opened and ran its first frames.</summary>
        public readonly ConcurrentBag<string> StartErrors = new ConcurrentBag<string>();

        public AppScene()
        {
            new Thread(() => { foreach (var work in _work.GetConsumingEnumerable()) work(); }) { IsBackground = true, Name = "engine main" }.Start();
            Main(() =>
            {
                // The tests begin behind the SDK's screen and device licence checks, as a successful ScreenAPI.Initialize and
                // DeviceAPI.Initialize would leave them (no key); the hidden table's markers and the flight model's flag are
                // BehindSdkKey's. The host's start does neither.
                typeof(PRIBEVIO.ScreenAPI).GetField("_Initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
                ((bool[])typeof(PRIBEVIO.DeviceAPI).GetField("g_license", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[0] = true;
                Application.LogCallback log = (message, stackTrace, type) =>
                {
                    if (type == LogType.Exception || type == LogType.Error) StartErrors.Add(message + "\n" + stackTrace);
                };
                Application.logMessageReceivedThreaded += log;
                Scene = Host.BootstrapScene.Open(Path.Combine(Path.GetTempPath(), "zenlanix-tests-" + Guid.NewGuid().ToString("N")), (what, action) => action());
                Frames(120);
                Application.logMessageReceivedThreaded -= log;
            });
        }

        /// <summary>Runs the body on the engine's main thread and waits for it; what it throws is thrown here.</summary>
        public void Main(Action body)
        {
            ExceptionDispatchInfo failure = null;
            using var done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try { body(); }
                catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            failure?.Throw();
        }

        /// <summary>Runs the engine's frame loop as the player would, at 60 frames a second.</summary>
        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
                EngineLoop.RunFrame(1f / 60f);
        }

        /// <summary>Runs frames until the app's task is done (its continuations come back on the frame loop).</summary>
        public static T Wait<T>(Task<T> task, int maxFrames = 1200)
        {
            for (var i = 0; i < maxFrames && !task.IsCompleted; i++)
            {
                EngineLoop.RunFrame(1f / 60f);
                if (!task.IsCompleted) Thread.Sleep(1);
            }
            return task.GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Scene?.Cloud.Dispose();
            _work.CompleteAdding();
        }
    }
}
