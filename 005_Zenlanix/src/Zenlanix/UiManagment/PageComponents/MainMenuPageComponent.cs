/*
 * Runs the main menu. It wires the analysis, fitting and session history buttons to their flows,
 * raises events for the settings, loading and analysis screens, and shows the fitting button only
 * while the stored license validates. Starting the fitting flow first checks the inventory held in
 * the brand management save model, and shows a popup leading to the inventory tab when nothing can
 * be recommended. Two observables report when the fitting flow starts and when the menu is shown
 * again, which counts as the flow's end. Event subscriptions made in Awake are removed in
 * OnDestroy.
 */
using System;
using System.Collections;
using Assets.Scripts.Zenlanix.UiManagment.Pages;
using DataSystem;
using Assets.Scripts.SaveDataModels;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflows;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class MainMenuPageComponent : HeaderDisplayerComponent, IPageComponent, Components.Popups.IBottomDataTilesSFEDataSource
    {
        [SerializeField] private Sprite _firstTimeUserWorkFlowBGImage;
        [SerializeField] private Image _mainMenuBGImage;
        [SerializeField] private Image _golfBallImage;
        [SerializeField] private GameObject _golfBallLabels;

        [SerializeField] private Button _performanceFittingButton;
        [SerializeField] private Button _performanceAnalysisButton;
        [SerializeField] private Button _sessionHistoryButton; 
        [SerializeField] private PlayerSelectionController _playerSelectionController;
        /// <summary>
        /// Loaded once in Awake from the save library and read each time the fitting button is
        /// pressed.
        /// </summary>
        private BrandManagementDataModel _brandManagementDataModel;

        private LicensingController _licensingController;

        private const string SfeErrorTitleNewSystem = "No Clubs in your Inventory.";
        private const string SfeErrorTitleOldSystem = "No Brands Included.";
        private const string SfeErrorMessageNewSystem = "You currently have no clubs to recommend. Please add clubs to your inventory.";
        private const string SfeErrorMessageOldSystem = "You currently have no brands to recommend. Please add brands to your inventory.";

        private const string CancelButtonText = "Cancel";
        private const string ConfirmButtonText = "Manage Inventory";



        private IUiManager _uiManager;
        private ISceneActionHandler _sceneHandler;
        private DataSystemFacade _dataSystemFacade;
        private ClubImagesCoordinator _clubImagesCoordinator;
        /// <summary>
        /// Scene loaded and made active before the session browser opens.
        /// </summary>
        private string _sceneId = SceneId.ADDITIVEDRIVINGRANGE_SCENE;

        /// <summary>
        /// Emits when the fitting flow starts; the finished subject below emits each time the menu
        /// is enabled.
        /// </summary>
        private Subject<Unit> _onSfeStartSubject = new Subject<Unit>();
        public IObservable<Unit> onSfeStartObservable => _onSfeStartSubject.AsObservable();
        private Subject<Unit> _onSfeFinishedSubject = new Subject<Unit>();
        public IObservable<Unit> onSfeFinishedObservable => _onSfeFinishedSubject.AsObservable();

        [Inject]
        void Constructor(IUiManager uiManager, ISceneActionHandler sceneHandler, DataSystemFacade dataSystemFacade, ClubImagesCoordinator clubImagesCoordinator)
        {
            _uiManager = uiManager;
            _sceneHandler = sceneHandler;
            _dataSystemFacade = dataSystemFacade;
            _clubImagesCoordinator = clubImagesCoordinator;
        }

        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(_performanceAnalysisButton, _performanceFittingButton, _sessionHistoryButton, _playerSelectionController);
        }

        private void Awake()
        {
            _licensingController = new LicensingController(_dataSystemFacade);

            // Sets the dropdown and header layout fields that the base class reads.
            SetupHeaderForPage();

            // License updates rerun the fitting button check for as long as this page exists.
            EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent += HandleLogout;
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent += PFELicenseButtonDisabler;


            _performanceAnalysisButton.onClick.AddListener(RunPerformanceAnalysisFlow);
            _performanceFittingButton.onClick.AddListener(RunPerformanceFittingFlow);

            _sessionHistoryButton.onClick.AddListener(OnSessionHistoryButtonHandler);

            _brandManagementDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.BrandManagement) as BrandManagementDataModel;
            
            //IF WE ARE USING THE FIRST TIME USER WORKFLOW USE A DIFFERENT BG IMAGE AND TURN OFF THE BALLS ON THE BG 
            if(FeatureFlagController.UseFirstTimeUserWorkflow)
            {
                // With the first time user workflow, the background sprite is swapped and the ball
                // image and labels are hidden.
                _mainMenuBGImage.sprite = _firstTimeUserWorkFlowBGImage;
                _golfBallImage.enabled = false;
                _golfBallLabels.SetActive(false);
            }
        }

        /// <summary>
        /// Each time the menu is shown, it refreshes the page display, rechecks the license and
        /// reports the fitting flow as finished.
        /// </summary>
        private void OnEnable()
        {
            HandlePageDisplay();
            PFELicenseButtonDisabler();
            DisableSfe();
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent -= HandleLogout;
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent -= PFELicenseButtonDisabler;

            _performanceFittingButton.onClick.RemoveAllListeners();
            _sessionHistoryButton.onClick.RemoveAllListeners();
            _performanceAnalysisButton.onClick.RemoveAllListeners();
        }

        public void UpdateDeviceButtons()
        {
            HandlePageDisplay();
        }

        public void OnSettingsOpenButtonHandler()
        {
            EventManager.Instance.Invoke<OnSettingsOpenEvent>();
        }

        public void OnOpenQuitGameButtonHandler()
        {
            // An existing quit page is reused; a new one is created only when none is found.
            ExitApplicationPage page = _uiManager.GetElement<ExitApplicationPage>();

            if (page == null)
            {
                page = _uiManager.CreatePage<ExitApplicationPage>();
            }

            page.SetActive(true);
        }

        public void OnDeviceSettingsOpenButtonHandler()
        {
            EventManager.Instance.Invoke<OnDeviceSettingsOpenEvent>();
        }

        public void OnShowLoadingCanvasButtonHandler()
        {
            EventManager.Instance.Invoke<OnShowLoadingCanvasEvent>();
        }

        public void OnGapButtonHandler()
        {
            // The menu is hidden, the scene load requested and the analysis canvas opened, in that
            // order.
            EventManager.Instance.Invoke<OnHideMainMenuEvent>();
            EventManager.Instance.Invoke<OnLoadSceneEvent>();
            EventManager.Instance.Invoke<OnOpenAnalysisCanvasEvent>();
        }

        public void OnGapButtonHandler(string text)
        {
            EventManager.Instance.InvokeString<OnSelectWorkflowEvent>(text);
        }

        public GameObject GetPage()
        {
            return this.gameObject;
        }

        private void RunPerformanceAnalysisFlow()
        {
            // The analysis flow runs player management only, without the inventory check or the
            // app state change that fitting uses.
            _playerSelectionController.HandlePlayeManagement();
        }

        private void RunPerformanceFittingFlow()
        {

            // Club images are validated before the inventory check, whichever branch follows.
            _clubImagesCoordinator.ValidateExistingClubImages();
            //NEW BRAND MANAGEMENT
            if (Assets.Scripts.Settings.Components.BrandManagementSettings.useNewBrandManagementSystem)
            {
                // In the new system, fitting needs at least one club in stock.
                if (_brandManagementDataModel.clubsInStock.Count == 0)
                {
                    _uiManager.CreatePage<TwoButtonsPopup>().SetActive(true, CreateErrorData(SfeErrorTitleNewSystem, SfeErrorMessageNewSystem));
                }
                else
                {
                    StartSfe();
                }
            }
            //OLD BRAND MANAGEMENT
            else
            {
                // In the old system, fitting is blocked once the excluded brands reach the
                // maximum: with maxBrandsCount 10, ten excluded brands open the popup and nine
                // start the flow.
                if (_brandManagementDataModel.excludedBrands.Count >= _brandManagementDataModel.maxBrandsCount)
                {
                    //IF WE ARE MAX-ING OUT THE INCLUDED BRANDS, WE OPEN THIS POPUP
                    _uiManager.CreatePage<TwoButtonsPopup>().SetActive(true, CreateErrorData(SfeErrorTitleOldSystem, SfeErrorMessageOldSystem));
                }
                else
                {
                    StartSfe();
                }
            }
        }

        /// <summary>
        /// All four texts go through LanguageProcessor; confirming opens the inventory tab, and
        /// cancel has no callback.
        /// </summary>
        private TwoButtonsPopupUiData CreateErrorData(string title, string message)
        {
            return new TwoButtonsPopupUiData
            {
                Title = LanguageProcessor.GetString(title),
                Message = LanguageProcessor.GetString(message),
                ConfirmButtonText = LanguageProcessor.GetString(ConfirmButtonText),
                CancelButtonText = LanguageProcessor.GetString(CancelButtonText),
                ConfirmCallback = OpenBrandManagementTab,
                CancelCallback = null
            };
        }

        private void OpenBrandManagementTab()
        {
            // The settings popup is shown before the tab event is raised.
            _uiManager.ShowPopup<MainSettingsPage>();
            EventManager.Instance.Invoke<OpenBrandManagementTabEvent>();
        }

        private void OnSessionHistoryButtonHandler()
        {
            // Loads the stored scene id as the active scene, then asks for the session browser to
            // open.
            _sceneHandler.LoadScene(new SceneLoadModel()
            {
                SceneId = _sceneId,
                SetActive = true
            });
            EventManager.Instance.InvokeBool<OnOpenSessionBrowserEvent>(true);
        }

        private void StartSfe()
        {
            // Start observers are told first, then player management runs, then the app state
            // switches to the signature fit state.
            _onSfeStartSubject.OnNext();
            _playerSelectionController.HandlePlayeManagement();
            EventManager.Instance.GetEvent<OnSetAppState>().InvokeWithType<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>();
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Default;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.MainMenu;
        }

        private void HandleLogout()
        {
            // Logout hides the menu page rather than destroying it.
            _uiManager.HidePage<MainMenuPage>();
        }

        private void PFELicenseButtonDisabler()
        {
            // Restarts the license check coroutine, which waits until the licensing controller is
            // no longer validating before it checks.
            StopCoroutine(PFELicenseButtonDisablerCoroutine());
            StartCoroutine(PFELicenseButtonDisablerCoroutine());
        }

        private async void PFELicenseButtonDisablerAsync()
        {
            string key = PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey);
            // Hyphens are stripped from the stored key before validation, so "AB-CD" is sent as
            // "ABCD".
            key = key.Replace("-", "");

            bool isUnlocked = await _licensingController.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, key);

            // The button's visibility follows the result; because this is async void, it changes
            // whenever the validation returns.
            _performanceFittingButton.gameObject.SetActive(isUnlocked);
        }

        private IEnumerator PFELicenseButtonDisablerCoroutine()
        {
            yield return new WaitUntil(() => !_licensingController.CurrentlyValidating);
            PFELicenseButtonDisablerAsync();
        }

        private void DisableSfe()
        {
            _onSfeFinishedSubject.OnNext();
        }
    }
}
