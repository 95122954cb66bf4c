/*
 * Acts as the hub of the color selector: it implements every data-source and action-handler
 * interface the views use and routes values between them through UniRx subjects. On construction
 * it hands itself to CameraColorTextureController through Setup. Picks on the color image go to
 * the final-color stream, hex input goes to a separate hex stream, and gradient picks go to a
 * third. SetInitialColor feeds both picture controllers. Mode records whether the last input was a
 * drag or hex text. FinalColor holds the latest final or hex color, so a view can resync when its
 * texture changes.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Zenlanix.Tools.ColorSelector
{
    public class ColorSelectorCoordinator : Injectable, IColorSelectorButtonsActionHandler, IColorSelectorImageDataSource,
        IGradientSelectorImageDataSource, IColorSelectorImageActionHandler, IColorHexTextControllerActionHandler, IGradientSelectorImageActionHandler, IColorSelectorControllerDataSource, IColorPreviewControllerDataSource, IColorHexTextControllerDataSource
    {
        /// <summary>
        /// The final color starts white, while the initial color starts as Color.clear, which the
        /// image controllers treat as no color to apply.
        /// </summary>
        private readonly BehaviorSubject<Color> _onFinalColorSubject = new BehaviorSubject<Color>(Color.white);
        private readonly BehaviorSubject<Color> _onInitialColorSubject = new BehaviorSubject<Color>(Color.clear);
        private readonly BehaviorSubject<Color> _onSelectColorSubject = new BehaviorSubject<Color>(Color.clear);
        private readonly Subject<Unit> _onCancelSubject = new Subject<Unit>();

        /// <summary>
        /// These are plain Subjects, so unlike the BehaviorSubjects they don't replay the last
        /// value to late subscribers.
        /// </summary>
        private readonly Subject<Color> _onGradientColorSubject = new Subject<Color>();

        private readonly Subject<Color> _onHexColorSubject = new Subject<Color>();
        private CameraColorTextureController _viewController;

        public ColorSelectorMode Mode { get; private set; }

        public Color FinalColor { get; private set; }

        private ColorSelectorCoordinator(CameraColorTextureController viewController)
        {
            _viewController = viewController;
            // Setup receives this object before the constructor finishes, so the view may call
            // back into the coordinator right away.
            _viewController.Setup(this);
        }

        public void SetInitialColor(Color color)
        {
            _onInitialColorSubject.OnNext(color);
        }

        IObservable<Unit> IColorSelectorButtonsActionHandler.OnCancelColor => _onCancelSubject.AsObservable();

        IObservable<RenderTexture> IColorSelectorImageDataSource.OnRenderTextureUpdateObservable =>
            _viewController.OnRenderTextureObservable;

        /// <summary>
        /// Both images are driven by _onInitialColorSubject, so SetInitialColor reaches both
        /// images.
        /// </summary>
        IObservable<Color> IColorSelectorImageDataSource.OnInitialColorChangeObservable =>
            _onInitialColorSubject.AsObservable();

        IObservable<Color> IGradientSelectorImageDataSource.OnInitialColorChangeObservable =>
            _onInitialColorSubject.AsObservable();

        IObservable<Color> IGradientSelectorImageDataSource.OnHexColorChangeObservable =>
            _onHexColorSubject.AsObservable();

        public void SetColor(Color color)
        {
            // A drag on the color image sets Mode to FreeDrag, so the next texture update
            // re-samples under the circle instead of searching for FinalColor.
            Mode = ColorSelectorMode.FreeDrag;
            FinalColor = color;
            _onFinalColorSubject.OnNext(color);
        }

        public void CancelSelection()
        {
            _onCancelSubject.OnNext(Unit.Default);
        }


        void IColorHexTextControllerActionHandler.SetFromHexColor(Color color)
        {
            // Hex input updates FinalColor without pushing to the final-color stream. It goes only
            // to the hex stream, which the gradient image and the preview observe.
            FinalColor = color;
            _onHexColorSubject.OnNext(color);
            Mode = ColorSelectorMode.TextInput;
        }


        public void SetGradientColor(Color color)
        {
            // Gradient picks switch Mode back to FreeDrag but leave FinalColor untouched.
            Mode = ColorSelectorMode.FreeDrag;
            _onGradientColorSubject.OnNext(color);
        }

        IObservable<Color> IColorSelectorControllerDataSource.OnGradientColorChangeObservable =>
            _onGradientColorSubject.AsObservable();

        IObservable<Color> IColorPreviewControllerDataSource.OnFinalColorChangeObservable =>
            _onFinalColorSubject.AsObservable();

        IObservable<Color> IColorPreviewControllerDataSource.OnHexColorChangeObservable =>
            _onHexColorSubject.AsObservable();

        IObservable<Color> IColorHexTextControllerDataSource.OnFinalColorChangeObservable =>
            _onFinalColorSubject.AsObservable();
    }
}
