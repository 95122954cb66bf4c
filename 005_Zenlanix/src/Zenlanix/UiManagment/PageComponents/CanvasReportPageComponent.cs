/*
 * Runs the report page's header, back, close and refresh controls. It tracks the current report
 * type and the last selected view from global events, and turns back and close clicks into UI
 * manager and event calls. Button listeners and the report-type and view handlers are attached in
 * Awake and removed on destroy; the report-generation handler is attached only while the page is
 * enabled. Going back shows the default layout and raises a close-reports event, then, at the end
 * of the frame, hides the reports page and refreshes the default layout's session objects.
 */
using System;
using System.Collections;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Reports.Components;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class CanvasReportPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField]
        private Button _backButton;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private ReportController _reportController;
        [SerializeField]
        private Button _refreshButton;

        private IUiManager _uiManager;
        /// <summary>
        /// Holds the last view GUID from OnSelectViewEvent. The empty default matches neither
        /// system view, so a back click before any view is selected hides the reports page at once.
        /// </summary>
        private string _viewCache = "";
        private ReportType _reportType;
        private DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Zenject calls every [Inject] method, so both Constructor overloads run and each fills
        /// its own field.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager) => 
            _uiManager = uiManager;

        /// <summary>
        /// Gives other components the serialized report controller and refresh button; this class
        /// adds no listener to the refresh button itself.
        /// </summary>
        public ReportController ReportController => _reportController;
        
        public Button RefreshButton => _refreshButton;
        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade) =>
            _dataSystemFacade = dataSystemFacade;
        
        void Awake()
        {
            this.HandleNullChecks(_backButton, _closeButton, _refreshButton, _reportController);
            _closeButton.onClick.AddListener(OnCloseReportsButtonHandler);
            _backButton.onClick.AddListener(OnBackReportsButtonHandler);
            EventManager.Instance.GetEvent<UpdateReportTypeEvent>().intEvent += UpdateReportType;
            
            // The conversion returns OnViewSelected itself, so that method is what is added to and
            // removed from stringEvent. AddTo(this) disposes the subscription when this object is
            // destroyed, which removes the handler.
            Observable.FromEvent<Action<string>>(
                    handler => OnViewSelected,
                    h => EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += h,
                    h => EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);
            SetupHeaderForPage();
        }

        /// <summary>
        /// Casts the raw int from UpdateReportTypeEvent to ReportType. For SFE reports the back
        /// button is hidden, so only the close path can leave them.
        /// </summary>
        private void UpdateReportType(int reportType)
        {
            _reportType = (ReportType)reportType;
            _backButton.gameObject.SetActive(_reportType != ReportType.SFE);
        }
            
        /// <summary>
        /// The generation handler follows enable and disable, so buttons are only locked while the
        /// page is showing. UpdateReportType stays attached from Awake and keeps tracking while the
        /// page is inactive.
        /// </summary>
        private void OnEnable()
        {
            EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent += HandleReportGeneration;
            
            HandlePageDisplay();
        }
        
        private void OnDisable()
        {
            EventManager.Instance.GetEvent<OnReportGenerationEvent>().boolEvent -= HandleReportGeneration;
            
            _universalHeaderComponent.HandleDisplayingPreviousMenu();
        }

        private void OnDestroy()
        {
            _closeButton.onClick.RemoveListener(OnCloseReportsButtonHandler);
            _backButton.onClick.RemoveListener(OnBackReportsButtonHandler);
            EventManager.Instance.GetEvent<UpdateReportTypeEvent>().intEvent -= UpdateReportType;
        }

        private void OnViewSelected(string viewGuid)
        {
            _viewCache = viewGuid;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }
            
        private void OnBackReportsButtonHandler()
        {
            _uiManager.OnShowComponentView("Canvas-DefaultLayout");
            // Club and table views keep the reports page visible here. When this object is active,
            // DelayReportClose still hides it afterwards.
            if (_viewCache != SystemGuids.ClubViewGuid && _viewCache != SystemGuids.TableViewGuid)
                _uiManager.OnHideComponentView("ReportsPage");
            EventManager.Instance.Invoke<OnCloseReportsEvent>();
            // StartCoroutine needs an active object, so the delayed hide and session refresh are
            // skipped when the page is already inactive.
            if (gameObject.activeInHierarchy) StartCoroutine(DelayReportClose());
        }
        
        // CLOSE button
        private void OnCloseReportsButtonHandler()
        {
            // SFE closes straight to the main menu and clears the active session. Every other type
            // opens EndSessionDialog for confirmation and turns tracers off.
            if (_reportType == ReportType.SFE)
            {
                EventManager.Instance.Invoke<OnShowMainMenuEvent>();
                // Also close active session
                _dataSystemFacade.SetActiveSession(null, true);
            }
            else
            {
                _uiManager.CreatePage<EndSessionDialog>().SetActive(true);
                EventManager.Instance.InvokeBool<OnToggleTracersEvent>(false);
            }
        }

        /// <summary>
        /// isDone false, while a report is being built, disables both close and back so the page
        /// cannot be left mid-generation; true enables them again.
        /// </summary>
        private void HandleReportGeneration(bool isDone)
        {
            _closeButton.interactable = isDone;
            _backButton.interactable = isDone;
        }
        
        private IEnumerator DelayReportClose()
        {
            // Defers to the end of the current frame, after the close-reports event has been
            // raised, before hiding the page and refreshing session objects.
            yield return new WaitForEndOfFrame();
            _uiManager.GetElement<ReportsPage>().Hide();
            _uiManager.GetElement<DefaultLayoutPage>()
                .GetPageComponent<DefaultLayoutPageComponent>()
                .UpdateActiveSessionObjects();
        }
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Report;
        }
    }
}
