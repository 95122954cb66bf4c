// Tells the UI which display each window is on (UICanvasCameraController, LeftMenuController, AveragePanelPopupController, BottomDataTilesController, DisplaySettingsController, LicensingPageComponent).
using System;
using UniRx;
using UnityEngine;

namespace MonitorSelection
{
    /// <summary>
    /// Publishes the display pair (x: main window, y: secondary window). The pair is (-1, -1) until
    /// the first choice is made; while the secondary window is off, or only one display exists,
    /// both windows are on the main display. Its callers wait for it through the injection
    /// coordinator, which it joins as it is injected.
    /// </summary>
    public class MultiMonitorComponent : InjectableMonoBehaviour
    {
        private readonly BehaviorSubject<Vector2Int> _onDisplayIndexChangeSubject =
            new BehaviorSubject<Vector2Int>(new Vector2Int(-1, -1));

        public IObservable<Vector2Int> OnDisplayIndexChangeObservable => _onDisplayIndexChangeSubject.AsObservable();

        private int _mainDisplay;
        private int _secondaryDisplay = 1;
        private bool _isSecondaryWindowEnabled;

        public int DisplayCount()
        {
            return Display.displays.Length;
        }

        public void SetSecondaryWindowEnable(bool isEnabled)
        {
            _isSecondaryWindowEnabled = isEnabled;
            PublishDisplays();
        }

        /// <summary>
        /// Sets which display holds the main window and which the secondary one.
        /// </summary>
        public void SetDisplayOrder(int mainDisplay, int secondaryDisplay)
        {
            _mainDisplay = mainDisplay;
            _secondaryDisplay = secondaryDisplay;
            PublishDisplays();
        }

        private void PublishDisplays()
        {
            var secondary = _isSecondaryWindowEnabled && _secondaryDisplay < DisplayCount()
                ? _secondaryDisplay
                : _mainDisplay;
            _onDisplayIndexChangeSubject.OnNext(new Vector2Int(_mainDisplay, secondary));
        }
    }
}
