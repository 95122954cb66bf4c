/*
 * Shows a toggle that turns the isometric view camera's chase mode on display 1 on or off, and
 * keeps that camera in step with it. Handlers for view selection, reports opening or closing,
 * back-view changes, header layout and subscription level each record a flag. They then call
 * UpdateToggleVisibility, which decides whether the object is active and passes the effective
 * value to the camera. The starting value comes from the saved settings model, or from the
 * subscription level when none is found. User changes are written back to that model.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenject;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
[RequireComponent(typeof(Toggle))]
public class BallChaseToggleComponent : MonoBehaviour
{
    #region Editor Variables
    [SerializeField]
    private UniversalHeaderComponent _universalHeaderComponent;
    #endregion

    #region Locals
    private Toggle toggle;
    private SettingsDataModel settingsDataModel;
    private int _currentViewType;
    private bool _isIsometricViewActive;
    private bool _isAnalysisCanvas;
    private bool _isReporting;
    #endregion
    #region DI
    private IUiManager _uiManager;
    private CamerasController _camerasController;
    [Inject]
    private void Constructor(IUiManager uiManager, CamerasController camerasController)
    {
        _uiManager = uiManager;
        _camerasController = camerasController;
    }
    #endregion
    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(_universalHeaderComponent);
        #region Register events
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += RespondToReportsClosed;
        EventManager.Instance.GetEvent<OnChangeViewFromBackView>().intEvent += HandleOnChangeViewToggle;
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += CheckView;
        _universalHeaderComponent.OnHeaderChange += RespondToHeaderChange;
        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += HandleOnChangeSubscription;
        #endregion
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(HandleOnChaseCameraForMainDisplay);
        InitializeToggle();
    }
    private void OnDestroy()
    {
        #region Deregister events
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= RespondToReportsClosed;
        EventManager.Instance.GetEvent<OnChangeViewFromBackView>().intEvent -= HandleOnChangeViewToggle;
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= CheckView;
        _universalHeaderComponent.OnHeaderChange -= RespondToHeaderChange;
        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= HandleOnChangeSubscription;
        #endregion
        toggle.onValueChanged.RemoveAllListeners();
    }
    private void InitializeToggle()
    {
        // The as-cast gives null when the stored model is missing or of another type, which sends
        // control to the subscription-based default.
        settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
        if (settingsDataModel)
        {
            // Setting isOn fires onValueChanged when the value changes, so the listener added in
            // Awake writes the same value back to the model and refreshes visibility.
            toggle.isOn = settingsDataModel.chaseCameraForMainScreen;
        }
        else
        {
            // With no settings model nothing is saved, so this default is worked out again on
            // every initialization.
            if (ServiceLocator.Instance.SubscriptionManager.IsSilverOrBetter())
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
        UpdateToggleVisibility();
    }
    #region Events
    private void CheckView(string guid)
    {
        _isIsometricViewActive = guid == SystemGuids.IsometricViewGuid;
        UpdateToggleVisibility();
    }
    private void RespondToReportsOpened()
    {
        toggle.interactable = false;
        // Handlers are registered in Awake and removed only in OnDestroy, so they keep running
        // while the object is inactive and can show it again.
        this.gameObject.SetActive(false);
        _isReporting = true;
    }
    private void RespondToReportsClosed()
    {
        toggle.interactable = true;
        // Here activeness depends only on the default layout page and the isometric flag; the
        // camera value is left unchanged until the next UpdateToggleVisibility.
        if (_uiManager.CheckActive<DefaultLayoutPage>())
        {
            this.gameObject.SetActive(_isIsometricViewActive);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        _isReporting = false;
    }
    private void HandleOnChaseCameraForMainDisplay(bool value)
    {
        // The preference is saved on every change when a settings model exists, then the visibility
        // refresh pushes the value to the camera.
        if (settingsDataModel)
        {
            settingsDataModel.chaseCameraForMainScreen = value;
            ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
        }
        UpdateToggleVisibility();
    }
    private void HandleOnChangeViewToggle(int viewType)
    {
        _currentViewType = viewType;
        UpdateToggleVisibility();
    }
    private void HandleOnChangeSubscription(PRIBEVIO.SubscriptionInfo.SubscriptionLevel sub)
    {
        UpdateToggleVisibility();
    }

    private void RespondToHeaderChange()
    {
        _isAnalysisCanvas = _universalHeaderComponent.CurrentHeaderLayoutType == UniversalHeaderComponent.HeaderLayoutType.DrivingRange;
        UpdateToggleVisibility();
    }
    #endregion
    private void UpdateToggleVisibility()
    {
        if (_universalHeaderComponent.CurrentHeaderLayoutType == UniversalHeaderComponent.HeaderLayoutType.DrivingRange)
        {
            // The flag stays true after the header leaves DrivingRange, until CheckView receives a
            // different guid.
            _isIsometricViewActive = true;
        }
        // All six conditions must hold. For example, a DrivingRange header, view type 3, a
        // Silver-or-better plan, an active session and no open report show the toggle, while
        // opening a report alone hides it.
        if (_isIsometricViewActive && _isAnalysisCanvas && !_isReporting && _currentViewType == 3 && ServiceLocator.Instance.SubscriptionManager.IsSilverOrBetter() && ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        SetDataToIsometricView();
    }
    private void SetDataToIsometricView()
    {
        // activeSelf is read after the SetActive above, so a hidden toggle sends false even when
        // isOn is true.
        var toggleValue = this.gameObject.activeSelf ? toggle.isOn : false;
        _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsChaseCamEnabledForDisplay1 = toggleValue;
    }
}
