/*
 * Extends the shared slot view with sprite swaps, a button that launches a calibration executable,
 * and a device-assertion warning panel. Each override calls the base view and then adjusts these
 * extras. The state views for no device, disconnect, disconnecting, disconnected and connected
 * hide the calibration button, and ShowConnected shows it again only when the executable is found
 * and the slot's model is Hawk or Falcon. AddActionListeners and RemoveActionListeners are meant
 * to be paired: they attach and detach the global assertion event, whose handler queues its UI
 * writes onto the main thread.
 */
using System.IO;
using System;

using PRIBEVIO;

using UnityEngine;
using Zenlanix.Extensions;

using UniRx;

using System.Diagnostics;

namespace DeviceConnections
{
    public class NonPLMSlotComponent : SlotComponent
    {
        [SerializeField] private UnityEngine.UI.Button _calibrationToolButton;
        [SerializeField] private GameObject _falconAssertionWarningPanel;

        [SerializeField] private TMPro.TMP_Text _falconAssertionWarningErrorCode;
        [SerializeField] private TMPro.TMP_Text _falconAssertionWarningUserMessage;
        private IDisposable _calibrationClickSubscription;

        /// <summary>
        /// Passed as the default status text while disconnecting.
        /// </summary>
        private const string DisconnectingKey = "Disconnecting";
        /// <summary>
        /// Prepended to the end-user assertion message shown in the warning panel.
        /// </summary>
        private const string AssertWarningUserMessagePrefix = "     :";

        public override void SetActionButtonAsDisconnect()
        {
            _buttonBackground.sprite = _actionButtonSprite;
            base.SetActionButtonAsDisconnect();
        }
        public override void SetActionButtonAsSearch()
        {
            _buttonBackground.sprite = _searchButtonSprite;
            base.SetActionButtonAsSearch();
        }

        /// <summary>
        /// Passes the opposite flag, so the "this is my device" area is faded in exactly when the
        /// device description is hidden, and the reverse.
        /// </summary>
        public override void ShowDeviceDescription(bool showDeviceDescription)
        {
            SetCanvasAlpha(_thisIsMyDeviceRect, !showDeviceDescription);
            base.ShowDeviceDescription(showDeviceDescription);
        }

        public override void ShowDescription(SlotDescription description)
        {
            _slotBackground.sprite = _withDeviceBackground;
            base.ShowDescription(description);
        }

        /// <summary>
        /// Resets the extras after the base view: it restores the "this is my device" area and
        /// hides both status areas.
        /// </summary>
        public override void HideDescription()
        {
            base.HideDescription();
            SetCanvasAlpha(_thisIsMyDeviceRect, true);
            _connectionStatusRect.SetActive(false);
            _statusDisconnectedRect.SetActive(false);
        }

        public override void ShowNoDevice()
        {

            _connectedDevicePreview.gameObject.SetActive(false);
            base.ShowNoDevice();
            _calibrationToolButton.gameObject.SetActive(false);
        }
        public override void ShowDisconnecting()
        {
            _connectionStatus.SetDefaultText(DisconnectingKey);
            base.ShowDisconnecting();
            _calibrationToolButton.gameObject.SetActive(false);
            _falconAssertionWarningPanel.gameObject.SetActive(false);
        }

        public override void ShowDisconnected()
        {
            base.ShowDisconnected();
            _calibrationToolButton.gameObject.SetActive(false);
            _falconAssertionWarningPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// When neither install folder has the executable, path is null and File.Exists returns
        /// false, so the button stays hidden. Because &amp;&amp; short-circuits, IsHawk and
        /// IsFalcon run only once the file exists, and they then throw if the slot has no
        /// description.
        /// </summary>
        public override void ShowConnected()
        {
            base.ShowConnected();
            _calibrationToolButton.gameObject.SetActive(false);
            _falconAssertionWarningPanel.gameObject.SetActive(false);

            var path = GetFullPathToCalibrationToolEXE();

            _calibrationToolButton.gameObject.SetActive(File.Exists(path) && (Slot.IsHawk() || Slot.IsFalcon()) );

        }

        /// <summary>
        /// Disposing the old subscription and removing the assertion handler before adding it keep
        /// one handler each, however often this is called; removing a handler that is not attached
        /// does nothing.
        /// </summary>
        public override void AddActionListeners()
        {
            base.AddActionListeners();
            _calibrationClickSubscription?.Dispose();
            _calibrationClickSubscription = _calibrationToolButton
                .OnClickAsObservable()
                .Subscribe(_ => OpenCalibrationTool())
                .AddTo(this);

            Zenlanix.Tools.CoreServiceLocator.Instance.DeviceEvents.OnHandleOnDeviceAssertData -= HandleOnDeviceAssertion;
            Zenlanix.Tools.CoreServiceLocator.Instance.DeviceEvents.OnHandleOnDeviceAssertData += HandleOnDeviceAssertion;
        }
        /// <summary>
        /// The click subscription is not disposed here; AddTo ties it to this component's
        /// GameObject, so it ends when that object is destroyed.
        /// </summary>
        public override void RemoveActionListeners()
        {
            base.RemoveActionListeners();
            Zenlanix.Tools.CoreServiceLocator.Instance.DeviceEvents.OnHandleOnDeviceAssertData -= HandleOnDeviceAssertion;
        }

        /// <summary>
        /// Every slot component listening shows the panel for any assertion raised, and the UI
        /// writes are queued because Unity objects are only touched from the main thread.
        /// </summary>
        private void HandleOnDeviceAssertion(DeviceAssertDataArgs args) 
        {
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                _falconAssertionWarningErrorCode.text = args.Data.DeviceAssertString;
                _falconAssertionWarningUserMessage.text = AssertWarningUserMessagePrefix + args.Data.DeviceAssertEndUserString;
                _falconAssertionWarningPanel.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Starts the executable only when no running process has the same name, compared without
        /// case, so repeated clicks do not open more copies. A missing executable logs "File not
        /// found: " with an empty path, since the path is null.
        /// </summary>
        private void OpenCalibrationTool()
        {
            var path = GetFullPathToCalibrationToolEXE();
            
            if (File.Exists(path))
            {
                var processName = Path.GetFileNameWithoutExtension(path);
                var processIsRunning = IsProcessRunning(processName);

                if (!processIsRunning)
                    Process.Start(path);
                    
            }
            else
            {
                Zenlanix.Tools.Logger.LogError("File not found: " + path, Zenlanix.Tools.Logger.LogPrefixEnum.None);
            }
        }

        public override void ShowDisconnect()
        {
            base.ShowDisconnect();
            _calibrationToolButton.gameObject.SetActive(false);
        }


        /// <summary>
        /// Checks the 64-bit Program Files folder first, then Program Files (x86), and returns the
        /// first path that exists, or null when neither does.
        /// </summary>
        private string GetFullPathToCalibrationToolEXE() 
        {

            var path = Path.Combine(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                        "FSX Pro",
                        "ZenlanixOverheadCalibration"),
                    "ZenlanixOverheadCalibration.exe");
                    
            if (File.Exists(path))
            {
                return path;
            }
            

            path = Path.Combine(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                        "FSX Pro",
                        "ZenlanixOverheadCalibration"),
                    "ZenlanixOverheadCalibration.exe");
            
            if (File.Exists(path))
            {
                return path;
            }
            return null;
        }

        private bool IsProcessRunning(string processName)
        {
            // Process names carry no ".exe" extension, which is why the caller strips it from the
            // file name before comparing.
            var processes = Process.GetProcesses();

            foreach (var process in processes)
            {
                if (process.ProcessName.Equals(processName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
