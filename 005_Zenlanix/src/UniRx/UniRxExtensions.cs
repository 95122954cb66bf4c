/*
 * Extension operators over UniRx observables. The subscription shortcuts drop the value or swallow
 * errors, and other helpers delay each item by a timer or to the end of the frame. The rest filter
 * items, map them to Unit, or zip two streams into tuples or the first stream's value. Each helper
 * returns a new observable or a subscription and keeps no state of its own, except MeasureTime,
 * which captures its start time when called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace UniRx
{
    public static class UniRxExtensions
    {
        /// <summary>
        /// Passed as the onError handler, so an error ends the subscription quietly instead of
        /// reaching UniRx's default error handling.
        /// </summary>
        static void EmptyErrorHandler(Exception e) { }
        
        public static IDisposable Subscribe(this IObservable<Unit> observable, Action onNext)
        {
            // The Unit value is discarded, and a null onNext is tolerated rather than throwing.
            return observable.Subscribe(x =>
            {
                onNext?.Invoke();
            });
        }
        
        /// <summary>
        /// Subscribes to an observable. Exceptions will be ignored
        /// </summary>
        /// <returns>The subscribe ignore error.</returns>
        /// <param name="observable">Observable.</param>
        /// <param name="onNext">On next.</param>
        /// <param name="onCompleted">On completed.</param>
        public static IDisposable SubscribeIgnoreError<T>(this IObservable<T> observable, Action<T> onNext, Action onCompleted = null)
        {
            return observable.Subscribe(x =>
            {
                onNext?.Invoke(x);
            }, EmptyErrorHandler, onCompleted);
        }
        
        public static IObservable<T> WaitForSeconds<T>(this IObservable<T> observable, double seconds)
        {
            // SelectMany starts an independent timer per item, so delays overlap instead of
            // queuing. For example, with seconds = 2, items at 0s and 0.5s come out at 2s and
            // 2.5s.
            return observable
                .SelectMany(x =>
                {
                    T value = x;
                    return Observable.Timer(TimeSpan.FromSeconds(seconds))
                        .Select(_ => value);
                });
        }

        public static IObservable<T> WhenValueEquals<T>(this IObservable<T> observable, T toCompare)
        {
            return observable.Where(value => value.Equals(toCompare));
        }

        public static IObservable<T> DelayTilEndOfFrame<T>(this IObservable<T> observable)
        {
            IObservable<T> CreateObservable(T item) => Observable.FromCoroutine<T>(observer => DelayTilEndOfFrame(observer, item));

            IEnumerator DelayTilEndOfFrame(IObserver<T> observer, T item)
            {
                // Resumes after the current frame has rendered; OnCompleted then ends the inner
                // stream so SelectMany stops tracking it.
                yield return new WaitForEndOfFrame();

                observer.OnNext(item);
                observer.OnCompleted();
            }

            // フラットに並べられた中身のItemを元に、Observableを生成できる
            return observable.SelectMany(item => CreateObservable(item));
        }

        public static IObservable<Unit> ToUnitObservable<T>(this IObservable<T> observable)
        {
            Unit toUnit(T value) => Unit.Default;
            return observable.Select(toUnit);
        }
        
        public static IObservable<T> ZipFirst<T>(this IObservable<T> observable, IObservable<T> otherObservable)
        {
            // Zip pairs items by index and First keeps only the first pair, so the result emits
            // once, after both sources have emitted. The other stream's value is discarded, and
            // per Rx semantics First signals an error if the zip completes without a pair.
            T selector(T origValue, T otherValue) => origValue;
            return observable.Zip(otherObservable, selector).First();;
        }

        public static IObservable<Tuple<T, R>> ZipAsTuple<T, R>(this IObservable<T> observable, IObservable<R> otherObservable)
        {
            Tuple<T, R> selector(T first, R second) => new Tuple<T, R>(first, second);
            return observable.Zip(otherObservable, selector);
        }
        
        public static IObservable<Tuple<T, R>> ZipLatestAsTuple<T, R>(this IObservable<T> observable, IObservable<R> otherObservable)
        {
            Tuple<T, R> selector(T first, R second) => new Tuple<T, R>(first, second);
            // Unlike ZipAsTuple, which pairs the nth item of each stream, ZipLatest pairs the most
            // recent values and waits for both sides to produce a new one before emitting again.
            return observable.ZipLatest(otherObservable, selector);
        }
        
        /// <summary>
        /// Lets a Subject&lt;Unit&gt; be triggered without naming Unit.Default at each call site.
        /// </summary>
        public static void OnNext(this Subject<Unit> subject)
        {
            subject.OnNext(Unit.Default);
        }

        public static IObservable<T> MeasureTime<T>(this IObservable<T> observable, string key)
        {
            // The start time is taken once, when MeasureTime is called rather than at
            // subscription, and every item's elapsed time is measured from that one instant.
            var start = DateTime.Now;
            return observable.Select(x =>
            {
                var span = (DateTime.Now - start).TotalMilliseconds;
                return x;
            });
        }
    }
}
