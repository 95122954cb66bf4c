/*
 * Controls the analysis configuration popup. Opening it for a new session resets shot groups, tabs
 * and tag filters. A CreatePerformanceFittingSessionEvent does the same and then creates the
 * session after a short delay. Most button handlers only raise global events for settings, quit,
 * the loading canvas, the dropdown and the return to the main menu. The color button opens a
 * ColorPickerPage seeded with the button's current color. The fitting-session and color-button
 * listeners are attached in Awake and removed in OnDestroy, so they stay live while the popup is
 * hidden.
 */
using System.Collections;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.Workflows;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class ConfigurationPerformanceAnalysisPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField]
        private TagFilteringController _tagFilteringController;
        [SerializeField]
        private GenerateDefaultShotGroupComponent _generateDefaultShotGroupComponent;
        [SerializeField]
        private RequirementComponent _requireComponent;
        [SerializeField]
        public TabGroup tabGroup;
        [SerializeField]
        private GameObject _resumeButton;
        [SerializeField]
        private CreateSessionComponent _createSessionComponent;
        [SerializeField]
        private Button _colorButton;
        private Image _buttonImage;
        
        /// <summary>
        /// Seconds that StartSessionAfterDelay waits between resetting the page and creating the
        /// session.
        /// </summary>
        private const float SessionDelayTime = 0.25f;
        private IUiManager _uiManager;
        private DataSystemFacade _dataSystemFacade;

        [Inject]
        private void Constructor(IUiManager uiManager,  DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
        }

        private void Awake()
        {
            this.HandleNullChecks(_tagFilteringController, _generateDefaultShotGroupComponent, _requireComponent,
                tabGroup, _resumeButton, _colorButton);
            // Cached once here; OnClickColorButton reads its color to seed the picker.
            _buttonImage = _colorButton.GetComponent<Image>();
            _colorButton.onClick.AddListener(OnClickColorButton);
            EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent += OnCreatePerformanceFittingSession;

            SetupHeaderForPage();
        }
        
        private void OnClickColorButton()
        {
            _uiManager.CreatePage<ColorPickerPage>().SetActive(true, new ColorUiData(){ColorData = _buttonImage.color});
        }

        private void OnEnable()
        {
            HandlePageDisplay();
        }
        
        private void OnDestroy()
        {
            _colorButton.onClick.RemoveAllListeners();
            EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent -= OnCreatePerformanceFittingSession;
        }
        
        /// <summary>
        /// Order: show the popup (which also sets the resume button), build the default shot group,
        /// switch to the first tab, reset and then clear tag filters, and finally clear the tag
        /// input field through an event.
        /// </summary>
        public void NewSessionOpen()
        {
            Show();
            _generateDefaultShotGroupComponent.SetupDefaultGroup();
            tabGroup.SelectTab(0);
            _tagFilteringController.ResetTags();
            _tagFilteringController.ClearAll();
            EventManager.Instance.GetEvent<OnClearTagAddFieldEvent>().Invoke();
        }
        
        public void NewSessionClose()
        {
            HideConfigurationPage();
            EventManager.Instance.GetEvent<OnClearTagAddFieldEvent>().Invoke();
        }
            
        public void OnOpenSettingsButtonHandler()
        {
            EventManager.Instance.Invoke<OnSettingsOpenEvent>();
        }
        public void OnOpenQuitButtonHandler()
        {
            EventManager.Instance.Invoke<OnOpenQuitGameEvent>();
        }
        
        public void OnShowLoadingCanvasButtonHandler()
        {
            EventManager.Instance.Invoke<OnShowLoadingCanvasEvent>();
        }
        
        public void OpenDropDownMenu()
        {
            EventManager.Instance.GetEvent<OnOpenDropDownMenu>().Invoke();
        }
        
        /// <summary>
        /// Raises unload-scene, close-analysis-canvas, show-main-menu and close-workflow in that
        /// order.
        /// </summary>
        public void OnBackToMainMenuButtonHandler()
        {
            EventManager.Instance.Invoke<OnUnloadSceneEvent>();
            EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
            EventManager.Instance.Invoke<OnShowMainMenuEvent>();
            EventManager.Instance.Invoke<OnCloseWorkflowEvent>();
        }
        
        /// <summary>
        /// The page is reset synchronously. Session creation waits SessionDelayTime in a coroutine,
        /// which needs this object to be active.
        /// </summary>
        public void OnCreatePerformanceFittingSession()
        {
            NewSessionOpen();
            StartCoroutine(StartSessionAfterDelay());
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private IEnumerator StartSessionAfterDelay()
        {
            yield return new WaitForSeconds(SessionDelayTime);
            // Enables session creation on the component first, then calls CreateSession on the
            // same component.
            _createSessionComponent.EnableSessionCreation();
            _createSessionComponent.CreateSession();
        }
        
        private void Hide()
        {
            _uiManager.HidePopup<AnalysisConfigurationPage>();
        }
        
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.DefaultNoSignOut;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        }

        private void Show()
        {
            _uiManager.ShowPopup<AnalysisConfigurationPage>();
            // The resume button shows only when the active player has sessions. With no player,
            // the lifted comparison null > 0 is false and the button is hidden. With 2 sessions, 2
            // > 0 shows it.
            _resumeButton?.SetActive(_dataSystemFacade.GetActivePlayer()?.sessions.Count > 0);
        }

        private void HideConfigurationPage() => 
            _uiManager.HidePopup<AnalysisConfigurationPage>();
    }
}
