// Stand-in for UniRx: the main-thread dispatcher (a hidden MonoBehaviour on the Unity stand-in's frame loop), the frame-loop scheduler and Scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    /// <summary>The part of the frame a frame-based operator counts: Update.</summary>
    public enum FrameCountType { Update }

    /// <summary>
    /// Hidden component on a GameObject kept across scene loads. Each Update it runs the work posted to the main thread, the timed work
    /// that is due on the frame loop's clock (Time.time), and the per-frame callbacks of the frame-based operators; it also hosts their coroutines.
    /// </summary>
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher s_Instance;
        static bool s_Creating;
        static readonly object s_Lock = new object();
        static readonly Queue<Action> s_Posted = new Queue<Action>();
        static readonly List<Timed> s_Timed = new List<Timed>();
        static readonly List<FrameCallback> s_Update = new List<FrameCallback>();

        sealed class Timed { public float Due; public Action Action; public bool Cancelled; }

        sealed class FrameCallback { public Action Action; public bool Cancelled; }

        /// <summary>The dispatcher, made on first use on the calling thread (on a pool thread, at the next frame).</summary>
        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (s_Instance == null) Create();
                return s_Instance;
            }
        }

        static void Create()
        {
            if (Thread.CurrentThread.IsThreadPoolThread)
            {
                lock (s_Lock)
                {
                    if (s_Creating) return;
                    s_Creating = true;
                }
                EngineLoop.RunNextFrame(() => { s_Creating = false; Create(); });
                return;
            }
            if (s_Instance != null) return;
            var go = new GameObject("MainThreadDispatcher");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<MainThreadDispatcher>();
        }

        /// <summary>Runs the action in the next Update of the frame loop.</summary>
        internal static void Post(Action action)
        {
            lock (s_Lock) s_Posted.Enqueue(action);
            if (s_Instance == null) Create();
        }

        /// <summary>Runs the action in the first Update at which Time.time has moved on by dueSeconds.</summary>
        internal static IDisposable Schedule(float dueSeconds, Action action)
        {
            var t = new Timed { Due = Time.time + Math.Max(0f, dueSeconds), Action = action };
            lock (s_Lock) s_Timed.Add(t);
            if (s_Instance == null) Create();
            return Disposable.Create(() => t.Cancelled = true);
        }

        /// <summary>Calls the action in each Update, until the result is disposed.</summary>
        internal static IDisposable EveryFrame(FrameCountType type, Action action)
        {
            var cb = new FrameCallback { Action = action };
            var list = s_Update;
            lock (s_Lock) list.Add(cb);
            if (s_Instance == null) Create();
            return Disposable.Create(() =>
            {
                cb.Cancelled = true;
                lock (s_Lock) list.Remove(cb);
            });
        }

        /// <summary>Runs a coroutine on the dispatcher; disposing the result stops it.</summary>
        internal static IDisposable StartRoutine(IEnumerator routine)
        {
            var dispatcher = Instance;
            if (dispatcher == null) throw new InvalidOperationException("The main-thread dispatcher can only be made on the main thread");
            var coroutine = dispatcher.StartCoroutine(routine);
            return Disposable.Create(() => { if (dispatcher != null) dispatcher.StopCoroutine(coroutine); });
        }

        static void RunCallbacks(List<FrameCallback> list)
        {
            FrameCallback[] callbacks;
            lock (s_Lock) callbacks = list.ToArray();
            foreach (var cb in callbacks)
                if (!cb.Cancelled) Run(cb.Action);
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Update()
        {
            Action[] posted;
            lock (s_Lock) { posted = s_Posted.ToArray(); s_Posted.Clear(); }
            foreach (var a in posted) Run(a);

            List<Timed> due = new List<Timed>();
            lock (s_Lock)
            {
                for (int i = 0; i < s_Timed.Count; i++)
                    if (s_Timed[i].Cancelled || s_Timed[i].Due <= Time.time) { due.Add(s_Timed[i]); s_Timed.RemoveAt(i--); }
            }
            due.Sort((a, b) => a.Due.CompareTo(b.Due));
            foreach (var t in due) if (!t.Cancelled) Run(t.Action);

            RunCallbacks(s_Update);
        }

        void OnDestroy()
        {
            if (ReferenceEquals(s_Instance, this)) s_Instance = null;
        }
    }

    /// <summary>A System.Reactive scheduler whose work runs in the dispatcher's Update, timed on the frame loop's clock.</summary>
    internal sealed class MainThreadScheduler : IScheduler
    {
        public static readonly MainThreadScheduler Instance = new MainThreadScheduler();

        static readonly DateTimeOffset Origin = DateTimeOffset.UtcNow;

        public DateTimeOffset Now => Origin + TimeSpan.FromSeconds(Time.time);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
            => Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var inner = new SerialDisposable();
            var cancel = new BooleanFlag();
            Action run = () => { if (!cancel.Set) inner.Disposable = action(this, state); };
            IDisposable pending;
            if (dueTime <= TimeSpan.Zero)
            {
                MainThreadDispatcher.Post(run);
                pending = Disposable.Empty;
            }
            else pending = MainThreadDispatcher.Schedule((float)dueTime.TotalSeconds, run);
            return Disposable.Create(() => { cancel.Set = true; pending.Dispose(); inner.Dispose(); });
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
            => Schedule(state, dueTime - Now, action);

        sealed class BooleanFlag { public volatile bool Set; }
    }

    public static class Scheduler
    {
        /// <summary>Runs work on the thread pool.</summary>
        public static IScheduler ThreadPool => ThreadPoolScheduler.Instance;
    }
}
