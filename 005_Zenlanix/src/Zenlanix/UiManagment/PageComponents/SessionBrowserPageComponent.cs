/*
 * Runs the session browser popup, which appears over an additively loaded driving range scene. The
 * header's back action and the public close method both end by hiding the popup: when the default
 * layout page is active they regenerate session data and refresh that page's session objects, and
 * otherwise they clear the session selections. Close always unloads the driving range, while back
 * unloads it and returns to the main menu only when the default layout is not active. The main
 * menu controller arrives later through InjectionCoordinator rather than through the Zenject
 * constructor.
 */
using System.Threading.Tasks;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class SessionBrowserPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        #region DI-y stuff

        private IUiManager _uiManager;
        private ISceneActionHandler _sceneHandler;
        private IMainMenuController _controller;

        [Inject]
        private void Constructor(IUiManager uiManager, ISceneActionHandler sceneHandler,
            InjectionCoordinator injectionCoordinator)
        {
            _uiManager = uiManager;
            _sceneHandler = sceneHandler;
            // Registers a callback instead of taking the controller directly; _controller stays
            // null until the coordinator calls Injection, and the back handler's non-default
            // branch needs it.
            injectionCoordinator.Inject<IMainMenuController>(Injection);
        }

        private void Injection(IMainMenuController controller)
        {
            _controller = controller;
        }

        #endregion

        #region Reference Fields

        [SerializeField] private SessionLoadingComponent sessionLoadingComponent;

        #endregion

        #region Scene ids

        /// <summary>
        /// The scene that both close and back unload.
        /// </summary>
        private string _sceneId = SceneId.ADDITIVEDRIVINGRANGE_SCENE;
        
        #endregion

        #region Unity methods

        private void Awake()
        {
            this.HandleNullChecks(sessionLoadingComponent);
            // Subscribed in Awake and removed in OnDestroy, so the handler is attached once for
            // the component's lifetime rather than on each enable.
            _universalHeaderComponent.OnBackClick += HandleBackClickAsync;
            SetupHeaderForPage();
        }

        private void OnDestroy()
        {
            _universalHeaderComponent.OnBackClick -= HandleBackClickAsync;
        }

        private void OnEnable()
        {
            // Reset on every enable before HandlePageDisplay runs.
            _isFirstCall = false;

            HandlePageDisplay();
        }


        private void OnDisable()
        {
            // Restores the header's previous menu whenever the page is hidden, whichever path hid
            // it.
            _universalHeaderComponent.HandleDisplayingPreviousMenu();
        }
        
        #endregion
        

        /// <summary>
        /// Awaiting GenerateSessionData before reading the default page means
        /// UpdateActiveSessionObjects sees the regenerated data.
        /// </summary>
        public async Task OnClickCloseButtonAsync()
        {
            if (_uiManager.CheckActive<DefaultLayoutPage>())
            {
                await ServiceLocator.Instance.SessionCoordinatorLoadingController.GenerateSessionData();
                var defaultPageComponent =
                    _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent() as DefaultLayoutPageComponent;
                defaultPageComponent.UpdateActiveSessionObjects();
            }
            else
            {
                ServiceLocator.Instance.SessionCoordinatorLoadingController.ResetSessionSelections();
            }

            UnloadDrivingRange();
            _uiManager.HidePopup<SessionBrowserPage>();
        }

        public void SetStartSessionLoadButton(bool activate)
        {
            sessionLoadingComponent.LoadButtonActivity(activate);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Back;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        }
        
        /// <summary>
        /// Declared async void because it is an event handler, so exceptions thrown after the await
        /// do not reach the header that raised the event. Besides hiding the popup, it also
        /// notifies the UI manager using the page type's name.
        /// </summary>
        private async void HandleBackClickAsync()
        {
            if (_uiManager.CheckActive<DefaultLayoutPage>())
            {
                await ServiceLocator.Instance.SessionCoordinatorLoadingController.GenerateSessionData();
                var defaultPageComponent =
                    _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent() as DefaultLayoutPageComponent;
                defaultPageComponent.UpdateActiveSessionObjects();
            }
            else
            {
                UnloadDrivingRange();
                ServiceLocator.Instance.SessionCoordinatorLoadingController.ResetSessionSelections();
                _controller.ShowMainMenu();
            }
            _uiManager.HidePopup<SessionBrowserPage>();
            _uiManager.OnHideComponentView(typeof(SessionBrowserPage).ToString());
        }

        /// <summary>
        /// Listeners of the unload event are notified before the unload request is passed to the
        /// scene handler.
        /// </summary>
        private void UnloadDrivingRange()
        {
            EventManager.Instance.Invoke<OnDrivingRangeUnloadedEvent>();
            _sceneHandler.UnloadScene(_sceneId);
        }
    }
}
