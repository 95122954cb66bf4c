/*
 * Checks the screen size every frame and, whenever it differs from the last size seen, updates the
 * static ScreenScale and publishes a ScreenProperties through OnScreenChangeObservable. In the
 * editor the size comes from the main game view, found by reflection; otherwise it comes from
 * Screen.currentResolution. Dispose stops the per-frame check.
 */
using System;
using System.Reflection;
using UniRx;
using UnityEngine;
using Utils;

namespace Tools.Screens
{
    public class ScreenCoordinator : IDisposable
    {
        /// <summary>
        /// A BehaviorSubject replays its latest value to new subscribers, so a subscriber that
        /// arrives before the first change receives null first.
        /// </summary>
        private BehaviorSubject<ScreenProperties> _onScreenChangeSubject = new(null);
        public IObservable<ScreenProperties> OnScreenChangeObservable => _onScreenChangeSubject.AsObservable();
        public Vector2 CurrentResolution => Application.isEditor ? GetMainGameViewSize() : Screen.currentResolution.Size();
        private Vector2 _lastResolution = Vector2.zero;
        private Vector2 _baseScreenSize = new Vector2(1920, 1080);

        /// <summary>
        /// ScreenScale is static, so every instance writes the same value. It is the ratio of
        /// diagonals: 1280x720 gives 1468.6 / 2202.9, about 0.667.
        /// </summary>
        public static float ScreenScale = 1f;
        private IDisposable _disposable;

        public ScreenCoordinator()
        {
            _disposable = Observable.IntervalFrame(1).Subscribe(frame =>
            {
                // _lastResolution starts at zero, so the first frame with a nonzero size always
                // counts as a change.
                if (CurrentResolution.Equals(_lastResolution)) return;
                // Compute new screen scale based on new resolution
                ScreenScale = CurrentResolution.magnitude / _baseScreenSize.magnitude;
                _lastResolution = CurrentResolution;
                OnResolutionChange(CurrentResolution);
            });
        }

        private Vector2 GetMainGameViewSize()
        {
            // This reflects on the editor's GameView type and is reached only when
            // Application.isEditor is true.
            var gameView = System.Type.GetType("UnityEditor.GameView,UnityEditor");
            var getSizeOfMainGameView = gameView.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
            return (Vector2)getSizeOfMainGameView.Invoke(null, null);
        }

        private void OnResolutionChange(Vector2 res)
        {
            // The float size is truncated to int for the Resolution fields.
            ScreenProperties properties = new ScreenProperties
            {
                Resolution = new Resolution{width = (int)res.x, height = (int)res.y},
                Orientation = Screen.orientation
            };
            _onScreenChangeSubject.OnNext(properties);
        }

        public void Dispose()
        {
            _disposable?.Dispose();
        }
    }

    public class ScreenProperties
    {
        public Resolution Resolution;
        public ScreenOrientation Orientation;

        public float Width => Resolution.width;
        public float Height => Resolution.height;
        
        public override string ToString()
        {
            return $"{nameof(Resolution)}: {Resolution}, {nameof(Orientation)}: {Orientation}".ZenlanixBlue().Bold().Italic();
        }
    }
}
