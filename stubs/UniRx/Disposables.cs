// Stand-in for UniRx: Disposable, CompositeDisposable and SerialDisposable, handing on to System.Reactive's disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using RxDisposables = System.Reactive.Disposables;

namespace UniRx
{
    public static class Disposable
    {
        public static readonly IDisposable Empty = RxDisposables.Disposable.Empty;

        /// <summary>A disposable that runs the action once, on its first Dispose.</summary>
        internal static IDisposable Create(Action disposeAction) => RxDisposables.Disposable.Create(disposeAction);
    }

    /// <summary>Disposes every item it holds when it is disposed; items added after that are disposed at once.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly RxDisposables.CompositeDisposable _inner;

        public CompositeDisposable() { _inner = new RxDisposables.CompositeDisposable(); }
        public CompositeDisposable(params IDisposable[] disposables) { _inner = new RxDisposables.CompositeDisposable(disposables); }

        public int Count => _inner.Count;
        public bool IsReadOnly => false;

        public void Add(IDisposable item) => _inner.Add(item);
        public bool Remove(IDisposable item) => _inner.Remove(item);
        /// <summary>Disposes and removes every item; the composite stays usable.</summary>
        public void Clear() => _inner.Clear();
        public bool Contains(IDisposable item) => _inner.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => _inner.CopyTo(array, arrayIndex);
        public void Dispose() => _inner.Dispose();
        public IEnumerator<IDisposable> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Holds one disposable; setting a new one disposes the previous one.</summary>
    public sealed class SerialDisposable : IDisposable
    {
        readonly RxDisposables.SerialDisposable _inner = new RxDisposables.SerialDisposable();

        public IDisposable Disposable { get => _inner.Disposable; set => _inner.Disposable = value; }
        public void Dispose() => _inner.Dispose();
    }

    /// <summary>Takes its disposable once; disposing before that disposes it as soon as it is set.</summary>
    internal sealed class SingleAssignmentDisposable : IDisposable
    {
        readonly RxDisposables.SingleAssignmentDisposable _inner = new RxDisposables.SingleAssignmentDisposable();

        public IDisposable Disposable { get => _inner.Disposable; set => _inner.Disposable = value; }
        public void Dispose() => _inner.Dispose();
    }
}
