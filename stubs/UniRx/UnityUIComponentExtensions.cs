// Stand-in for UniRx: observables over the Unity stand-in's UI events (Button.onClick, Toggle/Slider/Scrollbar/ScrollRect/InputField onValueChanged).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>A Unit each time the button is clicked.</summary>
        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

        /// <summary>The toggle's state now, then each new state.</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
            => System.Reactive.Linq.Observable.Defer(() => toggle.onValueChanged.AsObservable().StartWith(toggle.isOn));

        /// <summary>The slider's value now, then each new value.</summary>
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
            => System.Reactive.Linq.Observable.Defer(() => slider.onValueChanged.AsObservable().StartWith(slider.value));

        /// <summary>A Unit each time the event is invoked.</summary>
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
            => Observable.FromEvent<UnityAction>(h => new UnityAction(h), h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));

        /// <summary>Each value the event is invoked with.</summary>
        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
            => Observable.FromEvent<UnityAction<T>, T>(h => new UnityAction<T>(h), h => unityEvent.AddListener(h), h => unityEvent.RemoveListener(h));
    }
}
