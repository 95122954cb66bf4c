/*
 * Shows and hides the reports page in response to the open and close report events, and enables
 * its refresh button each time the page opens. Zenject supplies the reports coordinator through
 * the injected method, and Dispose removes the two handlers that Initialize adds.
 */
using DG.Tweening;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using PlayerPrefUtils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class ReportsPage : BasePage
    {
        private ReportsCoordinator _reportsCoordinator;
        
        private const string MessageKey = "Warning: There are no shots selected for the report.";
        private const string OkKey = "OK";

        /// <summary>
        /// Zenject calls this method to supply the coordinator.
        /// </summary>
        [Inject]
        private void Inject(ReportsCoordinator reportsCoordinator)
        {
            _reportsCoordinator = reportsCoordinator;
        }

        public ReportsPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += ShowReportPage;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += CloseReportPage;
        }

        private void ShowReportPage()
        {
            // The refresh button is re-enabled on every open, whatever its previous state.
            SetActive(true);
            RefreshButtonActivity(true);
        }

        private void CloseReportPage()
        {
            SetActive(false);
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= ShowReportPage;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= CloseReportPage;
        }
        
        public void RefreshButtonActivity(bool isActive)
        {
            // pageElements has to be a CanvasReportPageComponent, because the cast throws on any
            // other type.
            CanvasReportPageComponent reportPageComponent = (CanvasReportPageComponent) pageElements;
            reportPageComponent.RefreshButton.interactable = isActive;
        }
    }
}
