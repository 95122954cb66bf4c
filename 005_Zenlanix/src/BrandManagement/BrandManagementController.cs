/*
 * Drives a Unity settings page for managing golf club brands. In the older mode the user marks
 * brands as excluded; in the newer mode the user drills from brand to type to model to loft, hand,
 * shaft and flex, and marks individual configurations as in stock. When enabled, the page checks
 * for a stored licence key. If one is present, it fetches an auth token and the latest
 * publication, builds the fitting database and a questionnaire facade, downloads brand logos when
 * the logo folder is missing, and then creates one brand button per unique brand. Each dropdown
 * change refreshes the dropdowns that depend on it and re-syncs the in-stock toggle. All persisted
 * changes go through the shared save library as JSON writes of the brand management data model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ExcelConverter;
using Zenlanix.Coordinators;
using Zenlanix.Data;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PerformanceFitting;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Newtonsoft.Json;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Data.PerformanceFittingData;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.SaveDataModels;
using Assets.Scripts.Settings.Components;
using SytaTra.Models.ClubRecommendation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace BrandManagement
{
    /// <summary>
    /// Acts as a resettable setting, so its Reset clears and saves the brand management data, while
    /// the rest of the class drives the page UI.
    /// </summary>
    public class BrandManagementController : ResettableSetting
    {

        // Settings
        [SerializeField] private ClubViewSO _clubsData;
        /// <summary>
        /// The new-system brand toggle prefab; one instance is created per brand when the new brand
        /// management mode is on.
        /// </summary>
        [SerializeField] private BrandExclusionToggle _buttonPrefab;
        /// <summary>
        /// The old-system exclusion toggle prefab; each instance is set up with whether its brand
        /// is currently in the excluded list.
        /// </summary>
        [SerializeField] private OldBrandExclusionToggle _oldButtonPrefab;
        [SerializeField] private GameObject _licensedContent;
        [SerializeField] private GameObject _baseContent;
        
        [SerializeField] private GameObject _typePanel;
        [SerializeField] private GameObject _modelPanel;
        [SerializeField] private GameObject _detailsPanel;
        [SerializeField] private GameObject _skuPanel;
        [SerializeField] private GameObject _modelPrefab;
        
        /// <summary>
        /// Exactly one of these two panels is active, chosen from
        /// BrandManagementSettings.useNewBrandManagementSystem when a licence key exists.
        /// </summary>
        [SerializeField] private GameObject _newSystemPanel;
        [SerializeField] private GameObject _oldSystemPanel;
        
        // Services
        [SerializeField] private Button _enterLicenseKeyButton;
        
        // Models
        private BrandManagementDataModel _brandManagementDataModel;
        private SaveLibrary _saveLibrary;
        /// <summary>
        /// Stays null until the fitting database finishes loading; while it is non-null,
        /// CheckFileAsync skips all network work.
        /// </summary>
        private QuestionnaireDataFacade _questionnaireDataFacade;
        
        // ViewCache
        private const string DirectoryPath = "/PerformanceFitting/Brands/";
        private const string ClubImagePath = "/PerformanceFitting/Images/";
        private List<BrandExclusionToggle> _brandToggles;
        private List<OldBrandExclusionToggle> _oldBrandToggles;
        private List<BrandManagementTypeModelToggle> _typeToggles;
        private List<BrandManagementTypeModelToggle> _modelToggles;
        private LicensingController _licensingController;
        private PerformanceFittingDatabaseController _performanceFittingDatabaseController;
        /// <summary>
        /// Guards Initialize so listeners and lists are set up only once, whichever of OnEnable or
        /// Start runs it first.
        /// </summary>
        private bool _isInitiated;
        /// <summary>
        /// Stored so that OnDestroy can unsubscribe the exact delegate instance that Initialize
        /// subscribed.
        /// </summary>
        private Action _licenseUpdatedHandler;
        
        /// <summary>
        /// These labels must match HandType member names, because dropdown text is turned back into
        /// HandType with Enum.Parse.
        /// </summary>
        private const string LeftHandedLabel = "Left";
        private const string RightHandedLabel = "Right";
        private const string UniversalLabel = "Universal";
        /// <summary>
        /// The type toggle label "Drivers" is mapped to the data-side name "Driver" by
        /// TransformTypeName.
        /// </summary>
        private const string Drivers = "Drivers";
        private const string Driver = "Driver";
        
        // New System
        [SerializeField] private Button _myStockButton;
        
        [SerializeField] private TMP_InputField _searchInputField;
        [SerializeField] private Transform _brandsContentContainer;
        [SerializeField] private Transform _typesContentContainer;
        [SerializeField] private Transform _modelsContentContainer;
        [SerializeField] private Transform _oldSystemBrandContainer;
        [SerializeField] private CanvasGroup _detailsContentContainer;
        
        [SerializeField] private TMP_Text _titleBrand;
        [SerializeField] private TMP_Text _titleModel;
        [SerializeField] private TMP_Text _skuText;
        [SerializeField] private TMP_Dropdown _shaftDropdown;
        [SerializeField] private TMP_Dropdown _handDropdown;
        [SerializeField] private TMP_Dropdown _loftDropdown;
        [SerializeField] private TMP_Dropdown _flexDropdown;
        [SerializeField] private Toggle _isInStockToggle;
        [SerializeField] private ToggleAnimationComponent _inStockToggleAnimation;
        
        [SerializeField] private ToggleGroup _brandsToggleGroup;
        [SerializeField] private ToggleGroup _typeToggleGroup;
        [SerializeField] private ToggleGroup _modelToggleGroup;
 
        // Cache
        private string _selectedBrandNameCache;
        /// <summary>
        /// The current selection path. The setters and dropdown handlers fill these fields in
        /// order, and the in-stock check and inventory record read all of them.
        /// </summary>
        private string _selectedTypeNameCache;
        private string _selectedModelNameCache;
        private string _selectedLoftCache;
        private string _selectedShaftCache;
        private string _selectedFlexCache;
        private HandType _selectedHandCache;
        
        // Dependencies
        private IUiManager _uiManager;
        private ClubImagesCoordinator _clubImagesCoordinator;
 
        /// <summary>
        /// Counts brand logos that have been handled, whether saved, skipped or failed. It is
        /// incremented from thread-pool tasks, so it uses Interlocked.
        /// </summary>
        private int _downloadCounter;
        private int _urlsCount;
 
        /// <summary>
        /// Zenject calls this method to inject dependencies before Unity lifecycle methods use
        /// them.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, LicensingController licensingController, ClubImagesCoordinator clubImagesCoordinator)
        {
            _uiManager = uiManager;
            _licensingController = licensingController;
            _clubImagesCoordinator = clubImagesCoordinator;
        }
        
        /// <summary>
        /// Runs in the editor and reports any serialized reference left unassigned on this
        /// component.
        /// </summary>
        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(_buttonPrefab, _clubsData, _licensedContent, _baseContent, _enterLicenseKeyButton, _myStockButton, _searchInputField, _brandsContentContainer, _typesContentContainer, _modelsContentContainer, _detailsContentContainer, _titleBrand, _titleModel, _skuText, _shaftDropdown, _handDropdown, _loftDropdown, _flexDropdown, _isInStockToggle, _inStockToggleAnimation, _brandsToggleGroup, _typeToggleGroup, _modelToggleGroup, _modelPrefab, _typePanel, _modelPanel, _detailsPanel, _skuPanel, _newSystemPanel, _oldSystemPanel);
        }

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so Initialize normally runs here
        /// and the call in Start returns early. The panel is rebuilt each time the page is enabled.
        /// </summary>
        private async void OnEnable()
        {
            if (_isInitiated == false)
            {
                Initialize();
            }

            await SetPanelAsync();
        }

        /// <summary>
        /// Unsubscribes the stored licence handler and the button listeners so a destroyed page no
        /// longer receives them.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent -= _licenseUpdatedHandler;
            _enterLicenseKeyButton.onClick.RemoveListener(OpenLicenseKeyPopup);
            _myStockButton.onClick.RemoveListener(OnClickShowMyStock);
            _loftDropdown.onValueChanged.RemoveListener(item => OnChangeLoftDropdown(item));
            _handDropdown.onValueChanged.RemoveListener(item => OnChangeHandDropdown(item));
            _shaftDropdown.onValueChanged.RemoveListener(item => OnChangeShaftDropdown(item));
            _flexDropdown.onValueChanged.RemoveListener(item => OnChangeFlexDropdown(item));
        }

        /// <summary>
        /// Sets up event subscriptions, toggle lists, the saved data model and UI listeners.
        /// Calling it again after success does nothing.
        /// </summary>
        public void Initialize()
        {
            if (_isInitiated)
                return;
            
            _enterLicenseKeyButton.onClick.AddListener(OpenLicenseKeyPopup);
            _licenseUpdatedHandler = async () => await SetPanelAsync();
            // Re-evaluates the panel whenever the licence is updated, for example after a key is
            // entered in the licence popup.
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent += _licenseUpdatedHandler;
            
            _brandToggles = new List<BrandExclusionToggle>();
            _oldBrandToggles = new List<OldBrandExclusionToggle>();
            _typeToggles = new List<BrandManagementTypeModelToggle>();
            _modelToggles = new List<BrandManagementTypeModelToggle>();

            // Loads the persisted brand management model. A null clubsInStock list is replaced and
            // saved immediately so later lookups can use it directly.
            _saveLibrary = ServiceLocator.Instance.SaveLibrary;
            _brandManagementDataModel = _saveLibrary.GetSaveDataModel(SystemGuids.BrandManagement) as BrandManagementDataModel;
            if (_brandManagementDataModel.clubsInStock == null)
            {
                _brandManagementDataModel.clubsInStock = new List<InventoryClubModel>();
                _saveLibrary.WriteJson(_brandManagementDataModel);
            }
            
            _isInitiated = true;
            _myStockButton.onClick.AddListener(OnClickShowMyStock);
            _loftDropdown.onValueChanged.AddListener(OnChangeLoftDropdown);
            _handDropdown.onValueChanged.AddListener(OnChangeHandDropdown);
            _shaftDropdown.onValueChanged.AddListener(OnChangeShaftDropdown);
            _flexDropdown.onValueChanged.AddListener(OnChangeFlexDropdown);
            _isInStockToggle.onValueChanged.AddListener(OnChangeIsInStock);
            // Type toggles already exist as children in the scene, unlike model toggles, which are
            // created on demand.
            GetTypeToggles();
        }

        /// <summary>
        /// Called by a brand toggle. It stores the brand, clears any type choice without firing
        /// callbacks, shows the type column, and hides the columns further along the path.
        /// </summary>
        public void SelectBrand(string brandName)
        {
            _selectedBrandNameCache = brandName;
            _typeToggles.ForEach(x => x.DeselectTogleWithoutNotif());
            ShowHideType(true);
            ShowHideModel(false);
            ShowHideDetails(false);
        }

        /// <summary>
        /// Called when a brand toggle turns off. When switching between brands in the group,
        /// another toggle is still selected, so the columns stay visible; they hide only when no
        /// brand remains selected.
        /// </summary>
        public void DeselectBrand()
        {
            if (!_brandToggles.Any(x => x.IsToggleSelected()))
            {
                ShowHideModel(false);
                ShowHideType(false);
                ShowHideDetails(false);
            }
        }

        /// <summary>
        /// Clears the persisted brand data through the model's own reset, then writes it to disk.
        /// </summary>
        public override void Reset()
        {
            _brandManagementDataModel.ResetData();
            _saveLibrary.WriteJson(_brandManagementDataModel);
        }

        /// <summary>
        /// Duplicate names are ignored, and the file is written only when the list actually
        /// changes.
        /// </summary>
        public void AddBrandAsExcluded(string excludedBrand)
        {
            if (_brandManagementDataModel.excludedBrands.Contains(excludedBrand) == false)
            {
                // Add club to Exclusion list
                _brandManagementDataModel.excludedBrands.Add(excludedBrand);
                _saveLibrary.WriteJson(_brandManagementDataModel);
            }
        }

        /// <summary>
        /// Removing a brand that is not excluded does nothing and skips the save.
        /// </summary>
        public void RemoveBrandFromExcluded(string excludedBrand)
        {
            if (_brandManagementDataModel.excludedBrands.Contains(excludedBrand))
            {
                // Remove club form Exclusion list
                _brandManagementDataModel.excludedBrands.Remove(excludedBrand);
                _saveLibrary.WriteJson(_brandManagementDataModel);
            }
        }
        
        /// <summary>
        /// Loads the fitting database once per component lifetime. Later calls only close the
        /// loading page that SetPanelAsync opened.
        /// </summary>
        private async Task CheckFileAsync()
        {
            if (_questionnaireDataFacade != null)
            {
                _uiManager.DestroyPage<CanvasLoadingPage>();
                return;
            }
            
            // If the token request throws, for example while offline, the error is logged and
            // Guid.Empty is sent with the publication request.
            var authToken = Guid.Empty;
            
            try
            {
                authToken = await _licensingController.GetAuthTokenAsync(string.Empty, string.Empty);
            }
            catch (Exception e)
            {
                Logger.LogError("Can't update auth guid. no Internet connection: " + e.Message);
            }

            _performanceFittingDatabaseController = null;
            
            // The success callback receives the publication; the failure callback falls back to
            // HandleOffline. Both success paths hop to the main thread through the dispatcher
            // before touching Unity objects.
            ServiceLocator.Instance.NetworkManager.GetLatestPublication(authToken,
                publicationResponse =>
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // The completion callback runs after the database controller is ready.
                        // Only then can the facade be created and the unique brands read.
                        _performanceFittingDatabaseController = new PerformanceFittingDatabaseController(publicationResponse, () =>
                        {
                            _questionnaireDataFacade = new QuestionnaireDataFacade();
                            // The unique brand count is saved as maxBrandsCount, and the file is
                            // written only when the count differs from the stored value.
                            int brandsCount = _questionnaireDataFacade.GetUniqueBrands().Count;
                            if (_brandManagementDataModel.maxBrandsCount != brandsCount)
                            {
                                _brandManagementDataModel.maxBrandsCount = brandsCount;
                                _saveLibrary.WriteJson(_brandManagementDataModel);
                            }

                            ServiceLocator.Instance.NetworkManager.GetBrandLogoPath(authToken,
                                brandLogoModel =>
                                {
                                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                                    {
                                        // Logos are downloaded only when the brand folder does not
                                        // exist yet. Otherwise the existing files are used, the
                                        // brand buttons are built, and loading ends.
                                        if (!Directory.Exists(Application.persistentDataPath + DirectoryPath))
                                        {
                                            RequestBrandImage(brandLogoModel);
                                            return;
                                        }

                                        UpdateBrands();
                                        _uiManager.DestroyPage<CanvasLoadingPage>();
                                    });
                                }, null);
                        });
                    });
                },
                () => HandleOffline(authToken));
        }

        /// <summary>
        /// Builds the database with a null publication when the network request fails. No logos are
        /// downloaded on this path, so brand sprites come from whatever is already on disk.
        /// </summary>
        private void HandleOffline(Guid authToken)
        {
            _performanceFittingDatabaseController = new PerformanceFittingDatabaseController(null, () =>
            {
                _questionnaireDataFacade = new QuestionnaireDataFacade();
                if (_brandManagementDataModel.maxBrandsCount != _questionnaireDataFacade.GetUniqueBrands().Count)
                {
                    _brandManagementDataModel.maxBrandsCount = _questionnaireDataFacade.GetUniqueBrands().Count;
                    _saveLibrary.WriteJson(_brandManagementDataModel);
                }
                UpdateBrands();
                UnityMainThreadDispatcher.Instance().Enqueue(() => _uiManager.DestroyPage<CanvasLoadingPage>());
            });
        }

        /// <summary>
        /// Starts one download coroutine per brand that has at least one image, using only its
        /// first image path. Brands without images are counted as processed straight away so the
        /// completion count can still be reached.
        /// </summary>
        private void RequestBrandImage(List<ClubBrandModel> brandLogoModel)
        {
            CheckFolder();
            
            for (var i = 0; i < brandLogoModel.Count; i++)
            {
                if (brandLogoModel[i].Images.Count() > 0)
                {
                    string brandName = brandLogoModel[i].Name;
                    
                    StartCoroutine(ServiceLocator.Instance.NetworkManager.GetImageFromUrl(brandLogoModel[i].Images.FirstOrDefault().ImagePath,
                        (data) =>
                        {
                            string path = Application.persistentDataPath + DirectoryPath + brandName + ".png";
                            
                            // The file write runs on the thread pool. Its completion, and the
                            // later UpdateBrands call, therefore happen off the main thread.
                            Task.Run(() => CreateFileAsync(data, path));
                        },
                        () =>
                        {
                            // A failed download still counts toward completion, so loading is not
                            // left waiting for that brand.
                            Logger.LogError("Can't get an image");
                            OnBrandImageProcessed();
                        }));
                }
                else
                {
                    OnBrandImageProcessed();
                }
            }
        }

        /// <summary>
        /// Writes the downloaded bytes asynchronously with a buffer sized to the data. An existing
        /// file with the same name is kept, and that case still counts as processed.
        /// </summary>
        private async Task CreateFileAsync(byte[] buffer, string path)
        {
            if (File.Exists(path) == false)
            {
                using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, buffer.Length, true))
                {
                    await fs.WriteAsync(buffer, 0, buffer.Length);
                }
            }

            OnBrandImageProcessed();
        }

        /// <summary>
        /// Completion check shared by all logo paths. For example, with 12 unique brands, the
        /// twelfth increment triggers the brand rebuild and closes the loading page.
        /// </summary>
        private void OnBrandImageProcessed()
        {
            int count = System.Threading.Interlocked.Increment(ref _downloadCounter);
            
            // This compares against the facade's unique brand count, not the number of entries in
            // the logo response.
            if (count >= _questionnaireDataFacade.GetUniqueBrands().Count)
            {
                UpdateBrands();
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    // The reset and UI calls are queued to the main thread, since this method can
                    // run on a thread-pool thread.
                    _downloadCounter = 0;
                    _uiManager.DestroyPage<CanvasLoadingPage>();
                    _clubImagesCoordinator.ValidateExistingClubImages();
                });
            }
        }

        /// <summary>
        /// Creates both the brand logo folder and the club image folder under persistent data, if
        /// they are absent, before any file is written there.
        /// </summary>
        private void CheckFolder()
        {
            string path = Application.persistentDataPath + DirectoryPath;
            
            if (!Directory.Exists(path))
            {
                // Try to create the directory.
                Directory.CreateDirectory(path);
            }

            string pathImage = Application.persistentDataPath + ClubImagePath;

            if (!Directory.Exists(pathImage))
            {
                // Try to create the directory.
                Directory.CreateDirectory(pathImage);
            }
        }
        
        /// <summary>
        /// All work is queued to the main thread because Instantiate and sprite loading need it,
        /// and callers include background tasks.
        /// </summary>
        private void UpdateBrands()
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                var brands = _questionnaireDataFacade.GetUniqueBrands();
                for (var i = 0; i < brands.Count; i++)
                {
                    string name = brands[i];
                    
                    // A new sprite controller is created per brand, and the sprite is looked up by
                    // brand name.
                    PFESpriteController pfeSpriteController = new PFESpriteController();
                    
                    Sprite sprite = pfeSpriteController.GetBrandSprite(name);
                    
                    // In new mode, the button joins the shared brand toggle group. In old mode, it
                    // receives the brand's current exclusion state instead.
                    if (BrandManagementSettings.useNewBrandManagementSystem)
                    {
                        var button = Instantiate(_buttonPrefab, _brandsContentContainer);
                        _brandToggles.Add(button);
                        button.SetupButton(this, name, sprite, _brandsToggleGroup);
                    }
                    else
                    {
                        var button = Instantiate(_oldButtonPrefab, _oldSystemBrandContainer);
                        _oldBrandToggles.Add(button);
                        button.SetupButton(this, name, sprite, _brandManagementDataModel.excludedBrands.Contains(name));
                    }
                }
            });
        }

        /// <summary>
        /// With no stored licence key, only the base content is shown. Otherwise the licensed
        /// content and loading page are shown, and data loading starts.
        /// </summary>
        private async Task SetPanelAsync()
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey)))
            {
                _licensedContent.SetActive(false);
                _baseContent.SetActive(true);
            }
            else
            {
                _uiManager.CreatePage<CanvasLoadingPage>().Show();
                _licensedContent.SetActive(true);
                _baseContent.SetActive(false);
                // This await covers the token request and the issuing of the publication request.
                // The brand list itself is built later by the queued callbacks.
                await CheckFileAsync();
                if (BrandManagementSettings.useNewBrandManagementSystem)
                {
                    _oldSystemPanel.SetActive(false);
                    _newSystemPanel.SetActive(true);
                    // In new mode, every drill-down column starts hidden, and any previously
                    // selected brand is cleared without notification so no selection callbacks
                    // fire.
                    ShowHideType(false);
                    ShowHideModel(false);
                    ShowHideDetails(false);
                    var selectedToggle = _brandToggles.FirstOrDefault(x => x.IsToggleSelected());
                    if (selectedToggle != null)
                    {
                        selectedToggle?.DeselectItemWithoutNotify();
                    }
                }
                else
                {
                    _oldSystemPanel.SetActive(true);
                    _newSystemPanel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Turns off the loading screen inside the licence key panel, but only if a licence popup
        /// currently exists.
        /// </summary>
        private void DisableLoadingPanel()
        {
            var panel = _uiManager.GetElement<PFELicensePopup>();
            if (panel != null)
                panel.GetPageComponent<PFELicenseKeyEntryPanel>().DisableLoadingScreen();
        }

        private void OnClickShowMyStock()
        {
            _uiManager.CreatePage<MyStockPopup>().SetActive(true);
        }

        /// <summary>
        /// Each column is hidden by deactivating both its content container and its panel.
        /// </summary>
        private void ShowHideType(bool isShow)
        {
            _typesContentContainer.gameObject.SetActive(isShow);
            _typePanel.SetActive(isShow);
        }

        private void ShowHideModel(bool isShow)
        {
            _modelsContentContainer.gameObject.SetActive(isShow);
            _modelPanel.SetActive(isShow);
        }

        /// <summary>
        /// The details area also uses the CanvasGroup alpha and interactable flag, so it stays
        /// invisible and unclickable while hidden.
        /// </summary>
        private void ShowHideDetails(bool isShow)
        {
            _detailsContentContainer.alpha = isShow ? 1 : 0;
            _detailsContentContainer.interactable = isShow;
            _detailsPanel.SetActive(isShow);
        }

        private void OpenLicenseKeyPopup()
        {
            _uiManager.CreatePage<PFELicensePopup>().Show();
        }
        
        /// <summary>
        /// Every child of the types container must carry a BrandManagementTypeModelToggle; each one
        /// is wired to this controller's select and deselect handlers.
        /// </summary>
        private void GetTypeToggles()
        {
            for (int i = 0; i < _typesContentContainer.childCount; i++)
            {
                var component = _typesContentContainer.GetChild(i).GetComponent<BrandManagementTypeModelToggle>();
                component.SetSelectAction(t => OnSelectType(t), DeselectType);
                _typeToggles.Add(component);
            }
        }
        
        /// <summary>
        /// Stores the type and fills the model toggles for the current brand and type. The model
        /// toggles are then cleared without notification before the model column is shown.
        /// </summary>
        private void OnSelectType(string typeName)
        {
            _selectedTypeNameCache = typeName;
            SetModelData(_selectedTypeNameCache, _selectedBrandNameCache);
            _modelToggles.ForEach(x => x.DeselectTogleWithoutNotif());
            _modelToggles.ForEach(x => x.SetToggleState(false));
            ShowHideModel(true);
        }

        private void OnSelectModel(string modelName)
        {
            ShowHideDetails(true);
            _selectedModelNameCache = modelName;
            SetDetailsData();
        }

        /// <summary>
        /// As with brands, the columns further along the path are hidden only when no type toggle
        /// remains selected.
        /// </summary>
        private void DeselectType()
        {
            if (!_typeToggles.Any(x => x.IsToggleSelected()))
            {
                ShowHideModel(false);
                ShowHideDetails(false);
            }
        }
        
        private void DeselectModel()
        {
            if (!_modelToggles.Any(x => x.IsToggleSelected()))
            {
               ShowHideDetails(false);
            }
        }

        /// <summary>
        /// Reuses a pool of model toggles that only grows. For example, 5 models with 3 toggles
        /// creates 2 more; a later list of 2 models then hides toggles 2 to 4.
        /// </summary>
        private void SetModelData(string selectedTypeNameCache, string selectedBrandNameCache)
        {
            // The type label is translated first, so any label other than "Drivers" queries with
            // an empty type name.
            List<string> models = _questionnaireDataFacade.GetUniqueModels(selectedBrandNameCache, TransformTypeName(selectedTypeNameCache));
            if (models.Count > _modelToggles.Count)
            {
                CreateModelsToggle(models.Count - _modelToggles.Count);
            }
            for (int i = 0; i < _modelToggles.Count; i++)
            {
                if (i >= models.Count)
                {
                    _modelToggles[i].SetActive(false);
                }
                else
                {
                    _modelToggles[i].SetActive(true);
                    _modelToggles[i].SetToggle(models[i], _modelToggleGroup);
                }
            }
        }

        /// <summary>
        /// Each new toggle is created from the model prefab under the models container and wired to
        /// OnSelectModel and DeselectModel.
        /// </summary>
        private void CreateModelsToggle(int count)
        {
            for (int i = 0; i < count; i++)
            {
                BrandManagementTypeModelToggle model = Instantiate(_modelPrefab, _modelsContentContainer).GetComponent<BrandManagementTypeModelToggle>();
                model.SetSelectAction(s => OnSelectModel(s), DeselectModel);
                _modelToggles.Add(model);
            }
        }

        /// <summary>
        /// Only "Drivers" has a mapping; every other label returns an empty string.
        /// </summary>
        private string TransformTypeName(string typeLabel)
        {
            if (typeLabel == Drivers)
                return Driver;

            return string.Empty;
        }
        
        /// <summary>
        /// Fills the details panel for the chosen model. The dropdowns are filled in dependency
        /// order, because hand options depend on the loft, and shaft and flex depend on both loft
        /// and hand.
        /// </summary>
        private void SetDetailsData()
        {
            // With the SKU text emptied, the SKU panel is always hidden at this point.
            _skuText.text = "";
            _skuPanel.SetActive(!string.IsNullOrEmpty(_skuText.text));

            // Setting titles
            _titleBrand.text = _selectedBrandNameCache;
            _titleModel.text = _selectedModelNameCache;

            _selectedLoftCache = SetLofts(_selectedBrandNameCache, _selectedModelNameCache);
            _selectedHandCache = SetHand(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache);
            _selectedShaftCache = SetShafts(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            _selectedFlexCache = SetFlex(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            SetStockTogglePosition(CheckIsInStock(_selectedTypeNameCache, _selectedBrandNameCache, _selectedModelNameCache, _selectedShaftCache, _selectedHandCache, _selectedLoftCache, _selectedFlexCache));
        }

        /// <summary>
        /// Looks for a saved record matching all seven fields. Hand is compared case-insensitively
        /// because records store it as a string.
        /// </summary>
        private bool CheckIsInStock(string type, string brand, string model, string shaft, HandType hand, string loft, string flex)
        {
            return _brandManagementDataModel.clubsInStock.FirstOrDefault(x => x.type == type && x.brand == brand && x.model == model && x.shaft == shaft && x.hand.ToLower() == hand.ToString().ToLower() && x.loft == loft && x.flex == flex) != null;
        }

        /// <summary>
        /// Lists the model's unique lofts as text and returns the label at the dropdown's current
        /// index.
        /// </summary>
        private string SetLofts(string brand, string model)
        {
            List<float> models = _questionnaireDataFacade.GetUniqueLofts(model, brand);
            _loftDropdown.ClearOptions();
            var modelNamesList = new List<string>();
            for (int i = 0; i < models.Count; i++)
            {
                // Lofts are turned into text with the current culture; float.Parse reads them back
                // the same way in the later lookups.
                modelNamesList.Add(models[i].ToString());
            }
            _loftDropdown.AddOptions(modelNamesList);

            return _loftDropdown.options[_loftDropdown.value].text;
        }

        /// <summary>
        /// Builds the hand options in the fixed order Right, Left, Universal. Universal covers
        /// clubs flagged as neither right- nor left-handed.
        /// </summary>
        private HandType SetHand(string brand, string model, string loft)
        {
            var clubs = _questionnaireDataFacade.GetClubsDataList(brand, model, float.Parse(loft));
            _handDropdown.ClearOptions();
            var list = new List<string>();
            if (clubs.Any(x => x.IsRightHanded))
                list.Add(RightHandedLabel);
            if(clubs.Any(x => x.IsLeftHanded))
                list.Add(LeftHandedLabel);
            if(clubs.Any(x => !x.IsRightHanded && !x.IsLeftHanded))
                list.Add(UniversalLabel);
            
            // With no clubs found, the dropdown stays empty and Universal is returned without
            // parsing.
            if(list.Count == 0)
                return HandType.Universal;
            
            _handDropdown.AddOptions(list);
                
            // The selected label is parsed into HandType; for example, "Left" becomes
            // HandType.Left.
            return (HandType)Enum.Parse(typeof(HandType), _handDropdown.options[_handDropdown.value].text);
        }
        
        /// <summary>
        /// Narrows the clubs to the chosen hand before listing shafts. Universal keeps only clubs
        /// with neither hand flag set.
        /// </summary>
        private string SetShafts(string brand, string model, string loft, HandType handType)
        {
            var clubs = _questionnaireDataFacade.GetClubsDataList(brand, model, float.Parse(loft));
            if(handType == HandType.Left)
                clubs = clubs.Where(x => x.IsLeftHanded).ToList();
            else if(handType == HandType.Right)
                clubs = clubs.Where(x => x.IsRightHanded).ToList();    
            else 
                clubs = clubs.Where(x => x.IsRightHanded == false && x.IsLeftHanded == false).ToList();

            List<string> shaftIds = new List<string>();
            for (var i = 0; i < clubs.Count; i++)
            {
                shaftIds = _questionnaireDataFacade.GetShaftModel(clubs[i].ClubHeadId);
            }
            _shaftDropdown.ClearOptions();
            // When no shafts are found, the dropdown is left empty and an empty shaft name is
            // returned.
            if (shaftIds.Count == 0)
                return "";
            
            _shaftDropdown.AddOptions(shaftIds);

            return _shaftDropdown.options[_shaftDropdown.value].text;
        }
        
        /// <summary>
        /// Lists flexes for one shaft of the hand-filtered clubs. selectedShaft indexes the shaft
        /// id list, and the default of 0 uses the first shaft.
        /// </summary>
        private string SetFlex(string brand, string model, string loft, HandType handType, int selectedShaft = 0)
        {
            var clubs = _questionnaireDataFacade.GetClubsDataList(brand, model, float.Parse(loft));
            if(handType == HandType.Left)
                clubs = clubs.Where(x => x.IsLeftHanded).ToList();
            else if(handType == HandType.Right)
                clubs = clubs.Where(x => x.IsRightHanded).ToList();    
            else 
                clubs = clubs.Where(x => x.IsRightHanded == false && x.IsLeftHanded == false).ToList();
            
            List<string> shaftIdList = new List<string>();
            for (var i = 0; i < clubs.Count; i++)
            {
                shaftIdList = _questionnaireDataFacade.GetShaftIds(clubs[i].ClubHeadId);
            }

            var flex = new List<string>();
            // The flex codes for the chosen shaft id are converted to long names before being
            // shown.
            flex = _questionnaireDataFacade.GetShaftsFlexModel(shaftIdList[selectedShaft]);
            List<string> convertedFlexes = ConvertFlexes(flex);

            _flexDropdown.ClearOptions();
            if (convertedFlexes.Count == 0)
                return "";
            
            _flexDropdown.AddOptions(convertedFlexes);

            return _flexDropdown.options[_flexDropdown.value].text;
        }
        
        /// <summary>
        /// Each short flex name is parsed into ShortFlex and cast to LongFlex, so the mapping
        /// follows the enums' shared numeric values. An unknown name makes Enum.Parse throw.
        /// </summary>
        private List<string> ConvertFlexes(List<string> targetFlexes)
        {
            var list = new List<string>();

            for (var i = 0; i < targetFlexes.Count; i++)
            {
                ShortFlex shortFlex = ((ShortFlex)Enum.Parse(typeof(ShortFlex), targetFlexes[i]));

                list.Add(((LongFlex)shortFlex).ToString());
            }

            return list;
        }
        
        /// <summary>
        /// A new loft invalidates everything after it, so hand, shaft and flex are rebuilt in order
        /// before the stock toggle is synced.
        /// </summary>
        private void OnChangeLoftDropdown(int selectedItem)
        {
            _selectedLoftCache = _loftDropdown.options[selectedItem].text;
            _selectedHandCache = SetHand(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache);
            _selectedShaftCache = SetShafts(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            _selectedFlexCache = SetFlex(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            
            SetStockTogglePosition(CheckIsInStock(_selectedTypeNameCache, _selectedBrandNameCache, _selectedModelNameCache, _selectedShaftCache, _selectedHandCache, _selectedLoftCache, _selectedFlexCache));
            SetItemSku();
        }

        /// <summary>
        /// Hand is read from the chosen label, and only shaft and flex are rebuilt, because loft
        /// does not depend on hand.
        /// </summary>
        private void OnChangeHandDropdown(int selectedItem)
        {
            _selectedHandCache = (HandType)Enum.Parse(typeof(HandType), _handDropdown.options[selectedItem].text);
            _selectedShaftCache = SetShafts(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            _selectedFlexCache = SetFlex(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache);
            
            SetStockTogglePosition(CheckIsInStock(_selectedTypeNameCache, _selectedBrandNameCache, _selectedModelNameCache, _selectedShaftCache, _selectedHandCache, _selectedLoftCache, _selectedFlexCache));
            SetItemSku();
        }

        private void OnChangeShaftDropdown(int selectedItem)
        {
            _selectedShaftCache = _shaftDropdown.options[selectedItem].text;
            // The chosen shaft's index is passed on, so the flex list matches that shaft rather
            // than the first one.
            _selectedFlexCache = SetFlex(_selectedBrandNameCache, _selectedModelNameCache, _selectedLoftCache, _selectedHandCache, selectedItem);
                
            SetStockTogglePosition(CheckIsInStock(_selectedTypeNameCache, _selectedBrandNameCache, _selectedModelNameCache, _selectedShaftCache, _selectedHandCache, _selectedLoftCache, _selectedFlexCache));
            SetItemSku();
        }

        /// <summary>
        /// Only the flex changes here, so no other dropdown is rebuilt; the toggle is simply
        /// re-synced.
        /// </summary>
        private void OnChangeFlexDropdown(int selectedItem)
        {
            _selectedFlexCache = _flexDropdown.options[_flexDropdown.value].text;
            
            SetStockTogglePosition(CheckIsInStock(_selectedTypeNameCache, _selectedBrandNameCache, _selectedModelNameCache, _selectedShaftCache, _selectedHandCache, _selectedLoftCache, _selectedFlexCache));
            SetItemSku();
        }
        
        /// <summary>
        /// Moves the in-stock switch to match the saved state and snaps its graphic into place
        /// without animation.
        /// </summary>
        private void SetStockTogglePosition(bool isInStock)
        {
            _isInStockToggle.SetIsOnWithoutNotify(isInStock);
            _isInStockToggle.isOn = isInStock;
            _inStockToggleAnimation.SetPositionWithoutAnimation(isInStock);
        }
        
        /// <summary>
        /// Adds or removes the current configuration in the saved inventory, then writes the model.
        /// Turning the switch on for an existing record adds no duplicate, and turning it off when
        /// no record exists changes nothing.
        /// </summary>
        private void OnChangeIsInStock(bool isInStock)
        {
            if (_brandManagementDataModel.clubsInStock == null)
            {
                _brandManagementDataModel.clubsInStock = new List<InventoryClubModel>();
            }

            // This lookup matches on brand, model, loft, hand, shaft and flex; the type is stored
            // on new records.
            InventoryClubModel existingModel =_brandManagementDataModel.clubsInStock.FirstOrDefault(x => x.brand == _selectedBrandNameCache && x.model == _selectedModelNameCache && x.loft == _selectedLoftCache && x.hand.ToLower() == _selectedHandCache.ToString().ToLower() && x.shaft == _selectedShaftCache && x.flex == _selectedFlexCache);
            if (isInStock)
            {
                if (existingModel == null)
                {
                    _brandManagementDataModel.clubsInStock.Add(new InventoryClubModel()
                    {
                        id = _skuText.text,
                        brand = _selectedBrandNameCache,
                        model = _selectedModelNameCache,
                        loft = _selectedLoftCache,
                        hand = _selectedHandCache.ToString(),
                        shaft = _selectedShaftCache,
                        flex = _selectedFlexCache,
                        type = _selectedTypeNameCache
                    });
                }
            }
            else
            {
                if (existingModel != null)
                {
                    _brandManagementDataModel.clubsInStock.Remove(existingModel);
                }
            }
            
            // The file is written on every toggle change, even when the inventory list was not
            // modified.
            _saveLibrary.WriteJson(_brandManagementDataModel);
        }
        
        /// <summary>
        /// Clears the SKU text after each dropdown change.
        /// </summary>
        private void SetItemSku()
        {
            _skuText.text = "";
        }
    }
}
