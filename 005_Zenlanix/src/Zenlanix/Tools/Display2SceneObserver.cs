/*
 * Three seconds after initialization, a one-shot UniRx timer calls FadeOutAndDisable on the
 * serialized background canvas group.
 */
using System;
using Zenlanix.Tools.Base;
using UniRx;
using UnityEngine;

namespace Zenlanix.Tools
{
    public class Display2SceneObserver : SceneCoordinatorObserverBase{
        #region Variables
        private                 const           float       TimerDelay              = 3f;

        [SerializeField]        private         CanvasGroup _background             = null;
        #endregion

        #region Private Functions
        protected override void Initialize()
        {
            // Observable.Timer emits a single value after the delay, so the background is faded
            // only once per Initialize call.
            Observable.Timer(TimeSpan.FromSeconds(TimerDelay)).Subscribe(x =>
            {
                _background.FadeOutAndDisable(0.5f);
            });
        }
        #endregion
    }
}
