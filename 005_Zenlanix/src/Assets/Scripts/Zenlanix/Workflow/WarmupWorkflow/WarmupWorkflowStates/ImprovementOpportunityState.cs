/*
 * Finds which launch condition the player should work on most. It takes the averaged shot from the
 * gamer test controller and converts the average club speed to metres per second. It then asks the
 * recommendation service, reached through the current `SignatureFitState`, for the optimal launch
 * angle and spin at that speed and attack angle. Each average is compared with its optimum as a
 * percentage. The data tiles are replaced with a fixed set, the result workflow is shown, and an
 * event reports whether launch angle or spin deviates more. Control runs `SetUiData` →
 * `GetFlowData` → `GetOptimals` → the async service call → `FindKeyImprovementParameter`. A failed
 * call shows an error popup and stops there.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using ClubRecommendationAlgorithm.Services;
using ClubRecommendationAlgorithm.Services.Interfaces;
using DataSystem;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.Workflow.WarmupWorkflow.WarmupWorkflowStates
{
    public class ImprovementOpportunityState : QuestionnaireWorkflow.QuestionnaireWorkflowStates.BaseSubWorkflowState
    {
        #region ATRIBUTES
        private ShortShotAverageData _averageData;
        private ViewDataFactory _dataFactory;
        private SettingsDataModel _settingsDataModel;
        private GamerTestWorkflowController _gamerTestWorkflowController;

        /// <summary>
        /// 1 mph equals 0.44704 m/s; the second factor is applied to any unit other than "mph".
        /// </summary>
        private const float MilesConversion = 0.44704f;
        private const float KilometersConversion = 0.277f;
        private const string Units = "mph";
        private const string TitleError = "Server error";
        private const string DescriptionError = "Can't get optimal value";
        private const string OptimalShot = "Optimal Shot";
        public const bool IsPFEMode = true;
        private DataTileConfigDataModel _tileConfigDataModel;
        private DataTileConfig _tileConfig;
        /// <summary>
        /// A copy of the tile parameters as they stood before this state overwrote them.
        /// </summary>
        private List<ShotParameter> _cachedShotParameters;
        #endregion

        public ImprovementOpportunityState(
            BaseSubStateController baseSubStateController,
            IUiManager uiManager, 
            CamerasController camerasController,
            DataSystemFacade dataSystemFacade) 
            : base(baseSubStateController, uiManager, camerasController, dataSystemFacade)
        {
            _gamerTestWorkflowController = (GamerTestWorkflowController)baseSubStateController;
        }

        public override void SetUiData(IUiData data)
        {
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            _dataFactory = ServiceLocator.Instance.ViewDataFactory;

            GetFlowData();
            EventManager.Instance.Invoke<OnShowLowerPanelEvent>();
            // The handler removes itself when it fires. `RenderFlowUI` raises this same event, so
            // the subscription lasts for one firing.
            EventManager.Instance.GetEvent<OnActivateGamerPerformanceFittingResultWorkflowEvent>().simpleEvent += OnActivatePerformanceFittingResultWorkflow;
            EventManager.Instance.InvokeBool<LockCameraForSecondDisplayEvent>(true);
        }

        #region PRIVATE_METHODS
        private void GetFlowData()
        {
            // Reads the average the gamer test controller holds, which includes the questionnaire
            // data used below to find the player.
            _averageData = (_baseSubStateController as GamerTestWorkflowController).GetShotsAverageData();
            GetOptimals();
        }

        private void GetOptimals()
        {
            SetFsxLiveOptimalValues();
        }

        private async void SetFsxLiveOptimalValues()
        {
            string playerToken = ServiceLocator.Instance.NetworkManager.GetTokenOnLoggedInUser(_averageData
                .questionnaireDataFacade.GetPlayer().FSXLiveUsername);

            // The club speed value and its unit are read separately and converted. For example,
            // 100 with unit "mph" gives 44.704 m/s, and 160 in any other unit gives 44.32.
            float clubHeadSpeed = ConvertMilePerHourToMetersPerSecond(
                _dataFactory.GetDataInfoFromShot(
                    _averageData.averageShot,
                    ShotParameter.ClubSpeed).GetValue(),
                _dataFactory.GetDataInfoFromShot(
                    _averageData.averageShot,
                    ShotParameter.ClubSpeed).GetUnit()
            );

            float attackAngle = _dataFactory.GetDataInfoFromShot(
                _averageData.averageShot,
                ShotParameter.AttackAngle).GetValue();

            // The service is taken from the app's current workflow state, which is cast to
            // `SignatureFitState`.
            IClubRecommendationAlgorithmService optimalApi =
                ((Workflow.WorkflowStates.SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState())
                    .RecommendationAlgorithm;

            SytaTra.Models.ClubRecommendation.OptimalModel optimalData;
            try
            {
                // The service call is awaited so the calling thread is not blocked, and the int casts
                // truncate, so 44.9 m/s is sent as 44.
                var optimal = await optimalApi.GetOptimalShotAsync((int)clubHeadSpeed, (int)attackAngle);
                // Only launch angle and spin are copied from the service result; they are the only
                // values compared later.
                optimalData = new SytaTra.Models.ClubRecommendation.OptimalModel
                {
                    LaunchAngleDeg = optimal.LaunchAngleDeg,
                    SpinRpm = optimal.SpinRpm
                };
            }
            catch (Exception)
            {
                // On any failure the player is shown an error and no optimum is used.
                HandleWorstCaseScenario();
                return;
            }
            
            // Reached only when the service call succeeded.
            FindKeyImprovementParameter(optimalData);
        }

        private void FindKeyImprovementParameter(SytaTra.Models.ClubRecommendation.OptimalModel optimalData)
        {
            _averageData.optimalModel = optimalData;
            float currentAverageSpinForTile = _dataFactory.GetDataInfoFromShot(
                _averageData.averageShot,
                ShotParameter.TotalSpin).GetValue();
            float currentAverageLAForTile = _dataFactory.GetDataInfoFromShot(
                _averageData.averageShot,
                ShotParameter.LaunchAngle).GetValue();

            // Each difference is the absolute gap to the optimum. Dividing by the optimum then
            // turns it into a percentage, so spin in rpm and launch angle in degrees can be
            // compared.
            float spinDifference =
                (currentAverageSpinForTile < optimalData.SpinRpm)
                    ? (float)(optimalData.SpinRpm - currentAverageSpinForTile)
                    : (float)(currentAverageSpinForTile - optimalData.SpinRpm);

            float angleDifference =
                (currentAverageLAForTile < optimalData.LaunchAngleDeg)
                    ? (float)(optimalData.LaunchAngleDeg - currentAverageLAForTile)
                    : (float)(currentAverageLAForTile - optimalData.LaunchAngleDeg);

            // Example: average spin 3000 against an optimum of 2500 gives 500 × 100 / 2500 = 20. A
            // launch angle of 12 against 14 gives 2 × 100 / 14 ≈ 14.3.
            float diffAHatSpin = spinDifference * 100 / (float)optimalData.SpinRpm; 
            float diffAHatLA = angleDifference * 100 / (float)optimalData.LaunchAngleDeg;
            
            _tileConfigDataModel =
                ServiceLocator.Instance.SaveLibrary.
                    GetSaveDataModel(SystemGuids.DataTileConfig) as
                        DataTileConfigDataModel;
            _tileConfig = _tileConfigDataModel.GetConfig(ConfigurationIdentifiers.Instance.TileConfigName) as
                DataTileConfig;

            // The old tile set is copied and handed to the signature fit state before
            // `SaveParameters` replaces it.
            _cachedShotParameters = new List<ShotParameter>(_tileConfig.parameters);

           Workflow.WorkflowStates.SignatureFitState state = (Workflow.WorkflowStates.SignatureFitState)ServiceLocator.Instance.AppWorkflowManager.GetState();
           if (state != null) 
           {
               state.SetCache(_cachedShotParameters);
           }
 
            // These nine parameters become the data tile set shown with the result workflow.
            List<ShotParameter> parameters = new List<ShotParameter>();
            parameters.Add(ShotParameter.BallSpeed);
            parameters.Add(ShotParameter.ClubSpeed);
            parameters.Add(ShotParameter.Efficiency);
            parameters.Add(ShotParameter.LaunchAngle);
            parameters.Add(ShotParameter.TotalSpin);
            parameters.Add(ShotParameter.Carry);
            parameters.Add(ShotParameter.TotalDistance);
            parameters.Add(ShotParameter.Offline);
            parameters.Add(ShotParameter.DispersionArea);
            SaveParameters(parameters);

            RenderFlowUI();

            // True means launch angle is further from its optimum in percent than spin. With the
            // numbers above, 14.3 > 20 is false, so spin is reported.
            EventManager.Instance.InvokeBool<SetImprovementOpportunityEvent>(diffAHatLA > diffAHatSpin);
        }

        void SaveParameters(List<ShotParameter> parameters)
        {
            // The new list replaces the config's list. The config is then saved and listeners are
            // told the tile parameters changed.
            _tileConfig.parameters = parameters;

            ServiceLocator.Instance.SaveLibrary.WriteJson(_tileConfigDataModel);
            EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
        }

        private void RenderFlowUI()
        {
            EventManager eventManager = EventManager.Instance;
            eventManager.Invoke<OnActivateGamerPerformanceFittingResultWorkflowEvent>();
            eventManager.GetEvent<OnShowPageEvent>().ShowPage<OnActivateGamerPerformanceFittingResultWorkflowEvent>(null);
            // The averaged shot becomes the active shot so the result views display it.
            _dataSystemFacade.SetActiveShot(_averageData.averageShot, false);
        }

        private float ConvertMilePerHourToMetersPerSecond(float value, string units)
        {
            // The unit string must match "mph" exactly; every other unit is multiplied by the
            // second factor.
            return (units == Units) ? value * MilesConversion : value * KilometersConversion;
        }

        private void OnActivatePerformanceFittingResultWorkflow()
        {
            EventManager.Instance.GetEvent<OnActivateGamerPerformanceFittingResultWorkflowEvent>().simpleEvent -= OnActivatePerformanceFittingResultWorkflow;
        }

        private void HandleFetchOptimalValue(List<SytaTra.Models.ClubRecommendation.OptimalModel> optimalModel)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                if (optimalModel == null || optimalModel.Count == 0)
                {
                    _uiManager.CreatePage<InformationPopup>().SetActive(true, new ErrorMessageUiData
                    {
                        Title = LanguageProcessor.GetString(TitleError),
                        Message = LanguageProcessor.GetString(DescriptionError),
                        Callback = null
                    });

                    return;
                }

                SytaTra.Models.ClubRecommendation.OptimalModel data = optimalModel.FirstOrDefault();
                FindKeyImprovementParameter(data);
                return;
            });
        }

        private void HandleWorstCaseScenario()
        {
            // Shows the same localized error title and message as a failed fetch. The flow stops
            // here, so no tiles change and no improvement event is raised.
            _uiManager.CreatePage<InformationPopup>().SetActive(true, new ErrorMessageUiData
            {
                Title = LanguageProcessor.GetString(TitleError),
                Message = LanguageProcessor.GetString(DescriptionError),
                Callback = null
            });
        }

        #endregion
    }
}
