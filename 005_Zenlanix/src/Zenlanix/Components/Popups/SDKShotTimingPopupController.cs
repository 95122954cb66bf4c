/*
 * Keeps a timing log of each shot's SDK stages in the popup. Each stage handler appends a coloured
 * rich-text line to the visible label and a plain line to the shot's text. A launch starts a
 * shot's text, and completion moves it into the list that Copy joins for the clipboard. Handlers
 * do nothing while the content is hidden.
 */
using System;
using System.Collections.Generic;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using LogColors = Zenlanix.Tools.LogColors;

namespace Zenlanix.Components.Popups
{
    public class SDKShotTimingPopupController : PrefabControllerBase
    { 
        [Q("Content")] private VisualElement _content;
        [Q("ScrollView")] private ScrollView _scrollView;
        [Q("BodyContainer")] private VisualElement _bodyContainer;
        [Q("MinimizeButton")] private Button _minimizeButton;
        [Q("CopyButton")] private Button _copyButton;
        [Q("ClearButton")] private Button _clearButton;
        [Q("Log")] private Label _log;
        [Q("ClubModeToggle")] private Toggle _clubModeToggle;

        private ISDKShotTimingControllerActionHandler _actionHandler;
        /// <summary>
        /// _logList holds one entry per completed shot. _currentLog holds the plain-text lines of
        /// the shot in progress.
        /// </summary>
        private List<string> _logList = new List<string>();
        /// <summary>
        /// _shotStartTime is the reference for the running totals, and _stepTime is the previous
        /// step's time for the per-step gaps.
        /// </summary>
        private DateTime _shotStartTime;
        private DateTime _stepTime;
        private string _currentLog = "";

        public void SetActionHandler(ISDKShotTimingControllerActionHandler actionHandler)
        {
            _actionHandler = actionHandler;

            _copyButton.OnClickAsObservable().Subscribe(_ => OnCopySelected()).AddTo(this);
            _clearButton.OnClickAsObservable().Subscribe(_ => OnClearSelected()).AddTo(this);

            _clubModeToggle.OnValueChangeObservable().Subscribe(OnClubModeChange).AddTo(this);
        }

        /// <summary>
        /// Returns the formatted current time and, unless calcDiff is false, the milliseconds since
        /// the previous step. It also moves _stepTime to now, so each call measures from the call
        /// before it. The ".000" format drops a leading zero, so 0.5 ms becomes ".500" and 12.25 ms
        /// becomes "12.250".
        /// </summary>
        private Tuple<String, String> GetDateTime(bool calcDiff = true)
        {
            var date = DateTimeHelper.FormatDateTime(DateTime.Now, DateTimeHelper.DATE_FORMAT_M_D_YYYY_H_MM_SS_FFF);

            if (!calcDiff) return new Tuple<string, string>(date, "");

            var tsDiff = DateTime.Now - _stepTime;
            _stepTime = DateTime.Now;
            var tsDiffMs = tsDiff.TotalMilliseconds.ToString(".000");

            return new Tuple<string, string>(date, tsDiffMs);
        }

        /// <summary>
        /// Starts a new shot by resetting both reference times. _currentLog is replaced rather than
        /// appended to, so an earlier shot that never completed is dropped from the copied text.
        /// </summary>
        public void OnBallLaunch()
        {
            if (_content.style.display == DisplayStyle.None) return;

            _shotStartTime = DateTime.Now;
            _stepTime = DateTime.Now;

            var newString = "=============[NEW SHOT]==============";
            _log.text += ("<br>" + newString + "<br>").Color(LogColors.WHITE);

            // No gap is computed here because _stepTime was just set to now.
            var dateTimes = GetDateTime(false);

            newString = "[" + dateTimes.Item1 + "] Ball Launch Data)";
            _log.text += (newString + "<br>").Color(LogColors.LAWN_GREEN);
            _currentLog = newString + "\n";
        }

        public void OnBallSpin()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Ball Spin Data | (" + dateTimes.Item2 + ")";
            _log.text += (newString + "<br>").Color(LogColors.LAWN_GREEN);
            _currentLog += newString + "\n";
        }

        public void OnClub()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Club Data | (" + dateTimes.Item2 + ")";
            _log.text += (newString + "<br>").Color(LogColors.LAWN_GREEN);
            _currentLog += newString + "\n";
        }

        /// <summary>
        /// Adds the seconds since launch as a running total, for example "1.234" for 1234 ms.
        /// Because of the ".000" format, totals under one second look like ".800".
        /// </summary>
        public void OnDefaultSingleFrameSimulation()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var timeElapsed = (DateTime.Now - _shotStartTime).TotalSeconds.ToString(".000");
            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Default SFSimulation | (" + dateTimes.Item2 + ") | Current Total: " + timeElapsed;
            _log.text += (newString + "<br>").Color(LogColors.YELLOW);
            _currentLog += newString + "\n";
        }

        public void OnNormalizationSingleFrameSimulation()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var timeElapsed = (DateTime.Now - _shotStartTime).TotalSeconds.ToString(".000");
            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Normalization SFSimulation | (" + dateTimes.Item2 + ") | Current Total: " + timeElapsed;
            _log.text += (newString + "<br>").Color(LogColors.YELLOW);
            _currentLog += newString + "\n";
        }

        public void OnFlightStart()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Flight Start | (" + dateTimes.Item2 + ")";
            _log.text += (newString + "<br>").Color(LogColors.ZENLANIX_BLUE);
            _currentLog += newString + "\n";
        }

        public void OnFlightEnd()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Flight End | (" + dateTimes.Item2 + ")";
            _log.text += (newString + "<br>").Color(LogColors.ZENLANIX_BLUE);
            _currentLog += (newString + "\n");
        }

        /// <summary>
        /// Only this step adds the shot to _logList, so Copy leaves out any shot that has not
        /// completed.
        /// </summary>
        public void OnShotComplete()
        {
            if (_content.style.display == DisplayStyle.None) return;

            var timeElapsed = (DateTime.Now - _shotStartTime).TotalSeconds.ToString(".000");
            var dateTimes = GetDateTime();

            var newString = "[" + dateTimes.Item1 + "] Shot Complete | (" + dateTimes.Item2 + ") | Total Time: " + timeElapsed;
            _log.text += (newString + "<br>").Color(LogColors.ZENLANIX_BLUE);
            _currentLog += (newString + "\n");
            _logList.Add(_currentLog);
        }
        
        /// <summary>
        /// Mirrors an external club-mode status onto the toggle. Assigning value, unlike
        /// SetValueWithoutNotify, raises the toggle's change event.
        /// </summary>
        public void OnClubModeChange(bool enabled)
        {
            _clubModeToggle.value = enabled;
        }
        
        private void OnCopySelected()
        {
            // Shots are joined with newlines, and each shot already ends in one, which leaves a
            // blank line between shots.
            _actionHandler.OnCopySelected(string.Join("\n", _logList));
        }

        /// <summary>
        /// Clears the visible log and the completed shots, but _currentLog is kept, so an
        /// in-progress shot still reaches the list when it completes.
        /// </summary>
        private void OnClearSelected()
        {
            _log.text = "";
            _logList = new List<string>();
        }

        private void OnClubModeChange(ChangeEvent<bool> evt)
        {
            
        }
    }
}
