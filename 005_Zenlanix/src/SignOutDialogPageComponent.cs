/*
 * Runs the sign-out dialog. Cancel and close both hide the dialog, show the main menu again and
 * raise a destroy-page event for SignOutDialogPage. Sign out first deactivates any stored license
 * key, then calls RemoveSfe and hides both the dialog and the main menu. Finally it sets the
 * log-out preference to 1, raises the logout event and requests the page's destruction.
 */
using System;
using Zenlanix;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Tools;

public class SignOutDialogPageComponent : MonoBehaviour, IPageComponent
{
    [SerializeField] private Button _buttonCancel;
    [SerializeField] private Button _buttonClose;
    [SerializeField] private Button _buttonSignOut;

    private LicensingController _licensingController;
    private IMainMenuController _mainMenuController;

    /// <summary>
    /// The main menu controller comes later through the coordinator callback, so it is unset until
    /// Injection runs.
    /// </summary>
    [Inject]
    private void Constructor(LicensingController licensingController, InjectionCoordinator injectionCoordinator)
    {
        _licensingController = licensingController;
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }

    private void Injection(IMainMenuController mainMenuController)
    {
        _mainMenuController = mainMenuController;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        _buttonCancel.onClick.AddListener(TurnOffSignOutDialogPage);
        _buttonClose.onClick.AddListener(TurnOffSignOutDialogPage);

        _buttonSignOut.onClick.AddListener(HandleSignOutClickAsync);
    }

    private void OnDestroy()
    {
        _buttonCancel.onClick.RemoveAllListeners();
        _buttonClose.onClick.RemoveAllListeners();
        _buttonSignOut.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Runs as async void; if license deactivation throws, none of the later steps run.
    /// </summary>
    private async void HandleSignOutClickAsync()
    {
        // Deactivation is skipped when no license key string is stored.
        if (PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey) != string.Empty)
        {
            await _licensingController.DeactivateLicenseAsync(PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey));
        }
        _mainMenuController.RemoveSfe();
        
        gameObject.SetActive(false);
        _mainMenuController.HideMainMenu();

        PlayerPrefs.SetInt(PlayerPrefUtils.Pref.LogOut.ToString(), 1);
        EventManager.Instance.Invoke<OnLogoutEvent>();

        // Asks listeners to destroy the dialog page after logout has been raised.
        EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<SignOutDialogPage>();
    }

    /// <summary>
    /// Cancel and close share this path; unlike sign out, it shows the main menu rather than hiding
    /// it.
    /// </summary>
    private void TurnOffSignOutDialogPage()
    {
        gameObject.SetActive(false);
        _mainMenuController.ShowMainMenu();
        
        EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<SignOutDialogPage>();
    }

    public GameObject GetPage()
    {
        return gameObject;
    }
}
