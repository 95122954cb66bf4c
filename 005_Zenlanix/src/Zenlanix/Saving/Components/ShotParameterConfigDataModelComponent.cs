/*
 * Keeps a set of parameter toggles in sync with a saved list of selected shot parameters.
 * Initialize collects the ParameterToggleComponent children and hooks each toggle's change to
 * UpdateParameters. It then loads the ParameterConfig for either the main or second screen and
 * turns on the toggles whose parameter is saved. UpdateParameters reports the change to analytics,
 * edits the saved list in place, enforces the optional cap by dropping the oldest entry, and
 * writes the model as JSON. SetToggles reapplies the saved list to the UI on enable and whenever
 * the second display data tile event fires.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zenlanix.UnitDisplay;
using SegmentAnalytics;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using LogColors = Zenlanix.Tools.LogColors;
using Zenlanix.EventSystem;

namespace Zenlanix.Saving.Components
{
    public class ShotParameterConfigDataModelComponent : SaveDataModelComponent
    {
        /// <summary>
        /// Only a positive value caps the selection; with the default -1, or with 0, any number of
        /// parameters may be selected.
        /// </summary>
        [SerializeField]
        private int maxToggles = -1;

        [SerializeField]
        private GameObject togglesParent;

        [SerializeField]
        protected bool isSecondScreen;

        private List<ParameterToggleComponent> toggles;
        private AnalyticsCoordinator _analyticsCoordinator;

        protected ShotParameterConfigDataModel shotParameterConfigDataModel;
        protected ParameterConfig parameterConfig;

        /// <summary>
        /// This is the config key used when isSecondScreen is set.
        /// </summary>
        private const string ShotParameterConfigDataModelKey = "SecondScreen";

        protected bool initialized;

        [Inject]
        private void Injection(AnalyticsCoordinator analyticsCoordinator)
        {
            _analyticsCoordinator = analyticsCoordinator;
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        /// <summary>
        /// Unity runs Awake, and so Initialize, before OnEnable on the same component, so
        /// parameterConfig is normally loaded when SetToggles first runs; if loading failed, the
        /// catch in SetToggles logs the exception.
        /// </summary>
        private void OnEnable()
        {
            SetToggles();
            EventSystem.EventManager.Instance.GetEvent<OnSecondDisplayDataTileToggleChanged>().simpleEvent += SetToggles;
        }

        private void OnDisable()
        {
            EventSystem.EventManager.Instance.GetEvent<OnSecondDisplayDataTileToggleChanged>().simpleEvent -= SetToggles;
        }

        /// <summary>
        /// Toggles are collected before the model is loaded, because InitializeModel needs the
        /// toggles list to mark saved selections.
        /// </summary>
        public override void Initialize()
        {
            if (initialized)
            {
                return;
            }

            InitializeToggles();
            InitializeModel();

            initialized = true;
        }

        /// <summary>
        /// This is an empty hook, called after every save made by UpdateParameters and
        /// SetPerformanceFitting, for subclasses to override.
        /// </summary>
        protected virtual void TriggerParametersChanged()
        {
        }

        private void InitializeModel()
        {
            if (saveDataModel == null)
            {
                TryGetSaveDataModel();
            }

            try
            {
                if (isSecondScreen)
                {
                    shotParameterConfigDataModel = saveDataModel as ShotParameterConfigDataModel;
                    parameterConfig = shotParameterConfigDataModel.GetConfig(ShotParameterConfigDataModelKey);
                }
                else
                {
                    shotParameterConfigDataModel = saveDataModel as ShotParameterConfigDataModel;
                    parameterConfig = shotParameterConfigDataModel.GetConfig("");
                }

                // A config saved without a list gets an empty one, so later Add, Remove and
                // Contains calls have a list to work on.
                if (parameterConfig.parameters == null)
                {
                    parameterConfig.parameters = new List<ShotParameter>();
                }

                List<ShotParameter> parameters = parameterConfig.parameters;

                if (toggles != null)
                {
                    foreach (ShotParameter parameter in parameters)
                    {
                        foreach (ParameterToggleComponent toggle in toggles)
                        {
                            if (toggle.GetParameter() == parameter)
                            {
                                // SetIsOnWithoutNotify keeps the listener from calling
                                // UpdateParameters, which would add the parameter again and write
                                // the file during load.
                                toggle.GetComponent<Toggle>().SetIsOnWithoutNotify(true);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Tools.Logger.LogError(e);
            }
        }

        private void InitializeToggles()
        {
            if (togglesParent)
            {
                if (toggles == null)
                {
                    // Inactive children are included, so toggles under hidden objects are wired
                    // too.
                    toggles = new List<ParameterToggleComponent>(togglesParent.GetComponentsInChildren<ParameterToggleComponent>(true));
                }

                // The listener ignores its argument and reads isOn back from the Toggle, which
                // holds the same value at that point.
                toggles.ForEach(x => x.GetComponent<Toggle>().onValueChanged.AddListener(a => UpdateParameters(x.GetParameter(), x.GetComponent<Toggle>().isOn)));
                toggles.ForEach(x => x.Initialize());
            }
        }

        protected void SetToggles()
        {
            try
            {
                List<ShotParameter> selectedParameters = parameterConfig.parameters;
                foreach (ParameterToggleComponent toggle in toggles)
                {
                    var toggleComponent = toggle.GetComponent<Toggle>();

                    var toggleParameter = toggle.GetParameter();
                    var isCurrentlyOn = selectedParameters.Contains(toggleParameter);
                    // SetIsOnWithoutNotify keeps UpdateParameters from running, since the saved
                    // list already holds the state being applied.
                    toggleComponent.SetIsOnWithoutNotify(isCurrentlyOn);
                    toggle.SetToggleUIState(isCurrentlyOn);
                }
            }
            catch (Exception e)
            {
                this.LogInc($"Exception Caught: {e}", LogColors.LAWN_GREEN);
            }
        }

        /// <summary>
        /// parameterConfig.parameters takes the list passed in, then the whole model is written;
        /// for UpdateParameters this is the same list it already edited in place.
        /// </summary>
        private void SaveParameters(List<ShotParameter> parameters)
        {
            parameterConfig.parameters = parameters;
            ServiceLocator.Instance.SaveLibrary.WriteJson(shotParameterConfigDataModel);
        }

        private void UpdateParameters(ShotParameter parameter, bool isSelected)
        {
            //Add underscores and convert to uppercase
            string toParameterName = Regex.Replace(parameter.ToString(), "(?<!^)([A-Z])", "_$1");

            if (isSelected)
            {
                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Parameter Added - Pro",
                    new AnalyticsTrackParameterToggledData { parameter = toParameterName.ToUpper() });
            }
            else
            {
                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Parameter Removed - Pro",
                    new AnalyticsTrackParameterToggledData { parameter = toParameterName.ToUpper() });
            }

            var selectedParameters = parameterConfig.parameters;
            var count = GetSelectedCount(selectedParameters);
            if (isSelected)
            {
                // Example with maxToggles 3 and three saved parameters: selecting a fourth removes
                // the entry at index 0, the earliest added, then appends the new one, leaving
                // three.
                if (count >= maxToggles && maxToggles > 0)
                {
                    //deselect the first active toggle before adding the new one.
                    selectedParameters = RemoveFirstSelectedTile(selectedParameters);
                }
                selectedParameters.Add(parameter);
            }
            else
            {
                // Deselecting removes the first matching entry; a parameter that is not in the
                // list leaves the list unchanged.
                selectedParameters.Remove(parameter);
            }

            SaveParameters(selectedParameters);
            TriggerParametersChanged();
        }

        /// <summary>
        /// Replaces the saved selection outright with the given list and saves it, without touching
        /// the toggle UI or applying maxToggles.
        /// </summary>
        public void SetPerformanceFitting(List<ShotParameter> selectedParameters)
        {
            if (!initialized)
            {
                Initialize();
            }

            SaveParameters(selectedParameters);
            TriggerParametersChanged();
        }

        private int GetSelectedCount(List<ShotParameter> selectedParameters)
        {
            return selectedParameters.Count;
        }

        /// <summary>
        /// The caller only reaches this when the count is at least maxToggles, which is positive,
        /// so index 0 exists. The matching toggle's UI is switched off before the entry is removed
        /// from the list.
        /// </summary>
        private List<ShotParameter> RemoveFirstSelectedTile(List<ShotParameter> selectedParameters)
        {
            var firstActiveTile = selectedParameters[0];
            var firstActiveToggle = toggles.Find(toggle => toggle.GetParameter() == firstActiveTile);
            if (firstActiveToggle)
            {
                firstActiveToggle.SetToggleUIState(false);
            }
            selectedParameters.RemoveAt(0);
            return selectedParameters;
        }
    }
}
