/*
 * Drives the questionnaire as a chain of sub-states that share one performance-fitting page.
 * InitStates appends the step types in order and raises the second-display tile event. Each switch
 * disposes the current state, creates the next, gives it the questionnaire data facade and
 * activates it. Cancelling runs the base cancel and destroys the page. Finishing destroys the page
 * too and opens a warm-up popup whose callback starts the gamer testing workflow and removes the
 * popup after a short delay.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow
{
    public class QuestionnaireWorkflowController : BaseSubStateController
    {
        /// <summary>
        /// Handed to each state through SetData. It is set before SetDefaultState so that a state
        /// switched in from there already receives it.
        /// </summary>
        private QuestionnaireDataFacade _questionnaireDataFacede;
        /// <summary>
        /// Passed to LanguageProcessor.GetString; the newline breaks the popup text into two lines.
        /// </summary>
        private const string WarmupMessage = "BE SURE TO WARM UP BEFORE BEGINNING\nHIT 10 SHOTS TO FIND YOUR BEST FIT";
        /// <summary>
        /// Seconds of scaled time between the popup's callback and the popup's removal.
        /// </summary>
        private const float PageCloseDelay = 0.5f;
        private DataSystemFacade _dataSystemFacade;
        
        public QuestionnaireWorkflowController(QuestionnaireDataFacade questionnaireDataFacede, IUiManager uiManager, CamerasController camerasController, SignatureFitState signatureFitState, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, signatureFitState, dataSystemFacade)
        {
            _questionnaireDataFacede = questionnaireDataFacede;
            SetDefaultState();
        }

        public override void CancelFlow()
        {
            base.CancelFlow();
            EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingPage>();
        }

        public override void FinishFlow()
        {
            EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingPage>();
            var pfeInfoPopup = _uiManager.CreatePage<PerformanceFittingInformationPage>(null);
            pfeInfoPopup.SetActive(true, new InformationPanelUiData()
            {
                BackgroundType = InformationPanelUiData.BGType.Grid,
                Description = LanguageProcessor.GetString(WarmupMessage),
                Callback = () =>
                {
                    // The next workflow is started first. The popup then stays for PageCloseDelay,
                    // 0.5 s, before it is destroyed.
                    EventManager.Instance.Invoke<OnActivateGamerTestingWorkflowEvent>();
                    var component = pfeInfoPopup.GetPageComponent<PerformanceFittingInformationPageComponent>();
                    // StartCoroutine needs a MonoBehaviour, so the delay runs on the popup's
                    // component, which the lambda reaches through the captured pfeInfoPopup.
                    component.StartCoroutine(ClosePageWithDelay());
                }
            });
        }

        protected override void InitStates()
        {
            // Types are appended in this order, 17 in all, from HandicapCalculatorState to
            // PerformanceFitQuestionnaireResultsState.
            _states.AddRange(new List<Type>()
            {
                typeof(HandicapCalculatorState),
                typeof(DriverSelectionState),
                typeof(BrandSelectionState),
                typeof(ModelSelectionState),
                typeof(LoftSelectionState),
                typeof(LoftCalculatorState),
                typeof(ShaftFlexSelectionState),
                typeof(CurrentShotHeightSelectionState),
                typeof(DesiredShotHeightSelectionState),
                typeof(CurrentTendencySelectionState),
                typeof(DesiredTendencySelectionState),
                typeof(CurrentShotShapeSelectionState),
                typeof(DesiredShotShapeSelectionState),
                typeof(ObjectiveSelectionState),
                typeof(AestheticsSelectionState),
                typeof(ExcludedBrandsSelectionState),
                typeof(PerformanceFitQuestionnaireResultsState),
            });

            EventManager.Instance.InvokeBool<HideTilesForSecondDisplayEvent>(true);
        }

        protected override void SwitchState<T>()
        {
            // Both SwitchState overloads repeat these steps. SetData runs before ActivateState so
            // the state already holds the facade when activated, and in the states InitUiData
            // copies it into Data.
            DisposeState(_currentState);
            _currentState = CreateStateEntity(typeof(T));
            _currentState.SetData(_questionnaireDataFacede);
            ActivateState(_currentState);
        }

        protected override void SwitchState(Type type)
        {
            DisposeState(_currentState);
            _currentState = CreateStateEntity(type);
            _currentState.SetData(_questionnaireDataFacede);
            ActivateState(_currentState);
        }

        private IEnumerator ClosePageWithDelay()
        {
            yield return new WaitForSeconds(PageCloseDelay);
            EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<PerformanceFittingInformationPage>();
        }
    }
}
