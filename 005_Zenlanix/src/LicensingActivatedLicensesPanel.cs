/*
 * Lists the licenses that are unexpired and marked "Activated" as clickable rows, and lets one be
 * chosen for transfer. Each time the panel is enabled, it destroys the old rows and builds new
 * ones from the controller's license list, counting them for the description text. Rows call back
 * into SelectLicenseRow and DeselectAllLicenseRows, which keep _selectedLicenseKey in step with
 * the highlighted row. The transfer button deactivates and then activates the selected key. The
 * other buttons open the new-license flow or log out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models.Licensing;
using Zenlanix.Components.Popups;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.UiManagment;

public class LicensingActivatedLicensesPanel : MonoBehaviour
{
    [SerializeField] private Button _enterNewLicenseButton;
    [SerializeField] private Button _transferLicenseButton;
    [SerializeField] private Button _cancelButton;
    [SerializeField] private GameObject _licenseRow;
    private LicensingController _licensingController;
    [SerializeField] private LicensingPageComponent _licensingPageComponent;
    [SerializeField] private TextSwapComponent _descriptionTextSwapComponent;
    [SerializeField] private TMPro.TMP_Text _descriptionTMP;
    [SerializeField] private Transform _contentParent;
    /// <summary>
    /// Number of rows built by the last SetUpTable. It is substituted into the description text.
    /// </summary>
    private int _activatedLicensesCount;
    /// <summary>
    /// Null when no row is selected. Transfer does nothing unless this holds a key.
    /// </summary>
    private string _selectedLicenseKey;
    /// <summary>
    /// Marker in the description text that gets replaced by the colored license count.
    /// </summary>
    private const string IntPlaceholder = "X";

    private const string StartColorHex = "<color=#00B3FE>";
    private const string EndColorHex = "</color>";
    private List<LicenseRow> _licenseRowList = new List<LicenseRow>();
    private PrefabLoader _prefabLoader;
    /// <summary>
    /// Set only when the popup load started in LoadLicensePrefab emits, and null before that.
    /// </summary>
    private ILicensePopupActions _enterLicensePopupCoordinator;
    private IDisposable _disposable;
    private IUiManager _uiManager;

    [Inject]
    private void Constructor(LicensingController licensingController, PrefabLoader prefabLoader, IUiManager uiManager)
    {
        _licensingController = licensingController;
        _prefabLoader = prefabLoader;
        _uiManager = uiManager;
    }

    private void Awake()
    {
        this.HandleNullChecks(_enterNewLicenseButton, _transferLicenseButton, _cancelButton, _licenseRow, _licensingPageComponent, _descriptionTMP, _contentParent);
        
        LoadLicensePrefab();
        
        _enterNewLicenseButton.onClick.AddListener(OnEnterNewLicenseButtonClick);
        // UnityEvent listeners return void, so this lambda wraps the awaitable transfer handler.
        _transferLicenseButton.onClick.AddListener(async () => await OnTransferLicenseButtonClickAsync());
        _cancelButton.onClick.AddListener(OnCancelButtonClick);

        // Each language change redoes the placeholder substitution with the current count.
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += UpdateDescriptionText;
    }

    private void OnEnable()
    {
        // The table is rebuilt on every enable, so it reflects the controller's list as it stands
        // each time the panel is shown.
        SetUpTable();
    }

    private void OnDestroy()
    {
        ClearTable();
        
        _enterNewLicenseButton.onClick.RemoveAllListeners();
        _transferLicenseButton.onClick.RemoveAllListeners();
        _cancelButton.onClick.RemoveAllListeners();

        // Matches the subscription made in Awake, so language changes stop reaching this destroyed
        // panel.
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= UpdateDescriptionText;
    }

    public void SelectLicenseRow(string licenseKey)
    {
        // Clears every highlight and the stored key first. If no row's key matches, all rows stay
        // unselected and _selectedLicenseKey stays null.
        DeselectAllLicenseRows();

        for (int i = 0; i < _licenseRowList.Count; i++)
        {
            LicenseRow licenseRow = _licenseRowList[i];
            if (licenseRow.LicenseKeyTMP.text == licenseKey)
            {
                licenseRow.SetSelected(true);
                _selectedLicenseKey = licenseKey;
            }
        }
    }

    public void DeselectAllLicenseRows()
    {
        for (int i = 0; i < _licenseRowList.Count; i++)
        {
            _licenseRowList[i].SetSelected(false);
        }

        _selectedLicenseKey = null;
    }

    private void SetUpTable()
    {
        // Unity's Destroy is deferred to the end of the frame, so the row list is emptied
        // separately instead of waiting for the old rows to disappear.
        ClearTable();
        _licenseRowList.Clear();
        _selectedLicenseKey = null;
        _activatedLicensesCount = 0;

        for (int i = 0; i < _licensingController.ActivatedLicensesList.Count; i++)
        {
            UserLicensesResponse userLicensesResponse = _licensingController.ActivatedLicensesList[i];
            // A row is built only when the controller says the expiration has not passed and the
            // status is exactly "Activated". Other entries are skipped and not counted.
            if (!_licensingController.IsLicenseExpired(userLicensesResponse.Expiration) && userLicensesResponse.LicenseStatus == "Activated")
            {
                LicenseRow licenseRow = Instantiate(_licenseRow, _contentParent).GetComponent<LicenseRow>();
                // The row needs this back-reference to report its clicks.
                licenseRow.LicensingActivatedLicensesPanel = this;
                licenseRow.ComputerNameTMP.text = userLicensesResponse.MachineName;
                licenseRow.LicenseKeyTMP.text = userLicensesResponse.LicenseKey;
                _licenseRowList.Add(licenseRow);
                ++_activatedLicensesCount;
            }
        }

        // Refreshes the description so the new count shows at once in the current language.
        UpdateDescriptionText(LanguageProcessor.CurrentLanguage);
    }

    private void ClearTable()
    {
        foreach (Transform transform in _contentParent)
        {
            Destroy(transform.gameObject);
        }
    }

    private void OnEnterNewLicenseButtonClick()
    {
        // With the flag on, the panel hides itself and hands over to the popup coordinator.
        // Otherwise the licensing page switches to its license-entry panel.
        if (FeatureFlagController.UseFirstTimeUserWorkflow)
        {
            // Closes panel
            gameObject.SetActive(false);
            _enterLicensePopupCoordinator.OnShowLicensePopup();
            return;
        }
        
        _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.License);
    }

    private async Task OnTransferLicenseButtonClickAsync()
    {
        if (!string.IsNullOrEmpty(_selectedLicenseKey))
        {
            _licensingPageComponent.LoadingObjectSetActive(true);
            // The key is deactivated and then activated for FSXPro, each call awaited in turn,
            // before the loading object hides and the success panel and main-menu header appear.
            await _licensingController.DeactivateLicenseAsync(_selectedLicenseKey);
            await _licensingController.ActivateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro, _selectedLicenseKey);
            _licensingPageComponent.LoadingObjectSetActive(false);
            _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.Success);
            _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>().UpdateHeaderComponents(UniversalHeaderComponent.HeaderLayoutType.MainMenu, DropDownPanel.DropdownType.Default);
        }
    }

    private void OnCancelButtonClick()
    {
        _licensingPageComponent.HandleLogout();
    }

    private void UpdateDescriptionText(string language)
    {
        _descriptionTextSwapComponent.RespondToLanguageChange(language);
        // After the swap component handles the language, every occurrence of the placeholder is
        // replaced with the count wrapped in a TMP color tag. For example, a count of 2 turns X
        // into <color=#00B3FE>2</color>.
        _descriptionTMP.SetText(_descriptionTMP.text.Replace(IntPlaceholder, StartColorHex + _activatedLicensesCount + EndColorHex));
    }

    private void LoadLicensePrefab()
    {
        // The coordinator arrives asynchronously through this subscription, whose handle is kept
        // in _disposable.
        _disposable = _prefabLoader.LoadPopupAsObservable<EnterLicensePopupCoordinator>(new EnterLicensePopupModel())
            .Subscribe(coordinator => _enterLicensePopupCoordinator = coordinator);    
    }
}
