// Stand-in for UniRx: ReactiveProperty, a value whose changes are observable (a new observer gets the current value first).
using System;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        static readonly IEqualityComparer<T> Comparer = EqualityComparer<T>.Default;

        T _value;
        bool _hasValue;
        Subject<T> _publisher = new Subject<T>();
        bool _disposed;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            _value = initialValue;
            _hasValue = true;
        }

        /// <summary>Setting a value equal to the current one notifies no one.</summary>
        public T Value
        {
            get => _value;
            set
            {
                if (_hasValue && Comparer.Equals(_value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        /// <summary>
        /// Private here; UniRx makes SetValueAndForceNotify public, so it can notify even when the
        /// value is unchanged.
        /// </summary>
        void SetValueAndForceNotify(T value)
        {
            _value = value;
            _hasValue = true;
            if (!_disposed) _publisher.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (_disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            var subscription = _publisher.Subscribe(observer);
            if (_hasValue) observer.OnNext(_value);
            return subscription;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _publisher.OnCompleted();
            _publisher.Dispose();
        }

        public override string ToString() => _value == null ? "(null)" : _value.ToString();
    }
}
