// Stand-in for the Unity engine: the frame loop a host drives (Start, Update, coroutines, LateUpdate, destroys, time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<Behaviour> s_Active = new List<Behaviour>();
        static readonly HashSet<Behaviour> s_ActiveSet = new HashSet<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> s_TimedDestroys = new List<(Object, float)>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly FrameSynchronizationContext s_SyncContext = new FrameSynchronizationContext();
        static readonly List<Action> s_NextFrame = new List<Action>();

        static readonly List<(AsyncOperation op, System.Threading.Tasks.Task task, Action onDone)> s_Tasks = new List<(AsyncOperation, System.Threading.Tasks.Task, Action)>();

        /// <summary>Completes the operation on the frame loop once the task has finished.</summary>
        internal static void CompleteWhenDone(AsyncOperation op, System.Threading.Tasks.Task task, Action onDone)
        {
            lock (s_Tasks) s_Tasks.Add((op, task, onDone));
        }

        static void CompleteTasks()
        {
            (AsyncOperation op, System.Threading.Tasks.Task task, Action onDone)[] done;
            lock (s_Tasks) { done = s_Tasks.Where(t => t.task.IsCompleted).ToArray(); foreach (var d in done) s_Tasks.Remove(d); }
            foreach (var d in done) { Safe(() => d.onDone?.Invoke()); d.op.Complete(); }
        }

        class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }

        /// <summary>Makes async continuations on the calling thread run inside the frame loop, as on the engine's main thread.</summary>
        public static void InstallSynchronizationContext()
        {
            if (SynchronizationContext.Current != s_SyncContext) SynchronizationContext.SetSynchronizationContext(s_SyncContext);
        }

        /// <summary>Runs an action at the start of the next frame.</summary>
        public static void RunNextFrame(Action action) { lock (s_NextFrame) s_NextFrame.Add(action); }

        /// <summary>Runs one frame: pending Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            InstallSynchronizationContext();
            Time.Advance(deltaTime);
            Input.BeginFrame();

            Action[] next;
            lock (s_NextFrame) { next = s_NextFrame.ToArray(); s_NextFrame.Clear(); }
            foreach (var a in next) Safe(a);

            CompleteTasks();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, whatever deltaTime is. Unity runs it
            // zero or more times per frame on a fixed timestep.
            foreach (var b in Snapshot()) if (Runnable(b)) Call(b, "FixedUpdate");
            RunStarts();
            foreach (var b in Snapshot()) if (Runnable(b)) Call(b, "Update");
            RunInvokes();
            StepCoroutines(false);
            s_SyncContext.Drain();
            SceneManagement.SceneManager.Tick();
            foreach (var b in Snapshot()) if (Runnable(b)) Call(b, "LateUpdate");
            // OnGUI runs once per frame here. Unity calls it several times a frame, once per GUI
            // event such as layout and repaint.
            foreach (var b in Snapshot()) if (Runnable(b)) Call(b, "OnGUI");
            StepCoroutines(true);
            RunTimedDestroys();
            FlushDestroys();
        }

        static Behaviour[] Snapshot() => s_Active.ToArray();

        /// <summary>Sends a message to every enabled behaviour, as the engine does for OnApplicationQuit / OnApplicationFocus.</summary>
        internal static void Broadcast(string message, object arg = null)
        {
            foreach (var b in Snapshot())
                if (b && b.m_EnableCalled)
                {
                    if (arg == null) MessageCache.Invoke(b, message);
                    else MessageCache.Invoke(b, message, arg);
                }
        }
        static bool Runnable(Behaviour b) => b && b.m_EnableCalled && b.m_Started && !b.m_DestroyPending;

        static void RunStarts()
        {
            foreach (var b in Snapshot())
            {
                if (!b || b.m_Started || !b.m_EnableCalled) continue;
                b.m_Started = true;
                var r = MessageCache.Invoke(b, "Start");
                if (r is IEnumerator e && b is MonoBehaviour mb && b) StartCoroutine(mb, e);
            }
        }

        static void Call(Behaviour b, string message)
        {
            MessageCache.Invoke(b, message);
        }

        internal static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Register(Behaviour b)
        {
            if (s_ActiveSet.Add(b)) s_Active.Add(b);
        }

        internal static void Unregister(Behaviour b)
        {
            if (s_ActiveSet.Remove(b)) s_Active.Remove(b);
        }

        internal static void Forget(Component c)
        {
            if (c is Behaviour b) Unregister(b);
            if (c is MonoBehaviour mb) { StopCoroutinesOf(mb); CancelInvoke(mb, null); }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj) => s_DestroyQueue.Add(obj);
        internal static void ScheduleDestroy(Object obj, float at) => s_TimedDestroys.Add((obj, at));

        static void RunTimedDestroys()
        {
            foreach (var d in s_TimedDestroys.Where(d => d.at <= Time.time).ToArray())
            {
                s_TimedDestroys.Remove(d);
                Object.Destroy(d.obj);
            }
        }

        /// <summary>Carries out the destroys asked for this frame.</summary>
        public static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in batch) Safe(() => o.DestroyNow());
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            c.Step();
            if (c.m_Done) s_Coroutines.Remove(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_Coroutines.Where(c => c.m_Owner == owner && c.m_Root == routine).ToArray()) StopCoroutine(c);
        }

        internal static void StopCoroutinesOf(Behaviour owner, string methodName = null)
        {
            foreach (var c in s_Coroutines.Where(c => c.m_Owner == (object)owner && (methodName == null || c.m_Root.GetType().Name.Contains("<" + methodName + ">"))).ToArray())
                StopCoroutine(c);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) { s_Coroutines.Remove(c); continue; }
                if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (c.m_StartFrame == Time.frameCount && !(endOfFrame && c.m_Wait is WaitForEndOfFrame)) continue;
                if (!c.Ready(endOfFrame)) continue;
                c.Step();
                if (c.m_Done) s_Coroutines.Remove(c);
            }
        }

        // ---- Invoke ----
        internal static void ScheduleInvoke(MonoBehaviour target, string method, float delay, float repeat)
            => s_Invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method)
            => s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method)
            => s_Invokes.Any(i => i.target == (object)target && (method == null || i.method == method));

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (!i.target) { s_Invokes.Remove(i); continue; }
                if (i.at > Time.time) continue;
                if (i.repeat > 0f) i.at += i.repeat; else s_Invokes.Remove(i);
                if (i.target.isActiveAndEnabled || i.repeat <= 0f) MessageCache.Invoke(i.target, i.method);
            }
        }

        sealed class FrameSynchronizationContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback cb, object state)> m_Queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Enqueue((d, state)); }
            /// <summary>
            /// Send runs the callback at once on the calling thread. Unity's context, when called
            /// from another thread, queues the callback for the main thread and waits for it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;

            public void Drain()
            {
                int guard = 10000;
                while (guard-- > 0)
                {
                    (SendOrPostCallback cb, object state) item;
                    lock (m_Queue) { if (m_Queue.Count == 0) return; item = m_Queue.Dequeue(); }
                    Safe(() => item.cb(item.state));
                }
            }
        }
    }

    // Finds and calls the engine's messages (Awake, Start, Update, ...) by name, as the engine does.
    internal static class MessageCache
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, withArg ? name + "/1" : name);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == (withArg ? 1 : 0));
                    if (m != null) break;
                }
                s_Methods[key] = m;
                return m;
            }
        }

        /// <summary>Calls the parameterless message.</summary>
        public static object Invoke(object target, string name) => Call(target, Find(target.GetType(), name, false), null);

        /// <summary>Calls the message with one argument, or without it where the method takes none (SendMessage, OnApplicationFocus).</summary>
        public static object Invoke(object target, string name, object arg) => Call(target, Find(target.GetType(), name, true) ?? Find(target.GetType(), name, false), arg);

        static object Call(object target, MethodInfo m, object arg)
        {
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
