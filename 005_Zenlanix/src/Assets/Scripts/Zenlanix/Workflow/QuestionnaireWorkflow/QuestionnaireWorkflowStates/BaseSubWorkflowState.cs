/*
 * Shared base for questionnaire steps, holding the UI manager, cameras, data system facade, owning
 * controller and the step's data. ActivateState runs InitData, InitUiData and SetUiData in that
 * order, so subclasses pick a page type, build its UI descriptor from the stored data and then
 * publish it. The base versions of those hooks and of Subscribe and Unsubscribe do nothing.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.Tags;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.UiData;
using System;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow.QuestionnaireWorkflowStates
{
    public class BaseSubWorkflowState : ISubWorkflowState, IDisposable
    {
        /// <summary>
        /// Filled by InitUiData; GetUiData returns null until the first activation.
        /// </summary>
        protected IUiData _uiData;
        protected Type _pageType;
        protected IStateData _data;

        protected BaseSubStateController _baseSubStateController;
        protected IUiManager _uiManager;
        protected CamerasController _camerasController;

        protected const string ShotGroupName = "Dr";
        protected const int ClubTypeValue = 1;
        /// <summary>
        /// 2.23694 is the metres-per-second to miles-per-hour factor; for example, 40 × 2.23694 ≈
        /// 89.48.
        /// </summary>
        protected const float MetersToMiles = 2.23694f;
        protected const float MinDistanceOffset = 30;
        protected DataSystemFacade _dataSystemFacade;

        public BaseSubWorkflowState(IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade)
        {
            // Subscribe runs before the fields below are assigned, so an override that uses
            // _uiManager or the others sees null.
            Subscribe();
            _uiManager = uiManager;
            _camerasController = camerasController;
            _dataSystemFacade = dataSystemFacade;
        }

        public BaseSubWorkflowState(BaseSubStateController baseSubStateController, IUiManager uiManager, CamerasController camerasController, DataSystemFacade dataSystemFacade)
        {
            Subscribe();
            _uiManager = uiManager;
            _camerasController = camerasController;
            _baseSubStateController = baseSubStateController;
            _dataSystemFacade = dataSystemFacade;
        }

        public void ActivateState()
        {
            InitData();
            InitUiData();
            SetUiData(_uiData);
        }

        public virtual void SetData(IStateData stateData)
        {
            _data = stateData;
        }

        public void Dispose()
        {
            Unsubscribe();
        }

        public string GetPanelName()
        {
            // Throws NullReferenceException if called before InitData has set _pageType.
            return _pageType.Name;
        }

        public IUiData GetUiData()
        {
            return _uiData;
        }

        public GameObject GetUiPanel()
        {
            // Loads a prefab from a Resources folder by the page type's name. It yields null when
            // no such asset exists or when the asset is not a GameObject.
            return Resources.Load(_pageType.Name) as GameObject;
        }

        public virtual void SetUiData(IUiData data)
        {

        }

        protected virtual void InitData()
        {
        }

        protected virtual void Subscribe()
        {
            
        }

        protected virtual void Unsubscribe()
        {
            
        }

        protected virtual void InitUiData()
        {
        }

        protected SerializableTagGroup GetSFETagGroup()
        {
            return TagManager.CurrentLibrary.GetSFETagGroupData();
        }
    }
}
