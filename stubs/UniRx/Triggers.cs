// Stand-in for UniRx.Triggers: hidden components that turn a GameObject's messages (OnDestroy, Update, pointer enter, mouse enter) into observables.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Disposes what was added to it when its GameObject is destroyed.</summary>
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly CompositeDisposable _disposables = new CompositeDisposable();
        bool _destroyed;

        /// <summary>
        /// Internal in this stub. UniRx declares AddDisposableOnDestroy public, so code in other
        /// assemblies can add disposables there.
        /// </summary>
        internal void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (_destroyed) disposable.Dispose();
            else _disposables.Add(disposable);
        }

        void OnDestroy()
        {
            if (_destroyed) return;
            _destroyed = true;
            _disposables.Dispose();
        }
    }

    [DisallowMultipleComponent]
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        Subject<Unit> _update;

        void Update() => _update?.OnNext(Unit.Default);

        public IObservable<Unit> UpdateAsObservable() => _update ??= new Subject<Unit>();

        void OnDestroy() => _update?.OnCompleted();
    }

    [DisallowMultipleComponent]
    public class ObservablePointerEnterTrigger : MonoBehaviour, IPointerEnterHandler
    {
        Subject<PointerEventData> _subject;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => _subject?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerEnterAsObservable() => _subject ??= new Subject<PointerEventData>();

        void OnDestroy() => _subject?.OnCompleted();
    }

    /// <summary>Turns the OnMouseEnter message the engine sends to its GameObject into an observable.</summary>
    [DisallowMultipleComponent]
    public class ObservableMouseTrigger : MonoBehaviour
    {
        Subject<Unit> _onMouseEnter;

        void OnMouseEnter() => _onMouseEnter?.OnNext(Unit.Default);

        public IObservable<Unit> OnMouseEnterAsObservable() => _onMouseEnter ??= new Subject<Unit>();

        void OnDestroy() => _onMouseEnter?.OnCompleted();
    }

    public static class ObservableTriggerExtensions
    {
        static T GetOrAdd<T>(GameObject gameObject) where T : Component => gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();

        /// <summary>A Unit in each Update of the component's GameObject; completes when it is destroyed.</summary>
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
            return GetOrAdd<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
        }

        public static IObservable<Unit> OnMouseEnterAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
            return GetOrAdd<ObservableMouseTrigger>(component.gameObject).OnMouseEnterAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this UIBehaviour component)
        {
            if (component == null || component.gameObject == null) return Observable.Empty<PointerEventData>();
            return GetOrAdd<ObservablePointerEnterTrigger>(component.gameObject).OnPointerEnterAsObservable();
        }
    }
}
