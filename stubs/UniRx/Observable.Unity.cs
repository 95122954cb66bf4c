// Stand-in for UniRx: the frame-based observables (EveryUpdate, IntervalFrame, NextFrame, TimerFrame, DelayFrame, ObserveEveryValueChanged,
// FromCoroutine, AsAsyncOperationObservable), run on the Unity stand-in's frame loop through the hidden dispatcher.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>The frame number (0, 1, 2, ...) in each Update from the next one on.</summary>
        public static IObservable<long> EveryUpdate() => EveryFrame(FrameCountType.Update);

        /// <summary>
        /// Here this is the same as EveryUpdate; in UniRx it follows the Update messages of its
        /// MainThreadDispatcher object.
        /// </summary>
        public static IObservable<long> EveryGameObjectUpdate() => EveryFrame(FrameCountType.Update);

        static IObservable<long> EveryFrame(FrameCountType type)
            => Rx.Create<long>(observer =>
            {
                long count = 0;
                return MainThreadDispatcher.EveryFrame(type, () => observer.OnNext(count++));
            });

        /// <summary>0, 1, 2, ... once every intervalFrameCount frames.</summary>
        public static IObservable<long> IntervalFrame(int intervalFrameCount, FrameCountType frameCountType = FrameCountType.Update)
            => TimerFrame(intervalFrameCount, intervalFrameCount, frameCountType);

        /// <summary>One item (0) after dueTimeFrameCount frames, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
            => Rx.Create<long>(observer =>
            {
                int frames = 0;
                var subscription = new SingleAssignmentDisposable();
                subscription.Disposable = MainThreadDispatcher.EveryFrame(frameCountType, () =>
                {
                    if (++frames < Math.Max(1, dueTimeFrameCount)) return;
                    subscription.Dispose();
                    observer.OnNext(0);
                    observer.OnCompleted();
                });
                return subscription;
            });

        /// <summary>0 after dueTimeFrameCount frames, then 1, 2, ... every periodFrameCount frames.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, int periodFrameCount, FrameCountType frameCountType = FrameCountType.Update)
            => Rx.Create<long>(observer =>
            {
                int frames = 0;
                long count = 0;
                int next = Math.Max(1, dueTimeFrameCount);
                return MainThreadDispatcher.EveryFrame(frameCountType, () =>
                {
                    if (++frames < next) return;
                    frames = 0;
                    next = Math.Max(1, periodFrameCount);
                    observer.OnNext(count++);
                });
            });

        /// <summary>A Unit in the next frame, then completes.</summary>
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
            => Rx.Select(TimerFrame(1, frameCountType), _ => Unit.Default);

        /// <summary>Each notification frameCount frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
            => Rx.Create<T>(observer =>
            {
                var pending = new CompositeDisposable();
                void Later(Action action)
                {
                    var timer = new SingleAssignmentDisposable();
                    pending.Add(timer);
                    timer.Disposable = System.ObservableExtensions.Subscribe(TimerFrame(frameCount, frameCountType), _ => { pending.Remove(timer); action(); });
                }
                var subscription = System.ObservableExtensions.Subscribe(source,
                    x => Later(() => observer.OnNext(x)),
                    e => Later(() => observer.OnError(e)),
                    () => Later(observer.OnCompleted));
                return new CompositeDisposable(subscription, pending);
            });

        /// <summary>
        /// The value that property reads from source: at once, then each frame in which it has changed. Completes when source is
        /// destroyed (a Unity object) or collected.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
        {
            // fastDestroyCheck is ignored in this stub. In UniRx it completes the sequence as soon
            // as a GameObject source is destroyed, without waiting for the next frame's check.
            if (source == null) return Empty<TProperty>();
            var weak = new WeakReference(source);
            bool isUnityObject = source is UnityEngine.Object;
            source = null;
            return Rx.Create<TProperty>(observer =>
            {
                var comparer = EqualityComparer<TProperty>.Default;
                var target = (TSource)weak.Target;
                if (target == null) { observer.OnCompleted(); return Disposable.Empty; }
                TProperty last;
                try { last = propertySelector(target); }
                catch (Exception e) { observer.OnError(e); return Disposable.Empty; }
                target = null;
                observer.OnNext(last);

                var subscription = new SingleAssignmentDisposable();
                subscription.Disposable = MainThreadDispatcher.EveryFrame(frameCountType, () =>
                {
                    var current = (TSource)weak.Target;
                    if (current == null || isUnityObject && !(UnityEngine.Object)(object)current)
                    {
                        subscription.Dispose();
                        observer.OnCompleted();
                        return;
                    }
                    TProperty value;
                    try { value = propertySelector(current); }
                    catch (Exception e) { subscription.Dispose(); observer.OnError(e); return; }
                    if (comparer.Equals(last, value)) return;
                    last = value;
                    observer.OnNext(value);
                });
                return subscription;
            });
        }

        /// <summary>Runs the coroutine on the dispatcher; the coroutine itself sends its items to the observer.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
            => Rx.Create<T>(observer => MainThreadDispatcher.StartRoutine(coroutine(observer)));

        /// <summary>The operation, once it is done, then completes.</summary>
        public static IObservable<T> AsAsyncOperationObservable<T>(this T asyncOperation) where T : AsyncOperation
            => FromCoroutine<T>(observer => WaitFor(asyncOperation, observer));

        static IEnumerator WaitFor<T>(T operation, IObserver<T> observer) where T : AsyncOperation
        {
            while (!operation.isDone) yield return null;
            observer.OnNext(operation);
            observer.OnCompleted();
        }
    }
}
