/*
 * Shows the signature-fit results summary. SetUiData reads gamer shots, average data, the
 * questionnaire facade and the optimals from the controller, then builds the summary page and the
 * view-change buttons. It wires GaugeTilesController to the page panels and saves layout and
 * flight-view settings. After a short delay it makes the average shot active. Leaving the state
 * disposes the gauge controller and removes the buttons panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Controllers;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.UiManagment.Panels;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Data.PerformanceFitting;
using DataSystem;
using Zenlanix.Components.FlightView;
using Zenlanix.CameraManagment;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class SummaryState : BaseSubWorkflowState
    {
        private ShortShotAverageData        _averageData;
        private OptimalUiData               _optimalUiData;
        private QuestionnaireDataFacade     _questionnaireDataFacade;
        private GaugeTilesController        _gaugeTilesController;
        private LayoutConfigDataModel       _layoutConfigDataModel;
        private List<PerformanceShot>       _gamerShots;
        
        /// <summary>
        /// Space kept free at the bottom of the parent container under the summary page.
        /// </summary>
        private const float SummaryPanelOffset = 85f;
        /// <summary>
        /// Value written to the first saved splitter position.
        /// </summary>
        private const float SplitterPosition = 100f;
        /// <summary>
        /// Seconds between turning compare mode on and activating the average shot.
        /// </summary>
        private const float WaitToUpdateLowerTiles = 0.25f;
        /// <summary>
        /// Size passed to SetTileSize before the bottom data tiles are shown.
        /// </summary>
        private const float TilesPosition = 72f;
        
        public SummaryState(BaseSubStateController baseSubStateController, IUiManager uiManager, 
            CamerasController camerasController, DataSystemFacade dataSystemFacade) : base
            (baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            
        }
        
        public override void SetUiData(IUiData data)
        {
            var eventManager = EventManager.Instance;
            eventManager.InvokeBool<LockCameraForSecondDisplayEvent>(true);
            // The as cast gives null for any other controller type, and the next line would then
            // throw NullReferenceException.
            var workflowController = _baseSubStateController as SignatureFitResultsWorkflowController;
            _gamerShots = workflowController.GetGamerTestingShots();
            _averageData = workflowController.GetShotsAverageData();
            _questionnaireDataFacade = workflowController.GetDataFacade();
            // The facade is attached to the average data before GaugeTilesController receives it
            // below.
            _averageData.questionnaireDataFacade = _questionnaireDataFacade;
            _optimalUiData = workflowController.GetOptimals();
            
            eventManager.Invoke<OnShowHideDefaultLayoutUI>();
            eventManager.GetEvent<DestroyPageEvent>().InvokeType<PotentialPage>();
            eventManager.InvokeBool<AllowViewSwappingEvent>(true);
            eventManager.InvokeString<OnSelectViewEvent>(SystemGuids.FlightViewString);
            
            var defaultLayoutPageComponent = _uiManager.GetElement<DefaultLayoutPage>()
                .GetPageComponent<DefaultLayoutPageComponent>();
            var universalHeaderLeftPanel = _uiManager.GetElement<UniversalHeaderPage>()
                .GetPageComponent<UniversalHeaderComponent>().GetLeftPanelContainer();
            var mainPanelContainer = defaultLayoutPageComponent.GetMainPanel();
            var createPage = _uiManager.CreatePage<PerformanceFittingSummaryPage>(mainPanelContainer);
            var viewChangeButtons = _uiManager.CreatePage<PerformanceFittingViewChangeButtonsPanel>(universalHeaderLeftPanel);
            
            // The buttons go last in the header's left panel. The summary page goes first in the
            // main panel, so later siblings draw over it.
            viewChangeButtons.GetPageObject().transform.SetAsLastSibling();
            createPage.GetPageObject().transform.SetAsFirstSibling();
            
            
            var pageComponent = createPage.GetPageComponent<PerformanceFittingSummaryPageComponent>();
            
            var rectTransform = createPage.GetPageObject().GetComponent<RectTransform>();
            // Leaves SummaryPanelOffset free at the bottom; a zero offsetMax keeps the top and
            // right edges flush with the parent.
            rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, SummaryPanelOffset);
            rectTransform.offsetMax = Vector2.zero;
            
            SfeStateCoordinator.SetState(SfeState.Summary);
            eventManager.InvokeObject<SetCurrentViewParentEvent>(pageComponent.GetContentContainer());
            eventManager.InvokeBool<AllowViewSwappingEvent>(true);
            _uiManager.ShowPopup<DefaultLayoutPage>();
            _gaugeTilesController = new GaugeTilesController(_averageData, _optimalUiData, _gamerShots);
            _gaugeTilesController.SetPerformanceFittingSummaryPanel(pageComponent.GetDetailedViewPanel().ToList(), 
                pageComponent.GetOverviewTilePanels());
            
            _layoutConfigDataModel = ServiceLocator.Instance.SaveLibrary
                .GetSaveDataModel(SystemGuids.LayoutConfigDataModelGuid) as LayoutConfigDataModel;

            // Sets the first splitter and collapses the shot tree, then saves the model so the
            // layout persists.
            _layoutConfigDataModel.SplitterPositions.FirstOrDefault().y = SplitterPosition;
            _layoutConfigDataModel.shotTreeExpanded = false;
            ServiceLocator.Instance.SaveLibrary.WriteJson(_layoutConfigDataModel);
            
            eventManager.Invoke<OnClubViewResized>();
            eventManager.Invoke<OnShowHideDefaultLayoutUI>();

            SetSideAndTopView(pageComponent);

            // The tile size is set before the bottom tiles are shown; ClubRecommendationState
            // hides them again.
            _baseSubStateController.GetSignatureFitState().SetTileSize(TilesPosition);
            _baseSubStateController.GetSignatureFitState().ShowBottomDataTiles();
        }

        /// <summary>
        /// Switches the right group to side-and-top with dispersion circles and the standard
        /// deviation ellipse on, and saves the config. It raises the change event once without
        /// arguments and once with the type name, then starts the tile coroutine on the page
        /// component.
        /// </summary>
        private void SetSideAndTopView(PerformanceFittingSummaryPageComponent pageComponent)
        {
            var flightConfigDataModel = ServiceLocator.Instance.SaveLibrary
                .GetSaveDataModel(SystemGuids.FlightConfig) as FlightConfigDataModel;
            var eventManager = EventManager.Instance;
            var flightConfig = flightConfigDataModel.GetFlightConfig(Constants.GroupAndPlayerNames.RightGroup);
            flightConfig.type = FlightViewType.SideAndTop;
            flightConfig.dispersionCircles = true;
            flightConfig.standardDeviationEllipse = true;
            
            ServiceLocator.Instance.SaveLibrary.WriteJson(flightConfigDataModel);
            eventManager.Invoke<OnFlightConfigChangedEvent>();
            eventManager.GetEvent<OnFlightConfigChangedEvent>().stringEvent?.Invoke(flightConfig.type.ToString());
            
            pageComponent.StartCoroutine(UpdateLowerTiles());
        }

        /// <summary>
        /// Turns compare mode on, waits WaitToUpdateLowerTiles seconds, then makes the average shot
        /// the active shot.
        /// </summary>
        private IEnumerator UpdateLowerTiles()
        {
            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(true);
            yield return new WaitForSeconds(WaitToUpdateLowerTiles);
            _dataSystemFacade.SetActiveShot(_averageData.averageShot, false);
        }
        
        protected override void Unsubscribe()
        {
            // Base cleanup runs first, then the gauge controller is disposed and the buttons panel
            // destroyed. The summary page itself is destroyed in
            // ClubRecommendationState.SetUiData.
            base.Unsubscribe();
            _gaugeTilesController.Dispose();
            _uiManager.DestroyPage<PerformanceFittingViewChangeButtonsPanel>();
        }
    }
}
