// Stand-in for UniRx: Subject and BehaviorSubject, handing on to System.Reactive's subjects.
using System;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>Passes each item to the observers subscribed at that moment.</summary>
    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly RxSubjects.Subject<T> _inner = new RxSubjects.Subject<T>();

        public void OnNext(T value) => _inner.OnNext(value);
        public void OnError(Exception error) => _inner.OnError(error);
        public void OnCompleted() => _inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.Dispose();
    }

    /// <summary>Keeps the latest item and hands it to each new observer first.</summary>
    public sealed class BehaviorSubject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly RxSubjects.BehaviorSubject<T> _inner;

        public BehaviorSubject(T defaultValue) { _inner = new RxSubjects.BehaviorSubject<T>(defaultValue); }

        public T Value => _inner.Value;
        public void OnNext(T value) => _inner.OnNext(value);
        public void OnError(Exception error) => _inner.OnError(error);
        public void OnCompleted() => _inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.Dispose();
    }
}
