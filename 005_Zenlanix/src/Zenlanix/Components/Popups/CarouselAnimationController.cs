/*
 * Animates a five-slot UI Toolkit carousel of VisualElements. Indices 0 and 4 are placeholders
 * kept at zero scale, and indices 1 to 3 are the visible left, center and right cards.
 * SetStartingPositions stores the list, places the cards one frame after the first element
 * initializes, grows the center card and shrinks the placeholders. The shift methods then move
 * each slot one step and retween scales, and ScaleCenterCard enlarges whichever element currently
 * sits at index 2. The list reference is shared state: every public method except ScaleCenterCard
 * replaces it, and the constructor's screen-change handler rereads it to restore the resting
 * layout.
 */
namespace Zenlanix.Components.Popups
{
    using System;
    using System.Collections.Generic;
    using DG.Tweening;
    using global::Tools.Screens;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UIElements;

    public class CarouselAnimationController : IDisposable
    {
        /// <summary>
        /// Duration in seconds of every scale tween started by this class.
        /// </summary>
        private const float QuarterSecondTime = 0.25f;
        private const int LeftPlaceholderCardIndex = 0;
        private const int LeftCardIndex = 1;
        private const int CenterCardIndex = 2;
        private const int RightCardIndex = 3;
        private const int RightPlaceholderCardIndex = 4;
        private const float Leftmost = 25;
        /// <summary>
        /// Left and the left placeholder share the value 25, so in the resting layout index 0 sits
        /// at the same horizontal spot as index 1, hidden by its zero scale.
        /// </summary>
        private const float Left = 25;
        private const float Center = 50;
        private const float Right = 75;
        private const float Rightmost = 85;

        /// <summary>
        /// Enlarges the center card to 125 percent on x and y while leaving z at 1.
        /// </summary>
        private readonly Vector3 _scaleUp = new Vector3(1.25f, 1.25f, 1f);
        /// <summary>
        /// Shrinks side cards to 75 percent on all three axes.
        /// </summary>
        private readonly Vector3 _scaleDown = new Vector3(.75f, .75f, .75f);
        private ScreenCoordinator _screenCoordinator;
        private IDisposable _screenCoordDisposable;
        private IDisposable _disposable;
        private List<VisualElement> _elementsList;
        private Tweener _tweener;

        public CarouselAnimationController(ScreenCoordinator screenCoordinator)
        {
            _screenCoordinator = screenCoordinator;
            // Each screen change is handled one frame later. Null values are skipped, and any
            // other value returns the five elements to the resting layout. This requires
            // SetStartingPositions to have stored a list of at least five elements first.
            _screenCoordDisposable = _screenCoordinator.OnScreenChangeObservable
                .DelayFrame(1)
                .Subscribe(x =>
                {
                    if (x == null)
                    {
                        return;
                    }

                    _elementsList[LeftPlaceholderCardIndex].PositionHorizontallyWithinParent(Left);
                    _elementsList[LeftCardIndex].PositionHorizontallyWithinParent(Left);
                    _elementsList[CenterCardIndex].PositionHorizontallyWithinParent(Center);
                    _elementsList[RightCardIndex].PositionHorizontallyWithinParent(Right);
                    _elementsList[RightPlaceholderCardIndex].PositionHorizontallyWithinParent(Rightmost);
                });
        }

        public void SetStartingPositions(List<VisualElement> visualElements)
        {
            _elementsList = visualElements;
            // Positions are applied one frame after the first element reports initialization,
            // while the scale tweens below start at once.
            _disposable = visualElements[LeftPlaceholderCardIndex].OnInitialized()
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    _elementsList[LeftPlaceholderCardIndex].PositionHorizontallyWithinParent(Left);
                    _elementsList[LeftCardIndex].PositionHorizontallyWithinParent(Left);
                    _elementsList[CenterCardIndex].PositionHorizontallyWithinParent(Center);
                    _elementsList[RightCardIndex].PositionHorizontallyWithinParent(Right);
                    _elementsList[RightPlaceholderCardIndex].PositionHorizontallyWithinParent(Rightmost);
                });

            DOTween.To(() => visualElements[CenterCardIndex].transform.scale,
                x => visualElements[CenterCardIndex].transform.scale = x,
                _scaleUp, QuarterSecondTime).Play();

            // Placeholders tween to zero scale so they stay invisible while parked beside the
            // visible cards.
            DOTween.To(() => _elementsList[LeftPlaceholderCardIndex].transform.scale,
                x => _elementsList[LeftPlaceholderCardIndex].transform.scale = x,
                Vector3.zero, QuarterSecondTime).Play();

