/*
 * Wraps a UniRx Subject so owners push values with OnNext while outside code only sees an
 * IObservable; subscribers receive only values pushed after they subscribe.
 */
using System;
using UnityEngine;

using UniRx;

namespace Utils
{
    public class SObservable<T>
    {
        private Subject<T> _subject;
        public IObservable<T> AsObservable() => _subject.AsObservable();

        public SObservable()
        {
            _subject = CreateSubject<T>();
        }

        public void OnNext(T value)
        {
            _subject.OnNext(value);
        }

        private Subject<TValue> CreateSubject<TValue>()
        {
            return new Subject<TValue>();
        }
    }
}
