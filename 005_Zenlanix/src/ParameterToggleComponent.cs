/*
 * Toggle entry for one shot parameter. It shows the translated name and unit and, where a value
 * label is assigned, that parameter's value from the active shot. Initialize runs once from Awake.
 * OnEnable subscribes to footer, unit and language events, then refreshes from the active shot
 * supplied by the injected DataSystemFacade. Four parameter names get their own value formats; one
 * of them counts the shots in the active group that end within their target radius. Lock state
 * comes from the view data factory when a LockableUiComponent is assigned.
 */
using Zenlanix;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.PLM.Features;
using Zenlanix.UnitDisplay;
using PRIBEVIO;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class ParameterToggleComponent : MonoBehaviour
{
    public TileTextColorController TileTextColorController;

    [SerializeField]
    private ShotParameter shotParameter;

    [SerializeField]
    private TMP_Text label;

    [SerializeField]
    private TMP_Text unitLabel;

    [SerializeField]
    private TMP_Text valueLabel;

    [SerializeField]
    private GameObject toggleState;

    [SerializeField]
    private ParameterOrigin parameterOrigin;

    [SerializeField]
    private GameObject footerDisabled;
    [SerializeField]
    private GameObject footerEnabled;

    [SerializeField]
    private LockableUiComponent lockableUI;

    [SerializeField]
    private bool isSecondScreen;

    /// <summary>
    /// These are untranslated parameter names. UpdateLabels(PerformanceShot) matches against them
    /// to choose a custom value format.
    /// </summary>
    private const string Offline = "Offline";
    private const string TotalOffline = "Total Offline";
    private const string ImpactConsistency = "Impact Point Cons.";
    private const string GreensInReg = "Greens In Regulation";
    /// <summary>
    /// Yards-to-meters factor that CalculateGreensInRegulation applies when imperial distance units
    /// are selected.
    /// </summary>
    private const float ImperialMetricConversionValue = 0.9144f;

    public ParameterOrigin ParameterOrigin => parameterOrigin;

    public ShotParameter ShotParameter => shotParameter;

    public ParameterDragComponent parameterDragComponent { get; set; }

    public Toggle Toggle { get; set; }

    /// <summary>
    /// Makes Initialize run its work once, whether it is first called from outside or from Awake.
    /// </summary>
    private bool initialized = false;
    private DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Called by Zenject injection. The facade is used in OnEnable and in the greens count, so
    /// those paths depend on injection having run.
    /// </summary>
    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (initialized)
            return;

        UpdateLabels();
        // Every toggle starts out shown as off.
        SetToggleUIState(false);
        Toggle = GetComponent<Toggle>();

        InitLockableUI();

        initialized = true;
    }

    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().boolEvent += SetFooterState;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;
        // The language refresh writes placeholder values first. The shot-based update then
        // overwrites them when there is an active shot and a value label.
        RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
        UpdateLabels(_dataSystemFacade.GetActiveShot());
    }

    private void OnDisable()
    {
        EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().boolEvent -= SetFooterState;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;
    }

    private void RespondToLanguageChange(string language)
    {
        UpdateLabels();
    }

    private void RespondToUnitChange(UnitSystem system)
    {
        UpdateLabels();
    }

    private void InitLockableUI()
    {
        // Without an assigned lockable UI, this toggle gets no feature type or lock level.
        if (lockableUI != null)
        {
            FeatureType type = ServiceLocator.Instance.ViewDataFactory.ParameterFeatureType(shotParameter);
            lockableUI.SetFeatureType(type);

            var lockType = ServiceLocator.Instance.ViewDataFactory.ParameterLockLevel(shotParameter);
            lockableUI.SetLockType(lockType);
        }
    }

    private void UpdateLabels()
    {
        var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParameter);
        string paramName = LanguageProcessor.GetString(displayInfo.Name);

        // The unit is lowercased here, while the shot-based overload keeps the translation's
        // original case.
        string paramUnit = LanguageProcessor.GetString(displayInfo.Unit).ToLower();

        if (string.Equals(paramUnit, string.Empty))
        {
            paramUnit = "-";
        }

        if (unitLabel != null)
        {
            label.text = paramName;
            unitLabel.text = paramUnit;
        }
        else
        {
            string startValue = paramName + " (" + paramUnit + ")";
            label.text = startValue;
        }

        if (valueLabel != null)
        {
            // This path has no shot data, so the value shows as a dash.
            valueLabel.text = "-";
        }

    }

    private void UpdateLabels(PerformanceShot shot)
    {
        // With no shot, or with no label to show a value in, this falls back to the placeholder
        // labels.
        if (shot == null || valueLabel == null)
        {
            UpdateLabels();
            return;
        }
        // Any exception while reading shot data is logged, and the labels keep their earlier text.
        try
        {
            var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, shotParameter);

            string paramName = LanguageProcessor.GetString(dataInfo.GetName());
            string paramUnit = LanguageProcessor.GetString(dataInfo.GetUnit());
            string paramValue = dataInfo.DisplayValue();
            double rawValue = dataInfo.GetValue();

            // Matches the untranslated parameter name against fixed strings, so the special
            // formats apply in every language.
            switch (dataInfo.GetName())
            {
                case Offline:
                    // Example: 12.345 becomes "12.3". The string is formatted with the current
                    // culture.
                    var rounded = Math.Round(rawValue, 1);
                    paramValue = rounded.ToString();
                    break;
                case TotalOffline:
                    paramValue = Math.Round(rawValue, 1).ToString();
                    break;
                case ImpactConsistency:
                    // Rounds to a whole number. Math.Round defaults to banker's rounding, so 2.5
                    // gives 2 and 3.5 gives 4.
                    paramValue = ((int)Math.Round(rawValue)).ToString();
                    break;
                case GreensInReg:
                    // This value counts over the whole active shot group, not just the shown shot.
                    paramValue = CalculateGreensInRegulation();
                    break;
                default:
                    break;
            }

            // Without a separate unit label the name and unit combine as "Name (unit)".
            if (unitLabel != null)
            {
                label.text = paramName;
                unitLabel.text = paramUnit;
            }
            else
            {
                label.text = paramName + " (" + paramUnit + ")";
            }
            valueLabel.text = paramValue;
        }
        catch (Exception)
        {
            Logger.LogError("Shot param not found, check enum" + shotParameter.ToString());
        }
    }

    private string CalculateGreensInRegulation()
    {
        int greensCount = 0;
        UnitSystem distanceUnits = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits;
        var shots = _dataSystemFacade.GetActiveShotGroup().Shots;

        for (int i = 0; i < shots.Count; i++)
        {
            PerformanceShot shot = shots[i];
            var targetRadius = shot.TargetRadius;
            // Reads the distance through the same factory used for the labels. With imperial units
            // selected, the distance is multiplied by 0.9144 first, so 10 becomes 9.144.
            var shotDistance = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.DistanceToTarget).GetValue();
            if (distanceUnits == UnitSystem.Imperial)
            {
                shotDistance *= ImperialMetricConversionValue;
            }

            // A shot counts when its distance is at or inside the target radius. An empty group
            // yields "0".
            if (shotDistance <= targetRadius)
            {
                greensCount++;
            }
        }

        return greensCount.ToString();
    }

    public ShotParameter GetParameter()
    {
        return shotParameter;
    }

    public void SetToggleUIState(bool state)
    {
        // An assigned state object takes precedence. Otherwise an optional
        // ToggleAnimationComponent shows the state, and with neither present nothing changes.
        if (toggleState)
        {
            toggleState.SetActive(state);
        }
        else
        {
            if (gameObject.GetComponent<ToggleAnimationComponent>() != null)
            {
                gameObject.GetComponent<ToggleAnimationComponent>().SetToggleState(state);
            }
        }
    }

    private void SetFooterState(bool state)
    {
        // Both footer objects must be assigned; otherwise the event is ignored. True shows the
        // enabled footer and hides the disabled one.
        if (footerDisabled == null || footerEnabled == null)
            return;

        if (!state)
        {
            footerDisabled.SetActive(true);
            footerEnabled.SetActive(false);
        }
        else
        {
            footerDisabled.SetActive(false);
            footerEnabled.SetActive(true);
        }
    }
}
