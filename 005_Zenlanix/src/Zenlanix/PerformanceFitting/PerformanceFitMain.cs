/*
 * Hosts the performance-fitting pages. It exposes the transform that panels are placed under, the
 * footer's button host and the injected handicap-input factory, and it handles the back button and
 * the header. Back asks the questionnaire workflow inside the current signature-fit state which
 * step is active. From the shaft flex or loft calculator step it jumps to brand selection; from
 * any other step it goes back one sub state. Each time the page is enabled, it reconfigures the
 * universal header.
 */
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Extensions;
using Logger = Zenlanix.Tools.Logger;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitMain : HeaderDisplayerComponent,IPageComponent
    {
        [Header("UI Pages")]
        public List<GameObject> prefabs;
        
        [Header("Dependencies")]
        [SerializeField] private Transform _host;
        [SerializeField] private Button _backButton;
        [SerializeField] private PerformanceFitFooterController _footerController;

        private IUiManager _uiManager;
        private PerformanceFitHandicapInputFactory _performanceFitHandicapInputFactory;

        public Transform GetHost() => _host;
        /// <summary>
        /// This is a property, not a method; it reads the footer's button host on every access.
        /// </summary>
        public Transform GetFooterHost => _footerController.GetButtonHost();
        
        [Inject]
        private void Constructor(IUiManager uiManager, PerformanceFitHandicapInputFactory performanceFitHandicapInputFactory)
        {
            _uiManager = uiManager;
            _performanceFitHandicapInputFactory = performanceFitHandicapInputFactory;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        public PerformanceFitHandicapInputFactory GetPerformanceFitHandicapInputFactory()
        {
            return _performanceFitHandicapInputFactory;
        }
        
        private void GoBackToPreviousState()
        {       
            // The current app workflow state must be a SignatureFitState; any other state type
            // makes this cast throw an InvalidCastException.
            QuestionnaireWorkflowController questionnaireWorkflow = ((SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState()).GetQuestionnaireWorkflow();
            
            // If current sub state is Shaft Flex Slider or Loft Calculator then go back to Brand Selection
            if (questionnaireWorkflow.CheckState<ShaftFlexSelectionState>() || questionnaireWorkflow.CheckState<LoftCalculatorState>())
            {
                EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().InvokeType(typeof(BrandSelectionState));
                return;
            }

            EventManager.Instance.Invoke<OnMoveToPreviousSubworkflowState>();
        }
        
        private void Awake()
        {
            // The injected UI manager must already be set when Awake runs, because the header
            // component is fetched from it here and then null-checked.
            _universalHeaderComponent = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            
            ExtensionMethods.HandleNullChecks(_backButton, _host, _universalHeaderComponent);
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
            HandlePageDisplay();
        }

        private void OnEnable()
        {
            _backButton.onClick.AddListener(GoBackToPreviousState);
            // Reapplying the header on every enable restores the analysis dropdown and default
            // layout whenever this page comes back.
            SetupHeaderForPage();
        }

        private void OnDisable()
        {
            _backButton.onClick.RemoveListener(GoBackToPreviousState);
        }
    }
}
