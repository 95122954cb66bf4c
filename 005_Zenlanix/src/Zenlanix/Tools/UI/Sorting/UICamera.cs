/*
 * Sets the serialized camera's depth to 1.2 once, about 5 milliseconds after Awake. Disposing the
 * timer in OnDestroy cancels the pending change if the object is destroyed first.
 */
using System;
using UniRx;
using UnityEngine;

namespace Zenlanix.Tools.UI.Sorting
{
    public class UICamera : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        private IDisposable _disposable;
        
        private void Awake()
        {
            SetupTimer();
        }

        private void SetupTimer()
        {
            _disposable = Observable
            .Timer(TimeSpan.FromMilliseconds(5))
            .Subscribe(x => _camera.depth = 1.2f);
        }

        private void OnDestroy()
        {
            _disposable?.Dispose();
        }
    }
}
