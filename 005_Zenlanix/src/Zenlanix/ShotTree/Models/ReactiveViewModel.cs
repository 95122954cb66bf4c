/*
 * Wraps a value of type T in a UniRx subject so that each non-null assignment to Value, or each
 * SetAsDirty call, is pushed through OnChange to subscribers of OnChangeObservable. Subclasses can
 * override OnChange and can add their own subscriptions to Disposables, so Dispose releases them
 * along with the internal one. ChangeType starts as Created, and Consumed resets it to None.
 */
using System;
using Zenlanix.Repositories;
using UniRx;

namespace Zenlanix.ShotTree.Models
{
    public class ReactiveViewModel<T> : IDisposable
    {
        public SessionViewType SessionViewType
        {
            get => _sessionViewType;
            // Once the type is Live it is locked, so any later assignment is ignored, even one
            // back to Live.
            set
            {
                if (_sessionViewType == SessionViewType.Live)
                    return;
                _sessionViewType = value;
            }
        }

        public ViewModelChangeType ChangeType
        {
            get;
            protected set;
        }

        public void Consumed()
        {
            ChangeType = ViewModelChangeType.None;
        }
        private SessionViewType _sessionViewType;

        public void SetAsDirty()
        {
            _isDirty = true;
            // Unlike the Value setter, this publishes even when the current value is null.
            _subject.OnNext(_value);
        }

        private bool _isDirty;
        protected Subject<T> _subject = new Subject<T>();
        protected CompositeDisposable _disposables = new CompositeDisposable();
        protected Subject<T> _onChangeSubject = new Subject<T>();
        protected T _value;

        public T Value
        {
            get => _value;
            set
            {
                _value = value;

                if ((object)value == null)
                    return;
                _subject.OnNext(value);
            }
        }

        public CompositeDisposable Disposables => _disposables;

        public IObservable<T> OnChangeObservable => _onChangeSubject.AsObservable();

        protected ReactiveViewModel(T value)
        {
            // Value is assigned before OnChange is subscribed, so the initial value goes through
            // _subject with no listener and never reaches OnChangeObservable.
            Value = value ?? default(T);
            _subject.Subscribe(OnChange).AddTo(_disposables);
            ChangeType = ViewModelChangeType.Created;
        }

        protected virtual void OnChange(T property)
        {
            _onChangeSubject.OnNext(Value);
        }

        public virtual void Dispose()
        {
            _disposables?.Dispose();
        }
    }
}
