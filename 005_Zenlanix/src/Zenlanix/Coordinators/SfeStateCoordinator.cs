/*
 * Holds one global SfeState in a BehaviorSubject that starts at None; new subscribers get the
 * current state at once, and every SetState call emits, even when the value is unchanged.
 */
using System;
using UniRx;

namespace Zenlanix.Coordinators
{
    public static class SfeStateCoordinator
    {
        public static IObservable<SfeState> OnStateChangeObservable => _onStateChangeSubject.AsObservable();
        public static SfeState State => _onStateChangeSubject.Value;

        private static BehaviorSubject<SfeState> _onStateChangeSubject = new BehaviorSubject<SfeState>(SfeState.None);

        public static void SetState(SfeState state)
        {
            _onStateChangeSubject.OnNext(state);
        }
    }
}
