/*
 * Polls the mouse on every game-object update and republishes it as observables: a
 * current-position property, plus left-button down and up events that carry the same position. The
 * Y axis is flipped against the screen coordinator's current resolution height. Polling starts in
 * the constructor, and its subscription is added to the base class's _disposables, so it lasts as
 * long as that collection is not disposed.
 */
using System;
using Zenlanix.Base;
using Tools.Screens;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Utils
{
    public class InputCoordinator: CoordinatorBase
    {
        readonly ScreenCoordinator _screenCoordinator;
        /// <summary>
        /// As a ReactiveProperty, it starts at zero, replays the latest position to new
        /// subscribers, and emits only when the position actually changes.
        /// </summary>
        private ReactiveProperty<Vector2> _onMouseMoveSubject = new(Vector2.zero);
        private Subject<Vector2> _onLeftMouseUpSubject = new Subject<Vector2>();
        private Subject<Vector2> _onLeftMouseDownSubject = new Subject<Vector2>();

        // necessary when panning / zooming reverses the input coordinate system
        public Vector2 InvertedMousePosition => _onMouseMoveSubject.Value;

        public IObservable<Vector2> OnLeftMouseDownObservable => _onLeftMouseDownSubject.AsObservable();
        public IObservable<Vector2> OnMouseMoveObservable => _onMouseMoveSubject.AsObservable();
        public IObservable<Vector2> OnLeftMouseUpObservable => _onLeftMouseUpSubject.AsObservable();

        public InputCoordinator(ScreenCoordinator screenCoordinator)
        {
            _screenCoordinator = screenCoordinator;

            CreateMouseMoveObservable();
        }

        // bottom left is 0,0
        Vector2 GetMousePositionInScreenCoordinates()
        {
            var mousePosBottomLeft = (Vector2)Input.mousePosition;
            // Example: with a resolution height of 1080, a raw mouse y of 1000 becomes 80.
            mousePosBottomLeft.y = _screenCoordinator.CurrentResolution.y - mousePosBottomLeft.y; // ExternalScreenResolution
            return mousePosBottomLeft;
        }

        void CreateMouseMoveObservable()
        {
            var pos = GetMousePositionInScreenCoordinates();
            
            Observable.EveryGameObjectUpdate()
                .Subscribe(_ =>
                {
                    pos = GetMousePositionInScreenCoordinates();
                    _onMouseMoveSubject.Value = pos;

                    // Down and up are tested independently in the same tick with the same
                    // position, so a press and release within one frame emit both, down first.
                    if (Input.GetMouseButtonDown(0))
                    {
                        _onLeftMouseDownSubject.OnNext(pos);
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        _onLeftMouseUpSubject.OnNext(pos);
                    }
                }).AddTo(_disposables);
        }
    }
}
