/*
 * Drives the display settings panel: the one-screen or multi-screen choice, the studio or
 * high-contrast theme choice, and brand image settings, all kept in a SettingsDataModel that is
 * saved as JSON after every change. Awake builds one screen icon per detected display and calls
 * Initalize to load the model, and OnEnable relies on that model. OnEnable attaches the handlers
 * to the toggle and branding events, then pushes the stored values back through them so the
 * window, theme and colours match the saved settings. Each handler updates the model, writes it,
 * applies the change and then recolours the option labels, with white marking the selected option.
 */
using UnityEngine;
using Zenlanix;
using UnityEngine.UI;
using TMPro;
using System;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.Tools;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Saving;

public class DisplaySettingsController : ResettableSetting
{
    [SerializeField] CameraViewLimitationBounds _cameraViewLimitationBounds;
    /// <summary>
    /// The camera's view limitation bound.
    /// </summary>
    public CameraViewLimitationBounds CameraViewLimitationBounds { get => _cameraViewLimitationBounds; set => _cameraViewLimitationBounds = value; }

    [SerializeField] GameObject _multiMonitorPanel;
    SettingsDataModel _settingsDataModel;
    [SerializeField] MultiMonitorToggle _multiMonitorToggle;
    [SerializeField] Toggle _studioModeToggle;
    [SerializeField] GameObject _screenHolder;
    [SerializeField] GameObject _screenPrefab;
    [SerializeField] GameObject _multiScreenSelectPanel;
    /// <summary>
    /// Injected through Constructor. Awake reads DisplayCount from it, so it must be set before
    /// Awake runs.
    /// </summary>
    MonitorSelection.MultiMonitorComponent _multiMonitorComponent;
    const string DisplayGameObjectName = "Screen";

    /// <summary>
    /// Makes Initalize run only once, even though it is public and is also called from Awake.
    /// </summary>
    bool _isInitialized;

    [Header("Screen Select GameObjects")]
    [SerializeField] TextMeshProUGUI _oneScreenText;
    [SerializeField] TextMeshProUGUI _multiScreenText;

    [Header("Theme Select GameObjects")]
    [SerializeField] Image _highContrastImage; //The box image for the High Contrast selection.
    [SerializeField] Image _studioImage; //The box image for the Studio selection.
    [SerializeField] TextMeshProUGUI _highContrastText; //Dark Theme option
    [SerializeField] TextMeshProUGUI _studioText; //Light Theme Option

    [Zenject.Inject]
    void Constructor(MonitorSelection.MultiMonitorComponent multiMonitorComponent)
    {
        _multiMonitorComponent = multiMonitorComponent;
    }

