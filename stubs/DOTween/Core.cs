// Stand-in for DOTween: the core types (Tween, Tweener, TweenerCore, Sequence, the getter/setter delegates and plug-in options).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of a value read through a getter (as T1) and moved as T2 from its start to its end value.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly DOGetter<T1> _getter;
        readonly DOSetter<T1> _setter;
        readonly Func<T1, T2> _toPlug;
        readonly Func<T2, T1> _fromPlug;
        readonly Func<T2, T2, float, T2> _lerp;
        readonly Func<T2, T2, T2> _add;
        bool _relative;

        public T2 startValue;
        public T2 endValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toPlug, Func<T2, T1> fromPlug, Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add = null)
        {
            _getter = getter;
            _setter = setter;
            _toPlug = toPlug;
            _fromPlug = fromPlug;
            _lerp = lerp;
            _add = add;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal void SetRelative(bool relative) => _relative = relative;

        /// <summary>Sets the start value by hand, so the getter is not read when the tween starts.</summary>
        internal void SetStartValue(T2 value)
        {
            startValue = value;
            startValueSet = true;
        }

        bool startValueSet;

        protected override void OnStartup()
        {
            if (!startValueSet) startValue = _toPlug(_getter());
            if (_relative && _add != null) endValue = _add(startValue, endValue);
            startValueSet = true;
        }

        protected override void Apply(float easedProgress) => _setter(_fromPlug(_lerp(startValue, endValue, easedProgress)));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutQuad, InOutQuad, OutCubic }

    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>
    /// A running animation. It plays on the frame loop from the frame after it is made: each Update moves it by the frame's delta time, fires OnUpdate,
    /// and at its end fires OnComplete and, with auto-kill on (the default), kills itself.
    /// </summary>
    public abstract class Tween
    {
        public object id;
        public object target;
        public float duration;
        public TweenCallback onComplete;
        public TweenCallback onUpdate;

        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool killed;
        internal bool completed;
        internal bool started;
        internal Sequence owner;
        internal float position;      // time into the current loop
        internal int completedLoops;

        protected Tween()
        {
            TweenManager.Add(this);
        }

        /// <summary>Reads the start value (tweeners) or starts the children (sequences), once, when the tween first moves.</summary>
        protected virtual void OnStartup() { }

        /// <summary>Moves the tweened value to the given point of one loop (0 to 1, eased).</summary>
        protected abstract void Apply(float easedProgress);

        /// <summary>Moves a sequence's children to a time in the loop; a tweener applies its eased progress.</summary>
        internal virtual void GotoLoopTime(float time, bool forward)
        {
            float t = duration <= 0f ? 1f : Math.Min(1f, Math.Max(0f, time / duration));
            Apply(EaseManager.Evaluate(ease, t));
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            OnStartup();
        }

        /// <summary>Moves the tween on by dt seconds; gives true once it has completed.</summary>
        internal bool Step(float dt)
        {
            if (killed || completed) return completed;
            EnsureStarted();
            position += dt;
            while (true)
            {
                if (position < duration)
                {
                    GotoLoopTime(position, true);
                    onUpdate?.Invoke();
                    return false;
                }
                GotoLoopTime(duration, true);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    onUpdate?.Invoke();
                    Finish();
                    return true;
                }
                position -= duration;
                if (duration <= 0f) { onUpdate?.Invoke(); return false; }
                OnLoopRestart();
            }
        }

        internal virtual void OnLoopRestart() { }

        void Finish()
        {
            completed = true;
            isPlaying = false;
            onComplete?.Invoke();
            if (autoKill && owner == null) KillNow(false);
        }

        /// <summary>Jumps to the end: the end value is set and OnComplete fires (infinite loops stop at the end of the current loop).</summary>
        internal void CompleteNow()
        {
            if (killed || completed) return;
            EnsureStarted();
            if (loops >= 0) completedLoops = Math.Max(completedLoops, loops - 1);
            GotoLoopTime(duration, true);
            completedLoops = loops < 0 ? completedLoops + 1 : loops;
            onUpdate?.Invoke();
            Finish();
        }

        internal void KillNow(bool complete)
        {
            if (killed) return;
            if (complete) CompleteNow();
            if (killed) return;
            killed = true;
            isPlaying = false;
            TweenManager.Remove(this);
        }

        internal void Restart()
        {
            if (killed) return;
            position = 0f;
            completedLoops = 0;
            completed = false;
            isPlaying = true;
            if (started) GotoLoopTime(0f, false);
        }
    }

    public class Tweener : Tween
    {
        protected override void Apply(float easedProgress) { }
    }

    /// <summary>A tween made of other tweens, placed on its own timeline (appended tweens, intervals and callbacks).</summary>
    public sealed class Sequence : Tween
    {
        sealed class Entry { public float At; public Tween Tween; public TweenCallback Callback; public bool Fired; public float Applied; }

        readonly List<Entry> _entries = new List<Entry>();

        internal Sequence() { duration = 0f; ease = Ease.Linear; }

        internal void Add(float at, Tween tween)
        {
            if (tween == null) return;
            TweenManager.Remove(tween);
            tween.owner = this;
            tween.isPlaying = false;
            _entries.Add(new Entry { At = at, Tween = tween });
            duration = Math.Max(duration, at + TweenDuration(tween));
        }

        static float TweenDuration(Tween t) => t.loops < 0 ? t.duration : t.duration * t.loops;

        internal void AddCallback(float at, TweenCallback callback)
        {
            _entries.Add(new Entry { At = at, Callback = callback });
            duration = Math.Max(duration, at);
        }

        internal override void OnLoopRestart()
        {
            foreach (var e in _entries)
            {
                e.Fired = false;
                e.Applied = 0f;
                if (e.Tween != null) e.Tween.Restart();
            }
        }

        internal override void GotoLoopTime(float time, bool forward)
        {
            foreach (var e in _entries.ToArray())
            {
                if (e.Callback != null)
                {
                    if (!e.Fired && time >= e.At) { e.Fired = true; e.Callback(); }
                    continue;
                }
                var t = e.Tween;
                float childTime = time - e.At;
                if (t.killed || childTime < 0f) continue;
                float dt = childTime - e.Applied;
                if (dt > 0f || (!t.completed && (!t.started || t.duration <= 0f)))
                {
                    e.Applied = childTime;
                    t.Step(Math.Max(0f, dt));
                }
            }
        }

        protected override void Apply(float easedProgress) { }
    }
}
