/*
 * Runs a step-by-step calibration wizard whose steps are the CalibrationPanel values, each value
 * indexing one screen in mainCalibrationAppScreens. HandleNext, HandlePrevious and
 * RequestUpdateToCurrentPlayerIndex move currentPanelIndex, and the step being left is kept in
 * previousCurrentPanelIndex. HandleCurrentPanelIndex then remaps skipped steps and fades screens,
 * and PreparePanel sets up buttons and calls the CalibrationFacade from the Locator for the new
 * step. A background internet poll started in Awake sends the wizard back to InternetCheck if the
 * connection drops while an area is being mapped. A second poll on the InternetCheck step advances
 * once online, or the user can continue offline.
 */
using System.Collections;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class CalibrationController : MonoBehaviour
{
    [Header("Assign these cameras")]
    [SerializeField] private Camera perspectiveCamera;
    [SerializeField] private Camera orthographicCamera;

    [Header("These are the main app screens")]
    [SerializeField] private FadePanelComponent[] mainCalibrationAppScreens;

    [Header("Set these buttons")]
    [SerializeField] private FadePanelComponent nextButton;
    [SerializeField] private FadePanelComponent exitButton;

    [Header("Set Center Line")]
    [SerializeField] private Button _setCenterLineAPlaneButton;
    [SerializeField] private Button _setCenterLineBPlaneButton;

    [Header("Set Ground Plane")]
    [SerializeField] private Button _setGroundAPlaneButton;
    [SerializeField] private Button _setGroundBPlaneButton;

    [Header("Offline")]
    [SerializeField] private Button _continueOfflineButton;

    [Header("Calibration Height")]
    [SerializeField] private TextMeshProUGUI _calibrationHeightResult;
    [SerializeField] private FadePanelComponent _calibrationBoundariesWarning;

    [Header("View Set Center Line Screens")]
    [SerializeField] private GameObject _setCenterLineACanvas;
    [SerializeField] private GameObject _setCenterLineBCanvas;

    [Header("View Set Ground Plane Screens")]
    [SerializeField] private GameObject _roomMeasurementACanvas;
    [SerializeField] private GameObject _roomMeasurementBCanvas;

    [Header("Set these panels")]
    [SerializeField] private FadePanelComponent toggleCameraViewPanel;
    [SerializeField] private FadePanelComponent backgroundPanel;
    [SerializeField] private FadePanelComponent loadingPanel;

    [SerializeField]
    private SpriteRenderer FalconImage;

    [SerializeField]
    private Image FalconImpactImage;

    [SerializeField]
    private SpriteRenderer FalconShadow;

    [SerializeField]
    private GameObject GCHawk;

    /// <summary>
    /// The numeric values (MainMenu 0 up to CalibrationComplete 12) are used as array indices and
    /// are incremented and decremented for navigation, so inserting or reordering values changes
    /// which screen each step shows.
    /// </summary>
    public enum CalibrationPanel
    {
        MainMenu,
        DeviceConnection,
        InternetCheck,
        MapHittingArea,
        MapRoomArea,
        ImpactScreen,
        ChooseMeasurements,
        EnterRoomMeasurements,
        SetCenterLine,
        SetGroundPlane,
        FinalizeCalibration,
        FinishingCalibration,
        CalibrationComplete,
    }

    private CalibrationPanel currentPanelIndex;
    /// <summary>
    /// Holds the step hidden on forward moves; the skip rules and HandleClickOffline also read it.
    /// </summary>
    private CalibrationPanel previousCurrentPanelIndex;

    private Locator locator;

    private bool _isGCHawk;

    /// <summary>
    /// Ends the InternetCheck polling loop, and also the start-up poll, whenever it is false after
    /// a wait.
    /// </summary>
    private bool keepCheckingInternetConnection = true;
    /// <summary>
    /// Cleared only when a lost connection during mapping forces the jump to InternetCheck.
    /// </summary>
    private bool continuousInternetCheck = true;
    /// <summary>
    /// Result of the latest start-up poll; while it is true, HandleCurrentPanelIndex skips the
    /// InternetCheck step.
    /// </summary>
    private bool connectedOnLastInternetCheck = true;
    /// <summary>
    /// Every PreparePanel sets it, and DelayedNextButton clears it.
    /// </summary>
    private bool shouldCancelAutoComplete = false;
    private bool isLoading;
    /// <summary>
    /// Set when the user reports no impact screen, and read by both navigation directions.
    /// </summary>
    private bool shouldSkipImpactScreenSetup;
    private bool isContinueOfflineAcknowledged;

    private const int DefaultNextDelaySec = 2;
    private const int AttemptDeviceReconnectDelaySec = 5;

    private const float InternetCheckTimeIntervalSec = 0.5f;

    /// <summary>
    /// Set by TriggerConnectionBool; AttemptDeviceReconnect waits on it between attempts.
    /// </summary>
    private bool waitingForConnectionTrigger;

    private void Awake()
    {
        // Must come before the poll starts, because StartCoroutine runs the poll up to its first
        // yield right away, and that already calls locator.GetCalibrationFacade.
        locator = FindObjectOfType<Locator>();
        StartCoroutine(ContinuousInternetCheckAtStart());
        _calibrationBoundariesWarning.InstantHide();

        // The event is static, so OnDestroy removes this handler to stop calls into a destroyed
        // controller.
        CalibrationMediator.OnDeviceConnected += HandleNext;
        _continueOfflineButton.onClick.AddListener(HandleClickOffline);
    }

    private void OnDestroy()
    {
        CalibrationMediator.OnDeviceConnected -= HandleNext;
        _continueOfflineButton.onClick.RemoveListener(HandleClickOffline);
    }

    public void SetIsHawk(bool isGCHawk)
    {
        _isGCHawk = isGCHawk;
    }

    /// <summary>
    /// Example: with _isGCHawk false on a non-mapping screen, GCHawk and the Falcon sprite are
    /// hidden while the impact image and shadow stay visible; with _isGCHawk true, only GCHawk
    /// shows.
    /// </summary>
    public void ShowHideDevices(bool isRoomOrHitZoneCalScreen)
    {
        GCHawk.SetActive(_isGCHawk);

        FalconImage.enabled = !_isGCHawk && isRoomOrHitZoneCalScreen;
        FalconImpactImage.enabled = !_isGCHawk;
        FalconShadow.enabled = !_isGCHawk;
    }

    public void SetIsLoading(bool value)
    {
        isLoading = value;

        if (isLoading)
        {
            loadingPanel.InstantShow();
        }
        else
        {
            loadingPanel.InstantHide();
        }
    }

    public bool GetIsLoading
    {
        get { return isLoading; }
    }

    /// <summary>
    /// Exactly one of the two cameras is enabled after each call.
    /// </summary>
    public void ToggleCamera(bool isPerspectiveToggleButton)
    {
        perspectiveCamera.enabled = isPerspectiveToggleButton;
        orthographicCamera.enabled = !isPerspectiveToggleButton;
    }

    public void DisplayHeightWarningPopup()
    {
        _calibrationBoundariesWarning.InstantShow();
    }

    public void HandleSaveCalibration()
    {
        locator.GetCalibrationFacade().SaveCalibration();
    }

    public void HandleQuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Hides the current screen, returns to MainMenu and resets the facade's display devices;
    /// previousCurrentPanelIndex is left untouched.
    /// </summary>
    public void HandleSetupNextDevice()
    {
        mainCalibrationAppScreens[(int)currentPanelIndex].SetVisibility(false, false, 0f);

        currentPanelIndex = CalibrationPanel.MainMenu;

        mainCalibrationAppScreens[(int)currentPanelIndex].SetVisibility(true, true, 1f);

        PreparePanel(currentPanelIndex);

        locator.GetCalibrationFacade().ResetDisplayDevices();
    }

    public void HandleConnectToDevice()
    {
        locator.GetCalibrationFacade().ConnectToDevice();
    }

    public void HandleReconnectToDevice(string deviceSerial)
    {
        LogProcessor.Log(nameof(CalibrationController), "Attempt Device Reconnect = " + deviceSerial);
    }

    /// <summary>
    /// The A canvases go with an impact screen and the B canvases without one; the flag is set
    /// before HandleNext so the skip rule sees it.
    /// </summary>
    public void ForkOnImpactScreenSelection(bool hasImpactScreen)
    {
        _setCenterLineACanvas.SetActive(hasImpactScreen);
        _setCenterLineBCanvas.SetActive(!hasImpactScreen);
        _roomMeasurementACanvas.SetActive(hasImpactScreen);
        _roomMeasurementBCanvas.SetActive(!hasImpactScreen);

        shouldSkipImpactScreenSetup = !hasImpactScreen;

        HandleNext();
    }

    /// <summary>
    /// Example: from MapRoomArea (4) the index becomes ImpactScreen (5) before remapping.
    /// </summary>
    public void HandleNext()
    {
        previousCurrentPanelIndex = currentPanelIndex;
        currentPanelIndex++;

        HandleCurrentPanelIndex();
    }

    public void RequestUpdateToCurrentPlayerIndex(CalibrationPanel desiredPanel)
    {
        previousCurrentPanelIndex = currentPanelIndex;
        currentPanelIndex = desiredPanel;

        HandleCurrentPanelIndex();
    }

    /// <summary>
    /// Remaps run before the bounds check. Example: from ImpactScreen (5), HandleNext gives
    /// ChooseMeasurements (6), which becomes SetCenterLine (8), so forward moves never show steps 6
    /// and 7.
    /// </summary>
    private void HandleCurrentPanelIndex()
    {
        // We are changing UI and i want to keep the existing indexes same so I did a hack using currentPanelIndex && previousCurrentPanelIndex.
        if (currentPanelIndex == CalibrationPanel.ChooseMeasurements || currentPanelIndex == CalibrationPanel.EnterRoomMeasurements)
        {
            currentPanelIndex = CalibrationPanel.SetCenterLine;
        }

        if (shouldSkipImpactScreenSetup && previousCurrentPanelIndex == CalibrationPanel.ImpactScreen)
        {
            currentPanelIndex = CalibrationPanel.SetCenterLine;
        }

        // A step past the last screen returns before any screen or panel changes.
        if ((int)currentPanelIndex > mainCalibrationAppScreens.Length - 1)
        {
            return;
        }

        // Example: online at DeviceConnection (1), HandleNext yields InternetCheck (2), which
        // becomes MapHittingArea (3).
        if (currentPanelIndex == CalibrationPanel.InternetCheck && connectedOnLastInternetCheck)
        {
            currentPanelIndex = CalibrationPanel.MapHittingArea;
        }

        // The Falcon sprite appears only on the two area-mapping screens.
        if (currentPanelIndex == CalibrationPanel.MapHittingArea || currentPanelIndex == CalibrationPanel.MapRoomArea)
        {
            ShowHideDevices(true);
        }
        else
        {
            ShowHideDevices(false);
        }

        // The new screen is faded in before the previous one is hidden.
        mainCalibrationAppScreens[(int)currentPanelIndex].SetVisibility(true, true, 1f);
        mainCalibrationAppScreens[(int)previousCurrentPanelIndex].SetVisibility(false, false, 0f);

        PreparePanel(currentPanelIndex);
    }

    /// <summary>
    /// Example traces: from EnterRoomMeasurements (7), 6 becomes ImpactScreen (5); from
    /// SetCenterLine (8) it goes to 7; from MainMenu (0), -1 clamps to MainMenu and
    /// DeviceConnection is the screen hidden.
    /// </summary>
    public void HandlePrevious()
    {
        CalibrationPanel updatedPanelIndex = currentPanelIndex - 1;

        if (updatedPanelIndex == CalibrationPanel.ChooseMeasurements)
        {
            updatedPanelIndex = CalibrationPanel.ImpactScreen;
        }

        if (shouldSkipImpactScreenSetup && currentPanelIndex == CalibrationPanel.EnterRoomMeasurements)
        {
            shouldSkipImpactScreenSetup = false;
            updatedPanelIndex = CalibrationPanel.ImpactScreen;
        }

        if ((int)updatedPanelIndex < 0)
        {
            updatedPanelIndex = CalibrationPanel.MainMenu;
            currentPanelIndex = CalibrationPanel.DeviceConnection;
        }

        // Last calibrated device.
        if (currentPanelIndex == CalibrationPanel.MapHittingArea)
        {
            // Going back from MapHittingArea skips InternetCheck and lands on DeviceConnection.
            updatedPanelIndex = CalibrationPanel.DeviceConnection;
        }

        mainCalibrationAppScreens[(int)updatedPanelIndex].SetVisibility(true, true, 1f);

        mainCalibrationAppScreens[(int)currentPanelIndex].SetVisibility(false, false, 0f);

        currentPanelIndex = updatedPanelIndex;

        PreparePanel(currentPanelIndex);
    }

    /// <summary>
    /// Runs at the end of every PreparePanel, but only acts on DeviceConnection, where it overrides
    /// the earlier show so the Next button appears only once a device is selected.
    /// </summary>
    public void HandleButtonNextButtonDisplay()
    {
        CalibrationPanel currentStep = currentPanelIndex;

        if (currentStep == CalibrationPanel.DeviceConnection)
        {
            if (locator.GetCalibrationFacade().GetSelectedDevice() != string.Empty)
            {
                nextButton.SetVisibility(true, true, 1f);
            }
            else
            {
                nextButton.SetVisibility(false, false, 0.1f);
            }
        }
    }

    public void DisableSetCenterLineButton()
    {
        _setCenterLineAPlaneButton.gameObject.SetActive(false);
        _setCenterLineBPlaneButton.gameObject.SetActive(false);
    }

    public void DisableSetGroundPlaneButton()
    {
        _setGroundAPlaneButton.gameObject.SetActive(false);
        _setGroundBPlaneButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored while the loading panel is up; otherwise it advances one step after delay seconds of
    /// real time.
    /// </summary>
    public void InitiateNext(float delay = DefaultNextDelaySec)
    {
        if (isLoading)
        {
            return;
        }

        StartCoroutine(DelayedNextButton(delay));
    }

    /// <summary>
    /// Sets up buttons, zone visibility and facade state for the step being entered.
    /// </summary>
    private void PreparePanel(CalibrationPanel activePanel)
    {
        CalibrationFacade facade = locator.GetCalibrationFacade();

        shouldCancelAutoComplete = true;
        switch (activePanel)
        {
            case CalibrationPanel.MainMenu:
            {
                exitButton.SetVisibility(true, true, 1f);
                nextButton.SetVisibility(false, false, 0f);
                break;
            }

            case CalibrationPanel.DeviceConnection:
            {
                // With no device selected, it refreshes the device list; otherwise it stops
                // calibration, as when returning here from mapping.
                if (facade.GetSelectedDevice() == string.Empty)
                {
                    facade.Refresh();
                }
                else
                {
                    facade.StopCalibration();
                }

                nextButton.SetVisibility(true, true, 1f);
                facade.SetRoomZoneAreaVisibilty(false);
                facade.SetHittingAreaZoneVisibilty(false);
                backgroundPanel.InstantShow();
                break;
            }

            case CalibrationPanel.InternetCheck:
            {
                nextButton.SetVisibility(false, false, 0f);
                StartCoroutine(ContinuousInternetCheck());
                backgroundPanel.InstantShow();
                break;
            }

            case CalibrationPanel.MapHittingArea:
            {
                nextButton.SetVisibility(false, false, 0f);

                facade.ActivateWand(true);

                // Calibration restarts unless both room and hitting area are already mapped;
                // otherwise it only sets the device info.
                if (!facade.GetIsRoomMapped || !facade.GetIsHittingAreaMapped)
                {
                    facade.StartCalibration();
                }
                else
                {
                    facade.SetDeviceInfo();
                }

                facade.SetRoomZoneAreaVisibilty(false);
                facade.SetHittingAreaZoneVisibilty(true);
                backgroundPanel.SetVisibility(false, false, 0f);

                break;
            }
            case CalibrationPanel.MapRoomArea:
            {
                facade.ActivateWand(true);
                facade.SetRoomZoneAreaVisibilty(true);
                facade.SetHittingAreaZoneVisibilty(false);
                backgroundPanel.SetVisibility(false, false, 0f);

                break;
            }

            // Leaving the mapping steps turns off and resets the wand, stops calibration and saves
            // the result.
            case CalibrationPanel.ImpactScreen:
            {
                facade.ActivateWand(false);
                nextButton.SetVisibility(false, false, 0f);
                facade.StopCalibration();
                facade.ResetWand();
                facade.SaveCalibration();
                backgroundPanel.InstantShow();
                facade.SetRoomZoneAreaVisibilty(false);
                facade.SetHittingAreaZoneVisibilty(false);
                break;
            }

            case CalibrationPanel.ChooseMeasurements:
            {
                nextButton.SetVisibility(true, true, 1f);
                break;
            }

            case CalibrationPanel.EnterRoomMeasurements:
            {
                locator.GetRoomGeneratorComponent().PopulateRoomConfigValues();
                nextButton.SetVisibility(true, true, 1f);
                break;
            }

            case CalibrationPanel.SetCenterLine:
            {
                facade.ResetWand();
                locator.GetRoomGeneratorComponent().SetRoomConfigValues();
                facade.SetRoomZoneAreaVisibilty(false);
                facade.SetHittingAreaZoneVisibilty(false);
                backgroundPanel.InstantShow();
                break;
            }

            case CalibrationPanel.SetGroundPlane:
            {
                // Turning each button off and back on makes Unity run its OnDisable and OnEnable,
                // and leaves both buttons active.
                _setGroundAPlaneButton.gameObject.SetActive(false);
                _setGroundAPlaneButton.gameObject.SetActive(true);
                _setGroundBPlaneButton.gameObject.SetActive(false);
                _setGroundBPlaneButton.gameObject.SetActive(true);
                break;
            }

            // Saves again here so that values set after ImpactScreen are stored.
            case CalibrationPanel.FinalizeCalibration:
            {
                facade.SaveCalibration();
                exitButton.SetVisibility(true, true, 1f);
                nextButton.SetVisibility(false, false, 0f);
                break;
            }

            case CalibrationPanel.FinishingCalibration:
            {
                exitButton.SetVisibility(false, false, 0f);
                break;
            }

            case CalibrationPanel.CalibrationComplete:
            {
                break;
            }

            default:
            {
                Debug.LogError($"Unhandled panel: {currentPanelIndex}");
                break;
            }
        }

        LogProcessor.Log(nameof(CalibrationController), $"Preparing Panel... {activePanel} => {activePanel.ToString()}");

        HandleButtonNextButtonDisplay();
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the delay holds even when the game is
    /// paused.
    /// </summary>
    private IEnumerator DelayedNextButton(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);

        if (shouldCancelAutoComplete)
        {
            shouldCancelAutoComplete = false;
        }

        HandleNext();
    }

    /// <summary>
    /// Makes up to five attempts. Each attempt selects the device, waits for TriggerConnectionBool,
    /// stops if a device is now selected, and otherwise waits five seconds and clears the trigger.
    /// After the fifth failure it posts UNABLE_TO_CONNECT_TO_DEVICE through the main-thread
    /// dispatcher.
    /// </summary>
    private IEnumerator AttemptDeviceReconnect(string deviceSerial)
    {
        LogProcessor.Log(nameof(CalibrationController), "Attempt Device Reconnect = " + deviceSerial);

        int attempts = 0;
        int maxAttempts = 5;
        CalibrationFacade facade = locator.GetCalibrationFacade();

        while (attempts < maxAttempts)
        {
            facade.SetSelectedDevice(deviceSerial);

            yield return new WaitUntil(() => waitingForConnectionTrigger);

            if (facade.GetSelectedDevice() != string.Empty)
            {
                yield break;
            }

            yield return new WaitForSeconds(AttemptDeviceReconnectDelaySec);
            waitingForConnectionTrigger = false;
            attempts++;
        }

        UnityMainThreadDispatcher.Instance().Enqueue(() => CalibrationMediator.TriggerOnMessage(ScreenControllerV2.GetMessage.UNABLE_TO_CONNECT_TO_DEVICE));
        yield return 1; // ensure this is the last message moved to the next frame
    }

    public void TriggerConnectionBool()
    {
        waitingForConnectionTrigger = true;
    }

    public void SetCalibrationHeightResult(string text)
    {
        _calibrationHeightResult.text = text;
    }

    /// <summary>
    /// Polls only while on InternetCheck. If continuing offline was already acknowledged,
    /// keepCheckingInternetConnection keeps its earlier value. Every 0.5 s it starts a check, and
    /// Callback decides whether the loop goes on.
    /// </summary>
    private IEnumerator ContinuousInternetCheck()
    {
        if (currentPanelIndex != CalibrationPanel.InternetCheck)
        {
            keepCheckingInternetConnection = false;
        }
        else if (!isContinueOfflineAcknowledged)
        {
            keepCheckingInternetConnection = true;
        }

        while (keepCheckingInternetConnection)
        {
            StartCoroutine(locator.GetCalibrationFacade().CheckInternetConnection(Callback));
            yield return new WaitForSecondsRealtime(InternetCheckTimeIntervalSec);

            if (!keepCheckingInternetConnection)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Polls every 0.5 s from Awake. It ends when continuousInternetCheck is cleared, and also the
    /// first time keepCheckingInternetConnection is false after a wait, which Callback or
    /// HandleClickOffline can cause.
    /// </summary>
    private IEnumerator ContinuousInternetCheckAtStart()
    {
        while (continuousInternetCheck)
        {
            StartCoroutine(locator.GetCalibrationFacade().CheckInternetConnection(ContinuousInternetCallback));
            yield return new WaitForSecondsRealtime(InternetCheckTimeIntervalSec);
            if (!keepCheckingInternetConnection)
            {
                break;
            }
        }
    }

    /// <summary>
    /// A success advances from InternetCheck and stops polling; a failure keeps polling only while
    /// InternetCheck is still the current step.
    /// </summary>
    private void Callback(bool isConnected)
    {
        if (isConnected)
        {
            // Advances only while still on InternetCheck, so later in-flight successes are ignored.
            if (currentPanelIndex == CalibrationPanel.InternetCheck)
            {
                HandleNext();
            }
            keepCheckingInternetConnection = false;
        }
        else
        {
            if (currentPanelIndex != CalibrationPanel.InternetCheck)
            {
                keepCheckingInternetConnection = false;
            }
            else
            {
                keepCheckingInternetConnection = true;
            }
        }
    }

    /// <summary>
    /// Example: losing the connection on MapRoomArea stops this poll and jumps to InternetCheck,
    /// leaving MapRoomArea in previousCurrentPanelIndex for HandleClickOffline. On other steps a
    /// failure is only recorded.
    /// </summary>
    private void ContinuousInternetCallback(bool isConnected)
    {
        connectedOnLastInternetCheck = isConnected;
        if (!connectedOnLastInternetCheck)
        {
            if (currentPanelIndex == CalibrationPanel.MapHittingArea || currentPanelIndex == CalibrationPanel.MapRoomArea)
            {
                continuousInternetCheck = false;
                RequestUpdateToCurrentPlayerIndex(CalibrationPanel.InternetCheck);
            }
        }
    }

    /// <summary>
    /// Returns to the mapping step that was interrupted; otherwise advances from InternetCheck,
    /// which HandleCurrentPanelIndex does not skip while offline.
    /// </summary>
    private void HandleClickOffline()
    {
        isContinueOfflineAcknowledged = true;
        keepCheckingInternetConnection = false;

        if (previousCurrentPanelIndex == CalibrationPanel.MapHittingArea || previousCurrentPanelIndex == CalibrationPanel.MapRoomArea)
        {
            RequestUpdateToCurrentPlayerIndex(previousCurrentPanelIndex);
        }
        else
        {
            HandleNext();
        }
    }
}