            DOTween.To(() => _elementsList[RightPlaceholderCardIndex].transform.scale,
                x => _elementsList[RightPlaceholderCardIndex].transform.scale = x,
                Vector3.zero, QuarterSecondTime).Play();
        }

        /// <summary>
        /// Moves each slot one step to the left. Index 0 is placed at 85 and shrinks to zero, index
        /// 1 stays at 25 and shrinks to 0.75, index 2 goes to 25, index 3 goes to 50 and shrinks to
        /// 0.75, and index 4 goes to 75. Index 2 is not rescaled here, so enlarging the new center
        /// is left to ScaleCenterCard.
        /// </summary>
        public void ShiftCarouselLeft(List<VisualElement> visualElements)
        {
            _elementsList = visualElements;

            // Set up Left Placeholder Card
            _elementsList[LeftPlaceholderCardIndex].PositionHorizontallyWithinParent(Rightmost);
            DOTween.To(() => _elementsList[LeftPlaceholderCardIndex].transform.scale,
                x => _elementsList[LeftPlaceholderCardIndex].transform.scale = x,
                Vector3.zero, QuarterSecondTime).Play();

            // Set up Left Card
            _elementsList[LeftCardIndex].PositionHorizontallyWithinParent(Left);
            DOTween.To(() => _elementsList[LeftCardIndex].transform.scale,
                x => _elementsList[LeftCardIndex].transform.scale = x,
                _scaleDown, QuarterSecondTime).Play();

            // Set up Center Card
            _elementsList[CenterCardIndex].PositionHorizontallyWithinParent(Left);

            // Set up Right Card
            _elementsList[RightCardIndex].PositionHorizontallyWithinParent(Center);
            DOTween.To(() => _elementsList[RightCardIndex].transform.scale,
                x => _elementsList[RightCardIndex].transform.scale = x,
                _scaleDown, QuarterSecondTime).Play();

            // Set Up Right Placeholder Card
            _elementsList[RightPlaceholderCardIndex].PositionHorizontallyWithinParent(Right);
        }

        /// <summary>
        /// Mirror of ShiftCarouselLeft. Index 4 is placed at 25 and shrinks to zero, index 3 goes
        /// to 85 and shrinks to 0.75, index 2 goes to 75, index 1 goes to 50 and shrinks to 0.75,
        /// and index 0 goes to 25 with no scale change.
        /// </summary>
        public void ShiftCarouselRight(List<VisualElement> visualElements)
        {
            _elementsList = visualElements;

            // Set up Right Placeholder Card
            _elementsList[RightPlaceholderCardIndex].PositionHorizontallyWithinParent(Left);
            DOTween.To(() => _elementsList[RightPlaceholderCardIndex].transform.scale,
                x => _elementsList[RightPlaceholderCardIndex].transform.scale = x,
                Vector3.zero, QuarterSecondTime).Play();

            // Set up Right Card
            _elementsList[RightCardIndex].PositionHorizontallyWithinParent(Rightmost);
            DOTween.To(() => _elementsList[RightCardIndex].transform.scale,
                x => _elementsList[RightCardIndex].transform.scale = x,
                _scaleDown, QuarterSecondTime).Play();

            // Set up Center Card
            _elementsList[CenterCardIndex].PositionHorizontallyWithinParent(Right);

            // Set up Left Card
            _elementsList[LeftCardIndex].PositionHorizontallyWithinParent(Center);
            DOTween.To(() => _elementsList[LeftCardIndex].transform.scale,
                x => _elementsList[LeftCardIndex].transform.scale = x,
                _scaleDown, QuarterSecondTime).Play();

            // Set Up Left Placeholder Card
            _elementsList[LeftPlaceholderCardIndex].PositionHorizontallyWithinParent(Left);
        }

        /// <summary>
        /// Does not store the list, so it leaves unchanged the elements the screen-change handler
        /// repositions.
        /// </summary>
        public void ScaleCenterCard(List<VisualElement> visualElements)
        {
            DOTween.To(() => visualElements[CenterCardIndex].transform.scale,
                x => visualElements[CenterCardIndex].transform.scale = x,
                _scaleUp, QuarterSecondTime).Play();
        }

        /// <summary>
        /// Ends the screen-change subscription so its handler no longer repositions the stored
        /// elements.
        /// </summary>
        public void Dispose()
        {
            _screenCoordDisposable.Dispose();
        }
    }
}
