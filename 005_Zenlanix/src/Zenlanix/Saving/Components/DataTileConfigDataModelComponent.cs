/*
 * Holds the data-tile settings: a saved DataTileConfig with an average-and-accuracy flag and a
 * parameter list, layered on the shot-parameter handling of its base class. Initialize loads the
 * model once and, on the main screen, copies the average flag into its toggle. When a content
 * panel is assigned, it also clears the tiles on logout. Each change writes the whole model
 * through the save library and raises data-tile events. On the second screen, parameter changes
 * raise their own toggle-changed event instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.EventSystem;
using System;
using Zenject;
using SegmentAnalytics;

namespace Zenlanix.Saving.Components
{
    public class DataTileConfigDataModelComponent : ShotParameterConfigDataModelComponent
    {
        private DataTileConfigDataModel dataTileConfigDataModel;
        private DataTileConfig dataTileConfig;

        [SerializeField]
        private Toggle isDisplayAverageToggle;

        [SerializeField]
        private Transform contentPanel;

        /// <summary>
        /// Filled by Zenject through Injection; used only for the tracking calls of the average
        /// toggle.
        /// </summary>
        private AnalyticsCoordinator _analyticsCoordinator;

        /// <summary>
        /// Stays true until the first HandleIsAverageDisplayedToggle call, so that call is never
        /// tracked.
        /// </summary>
        private bool _isFirstTimeOpen = true;

        [Inject]
        private void Injection(AnalyticsCoordinator analyticsCoordinator)
        {
            _analyticsCoordinator = analyticsCoordinator;
        }

        /// <summary>
        /// Initializes settings based on saved data of user
        /// </summary>
        public override void Initialize()
        {
            // initialized is set only at the end of a successful try block, so after a failed load
            // the next call runs again.
            if (initialized)
            {
                return;
            }

            TryGetSaveDataModel(); // Gets the correct data model for the name provided

            base.Initialize();
            try
            {
                dataTileConfigDataModel = this.saveDataModel as DataTileConfigDataModel; // Gets data model and set dataTileConfig
                dataTileConfig = dataTileConfigDataModel.GetConfig() as DataTileConfig;

                // The second screen never copies the saved flag into the average toggle.
                if (!isSecondScreen)
                {
                    isDisplayAverageToggle.isOn = dataTileConfig.isDisplayAverageAndAccuracyOn;
                }

                initialized = true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }

            // Only instances with a content panel clear the saved tiles on logout; OnDestroy
            // removes the same handler.
            if (contentPanel == null) { return; }

            EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent += ClearDataTiles;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent -= ClearDataTiles;
        }

        protected override void TriggerParametersChanged()
        {
            // Second-screen instances raise their own event, so the main screen's
            // parameters-changed listeners do not react to them.
            if (isSecondScreen)
            {
                EventManager.Instance.GetEvent<OnSecondDisplayDataTileToggleChanged>().Invoke();
            }
            else
            {
                EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
            }
        }

        /// <summary>
        /// Toggle the state of the check' Is Average Displayed?
        /// </summary>
        /// <param name="value">Enables or Disables the checkbox</param>
        public void HandleIsAverageDisplayedToggle(bool value)
        {
            // Skips analytics on the first call only; every later call tracks either the enabled
            // or the disabled event, depending on value.
            if (!_isFirstTimeOpen)
            {
                if (value)
                {
                    _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Average Enabled - Pro", new AnalyticsTrackData());
                }
                else
                {
                    _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Average Disabled - Pro", new AnalyticsTrackData());
                }
            }

            // The flag is stored and saved before the footer event is raised twice, once plain and
            // once carrying the new value, so both kinds of listener see the saved state.
            dataTileConfig.isDisplayAverageAndAccuracyOn = value;

            ServiceLocator.Instance.SaveLibrary.WriteJson(dataTileConfigDataModel);

            EventManager.Instance.Invoke<OnDataTileFooterChangedEvent>();
            EventManager.Instance.InvokeBool<OnDataTileFooterChangedEvent>(value);

            _isFirstTimeOpen = false;
        }

        /// <summary>
        /// Should trigger for the user
        /// </summary>
        public void ClearDataTiles()
        {
            // Empties the saved parameter list, so no tiles remain after the write. The
            // main-screen parameters event is raised directly, even on a second-screen instance,
            // and then the base SetToggles runs.
            dataTileConfig.parameters.Clear();

            ServiceLocator.Instance.SaveLibrary.WriteJson(dataTileConfigDataModel);

            EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();

            SetToggles();
        }

        /// <summary>
        /// Should trigger for the user
        /// </summary>
        public void SetPerformanceFlowParameters()
        {
            // Changes no parameters itself: it saves and broadcasts whatever the config currently
            // holds, so any edit made to the config beforehand is what gets written.
            ServiceLocator.Instance.SaveLibrary.WriteJson(dataTileConfigDataModel);

            EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();

            SetToggles();
        }

        /// <summary>
        /// Gets the Saved Data For User
        /// </summary>
        public DataTileConfig GetDataTileConfig()
        {
            return dataTileConfig;
        }
    }
}