    void Awake()
    {

        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] {
            _cameraViewLimitationBounds,
            _multiMonitorPanel,
            _multiMonitorToggle,
            _studioModeToggle,
            _screenHolder,
            _screenPrefab,

            _multiScreenSelectPanel,
            _oneScreenText, _multiScreenText, _highContrastImage, _studioImage, _highContrastText, _studioText });



        // The multi-screen choice is shown only with more than one display; for example, 3
        // displays show the panel with the label "3 Screen".
        var monitorCount = _multiMonitorComponent.DisplayCount();
        _multiScreenSelectPanel.SetActive(monitorCount > 1);
        _multiScreenText.SetText(monitorCount + " Screen");

        // Runs monitorCount times because i goes from 1 to monitorCount; for example, 2 displays
        // give two "Screen" icons, which MultiMonitorToggle later numbers 1 and 2 by sibling
        // index.
        for (int i = 1; i < monitorCount + 1; i++)
        {
            var screenObject = Instantiate(_screenPrefab, _screenHolder.transform);
            screenObject.name = DisplayGameObjectName;
        }

        Initalize();
    }

    void OnEnable()
    {
        Subscribe();
        // Subscribe has already run, so any real change this makes to the studio toggle's isOn
        // reaches HandleStudioModeSwitch.
        SetTogglesFromSettings();
        SetThemeSelectToggleColors();

        // Raising the switch event with the stored value makes HandleOnMultiMonitorSwitch re-apply
        // it: it saves the model, enables or disables the secondary window and refreshes the
        // toggle visuals.
        _multiMonitorToggle.ToggleOnMultiMonitorSwitch(_settingsDataModel.multiMonitor);
    }

    void OnDisable() => Unsubscribe();

    void Subscribe()
    {
        _multiMonitorToggle.OnMultiMonitorSwitch += HandleOnMultiMonitorSwitch;
        _studioModeToggle.onValueChanged.AddListener(HandleStudioModeSwitch);

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent += HandleBrandingImage;
        EventManager.Instance.GetEvent<OnBrandImageImport>().boolEvent += HandleBrandingImageDimension;

        // The stored branding images and square flag are re-broadcast right after subscribing, so
        // this object's own handlers receive them too and write the same values back.
        EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(_settingsDataModel.imageBranding, _settingsDataModel.imageBrandingBanner, true, true);
        EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeBool(_settingsDataModel.brandIsSquare);
    }

    void Unsubscribe()
    {
        _multiMonitorToggle.OnMultiMonitorSwitch -= HandleOnMultiMonitorSwitch;
        _studioModeToggle.onValueChanged.RemoveListener(HandleStudioModeSwitch);

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent -= HandleBrandingImage;
        EventManager.Instance.GetEvent<OnBrandImageImport>().boolEvent -= HandleBrandingImageDimension;
    }

    public override void Reset()
    {
        // SetActiveToggleState only changes visuals and raises no switch event, so the saved
        // multiMonitor value is left as it was; the visuals follow the subscription tier instead.
        _multiMonitorToggle.SetActiveToggleState(ServiceLocator.Instance.SubscriptionManager.IsGoldOrBetter());

        // Setting isOn raises onValueChanged only when the toggle was off, and that runs
        // HandleStudioModeSwitch, which saves the change and switches the theme.
        _studioModeToggle.isOn = true;

        EventManager.Instance.Invoke<OnDisplaySettingsReset>();
    }

    void SetThemeSelectToggleColors()
    {
        // The theme is matched by exact type, so a subclass of WhiteColorTheme counts as not
        // white. Index 0 of each Colors array is used for the white theme and index 1 otherwise,
        // so each array needs at least two entries.
        bool isWhiteTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme);
        Color[] imageColors = _highContrastImage.GetComponent<ChangeColorComponent>().Colors;
        Color[] textColors = _highContrastText.GetComponent<ChangeColorComponent>().Colors;

        if (_settingsDataModel.IsStudioModeEnabled)
        {
            // The selected option is drawn white, and the other option takes its theme colour from
            // the high-contrast components' palettes in both branches.
            _studioImage.color = _studioText.color = Color.white;
            _highContrastImage.color = isWhiteTheme ? imageColors[0] : imageColors[1];
            _highContrastText.color = isWhiteTheme ? textColors[0] : textColors[1];
        }
        else
        {
            _highContrastImage.color = _highContrastText.color = Color.white;
            _studioImage.color = isWhiteTheme ? imageColors[0] : imageColors[1];
            _studioText.color = isWhiteTheme ? textColors[0] : textColors[1];
        }
    }

    void HandleOnMultiMonitorSwitch(bool value)
    {
        // The model is saved before the window is changed, so the stored value follows the user's
        // choice even if applying it fails.
        _settingsDataModel.multiMonitor = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);

        _multiMonitorComponent.SetSecondaryWindowEnable(value);
        _multiMonitorToggle.SetActiveToggleState(value);
        SetScreenSelectedColors();
    }

    void HandleStudioModeSwitch(bool value)
    {
        _settingsDataModel.IsStudioModeEnabled = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);

        // The theme is switched before recolouring so that GetColorTheme in the two colour helpers
        // sees the new theme.
        ServiceLocator.Instance.ColorChangeController.ChangeColorTheme(value);
        SetScreenSelectedColors();
        SetThemeSelectToggleColors();
    }

    void HandleBrandingImage(object value1, object value2)
    {
        // The `as` casts give null for anything that is not a byte array, and that null is saved
        // into the model.
        byte[] image1 = value1 as byte[];
        byte[] image2 = value2 as byte[];
        _settingsDataModel.imageBranding = image1;
        _settingsDataModel.imageBrandingBanner = image2;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    void HandleBrandingImageDimension(bool value)
    {
        _settingsDataModel.brandIsSquare = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    /// <summary>
    /// Initialization of the script with a settings reference and setting the UI's state to match the currently 
    /// set settings, if it has not already initialized.
    /// </summary>
    public void Initalize()
    {
        if (_isInitialized) return;

        // These checks throw outside the try block, so a missing toggle stops initialization
        // instead of being logged.
        if (!_multiMonitorToggle) throw new NullReferenceException("_multiMonitorToggle was null on Awake!");
        if (!_studioModeToggle) throw new NullReferenceException("_studioModeToggle was null on Awake!");

        try
        {
            // If the saved model is not a SettingsDataModel, the cast yields null and
            // SetTogglesFromSettings returns early. Exceptions here are logged, and _isInitialized
            // is still set, so the load is not retried.
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            SetTogglesFromSettings();
        }
        catch (Exception e) { Debug.LogError(e); }

        _isInitialized = true;
    }

    /// <summary>
    /// Sets the toggles to match the current settings.
    /// </summary>
    public void SetTogglesFromSettings()
    {
        if (_settingsDataModel == null) return;
        _multiMonitorToggle.SetActiveToggleState(_settingsDataModel.multiMonitor);
        _studioModeToggle.isOn = _settingsDataModel.IsStudioModeEnabled;
        SetScreenSelectedColors();
    }

    void SetScreenSelectedColors()
    {
        bool isWhiteTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme);
        Color[] textColors = _oneScreenText.GetComponent<ChangeColorComponent>().Colors;

        // When multi-monitor is on, the multi-screen label is white and the one-screen label takes
        // the theme colour; the else branch does the reverse.
        if (_settingsDataModel.multiMonitor)
        {
            _multiScreenText.color = Color.white;
            _oneScreenText.color = isWhiteTheme ? textColors[0] : textColors[1];
        }
        else
        {
            _oneScreenText.color = Color.white;
            _multiScreenText.color = isWhiteTheme ? textColors[0] : textColors[1];
        }
    }
}
