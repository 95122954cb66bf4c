/*
 * Creates a BehaviorSubject seeded with a freshly constructed collection, so each new subscriber
 * receives that collection at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UniRx
{
    public static class RxHelper
    {
        public static BehaviorSubject<T> NewCollectionBehaviorSubject<T>() where T : ICollection, new()
        {
            return new BehaviorSubject<T>(new T());
        }
    }
}
