// Stand-in for UniRx: Subscribe with callbacks, and AddTo, which ties a subscription to a CompositeDisposable or to a GameObject's life.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class ObserverExtensions
    {
        /// <summary>
        /// Subscribes with callbacks; an error with no onError is thrown on. Where System.Reactive's own Subscribe overloads are also in scope
        /// (a file with using System) they are chosen first, as this one needs its optional arguments filled; both do the same.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext = null, Action<Exception> onError = null, Action onCompleted = null)
            => source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));

        sealed class AnonymousObserver<T> : IObserver<T>
        {
            readonly Action<T> _onNext;
            readonly Action<Exception> _onError;
            readonly Action _onCompleted;

            public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                _onNext = onNext;
                _onError = onError;
                _onCompleted = onCompleted;
            }

            public void OnNext(T value) => _onNext?.Invoke(value);

            public void OnError(Exception error)
            {
                if (_onError == null) throw error;
                _onError(error);
            }

            public void OnCompleted() => _onCompleted?.Invoke();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes the subscription when the GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, component.gameObject);
        }
    }
}
