/*
 * Binds the player management and player handedness toggles to a SettingsDataModel loaded from the
 * service locator's save library. Each toggle change, and each brand image event, writes the model
 * back as JSON. Initalize runs once, from Awake or from a caller such as the general settings
 * subpage: it loads the model, attaches listeners, then pushes the stored values into the toggles.
 * OnDestroy detaches the same listeners. Brand data travels through the OnBrandImageImport event,
 * which this controller both raises with the stored images and listens to so it can save new ones.
 */
using System.Collections;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Saving;
using Zenlanix.Extensions;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;

public class GeneralSettingsController : ResettableSetting
{
    [Header("Toggles")]
    [SerializeField] private Toggle playerManagementSwitch;
    [SerializeField] private Toggle playerHandednessSwitch;

    [Header("Data Model")]
    private SettingsDataModel settingsDataModel;

    [Header("Panel")]
    [SerializeField] private GameObject keyboardPanel;

    /// <summary>
    /// This flag makes repeated Initalize calls do nothing, because both Awake and the settings
    /// subpage call it.
    /// </summary>
    bool isInited = false;

    private void Awake()
    {
        Initalize();
    }

    public void Initalize()
    {
        if (isInited)
        {
            return;
        }

        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { playerManagementSwitch, playerHandednessSwitch });

        // If loading, casting or subscribing throws, the exception is logged and isInited is still
        // set, so initialisation is not tried again.
        try
        {
            SaveDataModel saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            // A saved model of some other type becomes null here, and the null checks in Subscribe
            // and SetTogglesFromDataModel then skip the steps that need the model.
            settingsDataModel = saveDataModel as SettingsDataModel;
            Subscribe();
            SetTogglesFromDataModel();
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
        isInited = true;
    }


    private void Subscribe()
    {
        playerManagementSwitch.onValueChanged.AddListener(HandleOnPlayerManagementSwitch);
        playerHandednessSwitch.onValueChanged.AddListener(HandleOnPlayerHandednessSwitch);

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent += HandleBrandingImage;
        EventManager.Instance.GetEvent<OnBrandImageImport>().boolEvent += HandleBrandingImageDimension;
        // The stored brand images and square flag are replayed to other OnBrandImageImport
        // listeners; this controller has just joined those listeners itself.
        if (settingsDataModel != null)
        {
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(settingsDataModel.imageBranding, settingsDataModel.imageBrandingBanner, true, true);
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeBool(settingsDataModel.brandIsSquare);
        }
    }


    private void Unsubscribe()
    {
        playerManagementSwitch.onValueChanged.RemoveListener(HandleOnPlayerManagementSwitch);
        playerHandednessSwitch.onValueChanged.RemoveListener(HandleOnPlayerHandednessSwitch);

        EventManager.Instance.GetEvent<OnBrandImageImport>().doubleObjectEvent -= HandleBrandingImage;
        EventManager.Instance.GetEvent<OnBrandImageImport>().boolEvent -= HandleBrandingImageDimension;
    }


    private void OnDestroy()
    {
        // This detaches exactly what Subscribe attached, so the EventManager singleton's events no
        // longer hold delegates that point at this destroyed component.
        Unsubscribe();
    }


    // Set Toggles from Data Model 
    public void SetTogglesFromDataModel()
    {
        if (settingsDataModel == null)
        {
            return;
        }
        
        // Setting isOn raises onValueChanged when the value actually changes. Because listeners
        // are attached before this runs, such a change rewrites the model through the switch
        // handlers.
        playerManagementSwitch.isOn = settingsDataModel.enablePlayerManagement;
        playerHandednessSwitch.isOn = settingsDataModel.UsePlayerHandedness;
    }


    public override void Reset()
    {
        // General
        playerManagementSwitch.isOn = true;
        // Both defaults are on, and with listeners attached, any toggle that changes is also saved
        // through its handler.
        playerHandednessSwitch.isOn = true;
    }

    #region Outside Functions

    // Keyboard Switch
    private void HandleOnKeyboardSwitch(bool value)
    {
        settingsDataModel.virtualKeyboard = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleOnPlayerManagementSwitch(bool value)
    {
        settingsDataModel.enablePlayerManagement = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleOnPlayerHandednessSwitch(bool value)
    {
        settingsDataModel.UsePlayerHandedness = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleOnMultiMonitorSwitch(bool value)
    {
        settingsDataModel.multiMonitor = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleOnChaseCameraSwitch(bool value)
    {
        settingsDataModel.chaseCameraForMainScreen = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleStudioModeSwitch(bool value)
    {
        settingsDataModel.IsStudioModeEnabled = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
        ServiceLocator.Instance.ColorChangeController.ChangeColorTheme(value);
    }

    private void HandleBrandingImage(object value1, object value2)
    {
        byte[] brandImage = value1 as byte[];
        // A value that is not a byte array becomes null through the as cast, and that null is
        // stored and saved for that image.
        byte[] bannerImage = value2 as byte[];
        settingsDataModel.imageBranding = brandImage;
        settingsDataModel.imageBrandingBanner = bannerImage;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    private void HandleBrandingImageDimension(bool value)
    {
        settingsDataModel.brandIsSquare = value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(settingsDataModel);
    }

    bool brandInit = false;

    /// <summary>
    /// The brandInit flag means this raises the stored brand data at most once for each instance,
    /// independently of the replay done in Subscribe.
    /// </summary>
    public void InitializeBrandImage()
    {
        if (!brandInit)
        {
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeDoubleObject(settingsDataModel.imageBranding, settingsDataModel.imageBrandingBanner, true, true);
            EventManager.Instance.GetEvent<OnBrandImageImport>().InvokeBool(settingsDataModel.brandIsSquare);
            brandInit = true;
        }
    }

    public void InitToggles()
    {
        // StartCoroutine needs this GameObject to be active; the toggles are refreshed at the end
        // of the current frame, not right away.
        StartCoroutine(DelayToggleInit());
    }

    private IEnumerator DelayToggleInit()
    {
        yield return new WaitForEndOfFrame();
        SetTogglesFromDataModel();
        yield return null;
    }
    #endregion

}
