/*
 * Settings section with a toggle bound inversely to enablePlayerManagement in the settings data
 * model from SaveLibrary; each change writes the model back as JSON. A delete-account button opens
 * a localized confirmation dialog and, on confirmation, opens the account page. Reset turns the
 * toggle off, which enables player management.
 */
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.Coordinators;
using UnityEngine.UI;
using UniRx;
using Zenject;
using Zenlanix.Saving;
using UnityEngine;

public class PlayerManagementController : ResettableSetting
{
    
    // References
    [SerializeField]
    private Button _deleteFSXButton;
    
    // External Dependencies
    private DialogCoordinator _dialogCoordinator;

    [SerializeField]
    private GameObject _confirmationPopup;
    
    // Internal Data Models
    private SettingsDataModel _settingsDataModel;
    
    [SerializeField]
    private Toggle _playerManagementToggle;


    // Delete account
    private const string TitleString = "Delete FSX Live Account";
    private const string DescriptionString = "Are you sure you want to delete your FSX Live Account?";
    private const string YesString = "Yes";
    private const string NoString = "No";
    private const string AccountDeleteURL = "https://performance.vendor.example/account";

    #region Injection

    [Inject]
    private void Inject(DialogCoordinator dialogCoordinator)
    {
        _dialogCoordinator = dialogCoordinator;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    #endregion

    #region Unity Execution Order Methods

    private void Awake()
    {
        // Subscribe runs before Initialize, so when loading flips the toggle, the listener fires
        // and writes the loaded value straight back.
        Subscribe();
        Initialize();
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    #endregion

    #region Interface Implementation

    public override void Reset()
    {
        // Off maps to enablePlayerManagement true. Unity's Toggle raises onValueChanged, and so
        // saves, only if the value actually changes.
        _playerManagementToggle.isOn = false;
    }

    #endregion
    
    #region Public Methods

    public void Initialize()
    {
        try
        {
            _settingsDataModel
                = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            
            SetTogglesFromDataModel();
        }
        catch (System.Exception e)
        {
            // If loading fails, the error is logged and the toggle keeps its prefab state.
            Zenlanix.Tools.Logger.LogError(e, Zenlanix.Tools.Logger.LogPrefixEnum.Settings);
        }
    }
    
    #endregion

    #region Private Methods

    private void Subscribe()
    {
        _playerManagementToggle.onValueChanged.AddListener(OnPlayerManagementToggle);
        // AddTo(this) disposes this subscription when the component is destroyed, which is why
        // Unsubscribe only clears the toggle.
        _deleteFSXButton.OnClickAsObservable().Subscribe(_ => OnDeleteFSXClick()).AddTo(this);
    }

    private void Unsubscribe()
    {
        _playerManagementToggle.onValueChanged.RemoveAllListeners();
    }

    private void SetTogglesFromDataModel()
    {
        if (_settingsDataModel == null)
        {
            return;
        }
        // Inverted: the toggle being on means player management is disabled.
        _playerManagementToggle.isOn = !_settingsDataModel.enablePlayerManagement;
    }

    private void OnPlayerManagementToggle(bool value)
    {
        _settingsDataModel.enablePlayerManagement = !value;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }

    private void OnDeleteFSXClick()
    {
        // The No label is passed before Yes; only a true result opens the page.
        _dialogCoordinator.Show(
            LanguageProcessor.GetString(TitleString),
            LanguageProcessor.GetString(DescriptionString),
            LanguageProcessor.GetString(NoString),
            LanguageProcessor.GetString(YesString)).Subscribe(didConfirm =>
        {

            if (didConfirm)
            {
                Application.OpenURL(AccountDeleteURL);
            }
        });
    }

    #endregion
}
