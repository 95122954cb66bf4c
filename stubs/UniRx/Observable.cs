// Stand-in for UniRx: the Observable factory methods and operators, handing on to System.Reactive; time-based ones run on the frame-loop scheduler.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        // ---- factories ----

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<T> Return<T>(T value) => Rx.Return(value, System.Reactive.Concurrency.ImmediateScheduler.Instance);

        public static IObservable<T> Empty<T>() => Rx.Empty<T>(System.Reactive.Concurrency.ImmediateScheduler.Instance);

        /// <summary>One item (0) after dueTime on the frame loop's clock, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, MainThreadScheduler.Instance);

        /// <summary>0, 1, 2, ... once every period on the frame loop's clock.</summary>
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, MainThreadScheduler.Instance);

        /// <summary>A Unit each time the event fires: addHandler and removeHandler attach and detach the handler.</summary>
        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler)
            => Rx.Create<Unit>(observer =>
            {
                Action handler = () => observer.OnNext(Unit.Default);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler)
            => Rx.Create<T>(observer =>
            {
                Action<T> handler = observer.OnNext;
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        /// <summary>Like FromEvent(add, remove), for an event of another delegate type: conversion turns the Unit handler into one.</summary>
        public static IObservable<Unit> FromEvent<TDelegate>(Func<Action, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
            => Rx.Create<Unit>(observer =>
            {
                var handler = conversion(() => observer.OnNext(Unit.Default));
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler)
            => Rx.Create<TEventArgs>(observer =>
            {
                var handler = conversion(observer.OnNext);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        /// <summary>Lists of the sources' n-th items, in source order.</summary>
        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources) => Rx.Zip(sources);

        public static IObservable<IList<T>> Zip<T>(IEnumerable<IObservable<T>> sources) => Rx.Zip(sources);

        // ---- operators ----

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);

        /// <summary>The first item, then completes; an error if the source ends empty. Does not block.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] others)
        {
            var all = new List<IObservable<T>> { first };
            all.AddRange(others);
            return Rx.Merge(all);
        }

        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] others)
        {
            var all = new List<IObservable<T>> { first };
            all.AddRange(others);
            return Rx.Concat(all);
        }

        public static IObservable<TR> Zip<T1, T2, TR>(this IObservable<T1> first, IObservable<T2> second, Func<T1, T2, TR> selector) => Rx.Zip(first, second, selector);

        public static IObservable<TR> CombineLatest<T1, T2, TR>(this IObservable<T1> first, IObservable<T2> second, Func<T1, T2, TR> selector) => Rx.CombineLatest(first, second, selector);

        /// <summary>
        /// Pairs the latest item of each side: once both sides have a new item since the last pair, emits the pair and waits for new items on both
        /// again. Completes when either side completes with no item waiting to be paired.
        /// </summary>
        public static IObservable<TR> ZipLatest<T1, T2, TR>(this IObservable<T1> first, IObservable<T2> second, Func<T1, T2, TR> selector)
            => Rx.Create<TR>(observer =>
            {
                var gate = new object();
                T1 left = default; T2 right = default;
                bool hasLeft = false, hasRight = false, leftDone = false, rightDone = false;

                void Publish()
                {
                    if (!hasLeft || !hasRight) return;
                    hasLeft = hasRight = false;
                    TR value;
                    try { value = selector(left, right); }
                    catch (Exception e) { observer.OnError(e); return; }
                    observer.OnNext(value);
                    if (leftDone || rightDone) observer.OnCompleted();
                }

                var d1 = first.Subscribe(
                    x => { lock (gate) { left = x; hasLeft = true; Publish(); } },
                    e => { lock (gate) observer.OnError(e); },
                    () => { lock (gate) { leftDone = true; if (!hasLeft) observer.OnCompleted(); } });
                var d2 = second.Subscribe(
                    x => { lock (gate) { right = x; hasRight = true; Publish(); } },
                    e => { lock (gate) observer.OnError(e); },
                    () => { lock (gate) { rightDone = true; if (!hasRight) observer.OnCompleted(); } });
                return new CompositeDisposable(d1, d2);
            });

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);

        /// <summary>Each item later by dueTime on the frame loop's clock.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, MainThreadScheduler.Instance);

        /// <summary>Hides the source's own type (a subject can't be cast back).</summary>
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, System.Reactive.Concurrency.IScheduler scheduler) => Rx.SubscribeOn(source, scheduler);

        /// <summary>Subscribes to the source in the dispatcher's next Update, on the frame loop's thread.</summary>
        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source) => Rx.SubscribeOn(source, MainThreadScheduler.Instance);

        /// <summary>Lets a stream be awaited: the await ends with its last item when it completes (an error if it completes empty).</summary>
        public static System.Reactive.Subjects.AsyncSubject<T> GetAwaiter<T>(this IObservable<T> source) => Rx.GetAwaiter(source);

        /// <summary>Hands each notification on in the dispatcher's next Update, on the frame loop's thread, each in a work item of its
        /// own, as UniRx does: an observer that throws is logged, and the next notification still comes.</summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => new MainThreadObservable<T>(source);

        sealed class MainThreadObservable<T> : IObservable<T>
        {
            readonly IObservable<T> _source;

            public MainThreadObservable(IObservable<T> source) { _source = source; }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                var stopped = new System.Reactive.Disposables.BooleanDisposable();
                void Post(Action<IObserver<T>> notify) => MainThreadDispatcher.Post(() => { if (!stopped.IsDisposed) notify(observer); });
                var subscription = _source.Subscribe(System.Reactive.Observer.Create<T>(value => Post(o => o.OnNext(value)), error => Post(o => o.OnError(error)), () => Post(o => o.OnCompleted())));
                return System.Reactive.Disposables.StableCompositeDisposable.Create(subscription, stopped);
            }
        }
    }
}
