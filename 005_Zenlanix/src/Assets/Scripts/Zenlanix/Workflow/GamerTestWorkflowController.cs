/*
 * Sub-state controller for the gamer test step that registers HitShotsState and
 * ImprovementOpportunityState. It holds the questionnaire given at construction. While subscribed,
 * it receives the tested shots and their average through OnSetGamerTestingDataEvent. The getters
 * pass these to the states and return null until that event has fired.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using System;
using System.Collections.Generic;
using DataSystem;

namespace Assets.Scripts.Zenlanix.Workflow
{
    public class GamerTestWorkflowController : BaseSubStateController
    {
        private List<PerformanceShot> _shots;
        private ShortShotAverageData _averageData;
        private QuestionnaireDataFacade _questionnaireData;
        private DataSystemFacade _dataSystemFacade;

        public GamerTestWorkflowController(QuestionnaireDataFacade questionnaireDataFacade, IUiManager uiManager, CamerasController camerasController, SignatureFitState signatureFitState, DataSystemFacade dataSystemFacade) : base(uiManager, camerasController, signatureFitState, dataSystemFacade)
        {
            _questionnaireData = questionnaireDataFacade;
            // The questionnaire is stored before SetDefaultState, so GetQuestionnaireData already
            // returns it when the default state is set.
            SetDefaultState();
        }

        public List<PerformanceShot> GetGamerTestingShots()
        {
            return _shots;
        }

        public ShortShotAverageData GetShotsAverageData()
        {
            return _averageData;
        }

        public QuestionnaireDataFacade GetQuestionnaireData()
        {
            return _questionnaireData;
        }

        /// <summary>
        /// Switches cameras through events: it moves to the SFE camera position, sends false to the
        /// isometric-camera and second-display lock events, and turns compare mode on. It then
        /// enables the isometric view camera item directly.
        /// </summary>
        public void ShowTracers()
        {
            EventManager.Instance.Invoke<SetSfeCameraPositionEvent>();
            EventManager.Instance.InvokeBool<EnableDisableIsometricCameraEvent>(false);
            EventManager.Instance.InvokeBool<LockCameraForSecondDisplayEvent>(false);
            EventManager.Instance.InvokeBool<OnSetCompareModeSfe>(true);
            _camerasController.IsometricViewCameraItem.SetEnableCamera(true);
        }

        protected override void InitStates()
        {
            _states.AddRange(new List<Type>()
            {
                typeof(HitShotsState),
                typeof(ImprovementOpportunityState),
            });
        }

        protected override void Subscribe()
        {
            base.Subscribe();
            // Must be paired with Unsubscribe; subscribing twice adds the handler twice, and it
            // then runs twice per event.
            EventManager.Instance.GetEvent<OnSetGamerTestingDataEvent>().gamerTestingEvent += SetGamerTestingData;
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();
            EventManager.Instance.GetEvent<OnSetGamerTestingDataEvent>().gamerTestingEvent -= SetGamerTestingData;
        }

        /// <summary>
        /// Both payloads arrive as object and are cast. A value of another type throws
        /// InvalidCastException, while null is stored as null.
        /// </summary>
        private void SetGamerTestingData(object shots, object averageData)
        {
            _shots = (List<PerformanceShot>)shots;
            _averageData = (ShortShotAverageData)averageData;
        }
    }
}
