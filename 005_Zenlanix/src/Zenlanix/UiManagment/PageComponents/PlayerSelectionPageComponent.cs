/*
 * Wraps the player selection popup: it exposes the inner selection component and handlers for
 * settings, quit and back to the main menu. The main menu controller arrives through the injection
 * coordinator's callback rather than directly. The header is set once in Awake and applied on
 * every enable.
 */
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.Workflows;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PlayerSelectionPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField] private PlayerSelectionComponent _playerSelectionComponent;
        private IMainMenuController _mainMenuController;
        private InjectionCoordinator _injectionCoordinator;

        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator)
        {
            // The coordinator passes the controller to Injection; OnBackToMainMenuButtonHandler
            // needs it delivered by the time it runs.
            injectionCoordinator.Inject<IMainMenuController>(Injection);
        }

        private void Injection(IMainMenuController controller)
        {
            _mainMenuController = controller;
        }

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_playerSelectionComponent);

            SetupHeaderForPage();
        }

        private void OnEnable()
        {
            HandlePageDisplay();
        }

        /// <summary>
        /// Only raises the settings-open event; opening the settings is left to its listeners.
        /// </summary>
        public void OnOpenSettingsButtonHandler()
        {
            EventManager.Instance.Invoke<OnSettingsOpenEvent>();
        }

        public void OnOpenQuitButtonHandler()
        {
            // Reuses an existing exit page and creates one only when none is found.
            var exitApp = _uiManager.GetElement<ExitApplicationPage>();

            if (exitApp == null)
            {
                exitApp = _uiManager.CreatePage<ExitApplicationPage>();
            }

            exitApp.SetActive(true);
        }

        public void OnBackToMainMenuButtonHandler()
        {
            // Order: unload the scene, destroy this page, raise the show-main-menu event, then
            // have the controller show the main menu.
            EventManager.Instance.Invoke<OnUnloadSceneEvent>();
            _uiManager.DestroyPage<PlayerSelectionPage>();
            EventManager.Instance.Invoke<OnShowMainMenuEvent>();
            _mainMenuController.ShowMainMenu();
        }

        public void InitPlayerSelectionComponent()
        {
            _playerSelectionComponent.Init();
        }

        public PlayerSelectionComponent GetPlayerSelectionComponent()
        {
            return _playerSelectionComponent;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.DefaultNoSignOut;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        }
    }
}
