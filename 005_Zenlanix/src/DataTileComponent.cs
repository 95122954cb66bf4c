/*
 * Drives one data tile that shows the value, unit, localized name and optional polarity of its
 * ShotParameter. The tile can also mark itself as the active tile of its parent shot tree. Zenject
 * injects the save library and data facade, and Awake subscribes to footer, target-distance,
 * unit-system and language events that OnDestroy removes again. SetDataTileText writes the texts
 * and then calls EnterState. When the tile is activated, EnterState disables sibling tiles through
 * the parent, raises OnSetShotTreeParameterEvent, and refreshes the lock overlay. The average and
 * deviation footer is shown or hidden from the saved DataTileConfig by tweening the container
 * height and text positions.
 */
using UnityEngine;
using TMPro;
using Zenlanix.UnitDisplay;
using Zenlanix.EventSystem;
using DataSystem;
using Sigtrap.Relays;
using Zenlanix.Extensions;
using Zenlanix.PLM.Features;
using Zenlanix.Tools;
using Zenlanix.Saving;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using UnityEngine.Serialization;
using Zenject;
using DG.Tweening;

public class DataTileComponent : MonoBehaviour
{
    /// <summary>
    /// Whether this is the selected tile; EnterState only broadcasts the parameter and disables
    /// sibling tiles while this is true.
    /// </summary>
    [SerializeField] public bool Activated;
    public ShotParameter shotParameter;
    [SerializeField] 
    private ParameterOrigin parameterOrigin;
    /// <summary>
    /// Set in SetDataTileText to the stat name plus the tile suffix, so "Carry" becomes
    /// "CarryTile".
    /// </summary>
    private string dataTileName;
    [SerializeField] 
    private TMP_Text statText;
    [SerializeField] 
    private TMP_Text statUnitText;
    [SerializeField] 
    private TMP_Text statNameText;
    [SerializeField] 
    private TMP_Text polarityText;
    [SerializeField]
    private LockableUiComponent lockableUI;
    [SerializeField]
    private TileTextColorController colorController;
    /// <summary>
    /// When set, OnEnable fills the value text from the active shot instead of waiting for
    /// SetDataTileText.
    /// </summary>
    [SerializeField]
    private bool _isAverageParameter;

    [Header("Footer Fields")]
    [SerializeField]
    private Image _topFooterLine;
    [SerializeField]
    private Image _bottomFooterLine;
    [SerializeField]
    private TMP_Text textAverage;
    [SerializeField]
    private TMP_Text textStandardDev;
    /// <summary>
    /// When true, SetFooterVisibility returns at once, so the footer neither animates nor changes
    /// visibility.
    /// </summary>
    [SerializeField] 
    private bool doNotRepositionText;

    // used to reposition text vertically with the rest of
    // the footer components of the tile
    [SerializeField] 
    private List<TransformFooterStateComponent> transformFooterStateComponents;

    public string StatUnit { get; set; }
    public string StatName { get; set; }

    /// <summary>
    /// Key of the saved DataTileConfigDataModel that HandleOnIsDisplayAverageToggled reads to
    /// decide footer visibility.
    /// </summary>
    [SerializeField]
    private string dataTileConfigDataModelGuid;
    private SaveLibrary _saveLibrary;
    [SerializeField]
    private HoverStateComponent _hoverStateComponent;
    [SerializeField]
    private GameObject _headerPanel;
    [SerializeField]
    private RectTransform _bottomContainer;
    [SerializeField]
    private RectTransform _statUnitTextRectTransform;
    [SerializeField]
    private RectTransform _statValueTextRectTransform;
    
    private const string TileSignature = "Tile";
    /// <summary>
    /// Tiles with this stat name get values containing a decimal point rounded to whole numbers in
    /// SetDataTileText.
    /// </summary>
    private const string RoundedDataTileName = "Target Distance";
    private const float AnimationDuration = .5f;
    /// <summary>
    /// The bottom container tweens to height 48 when the footer shows and to 0 when it hides; the
    /// unit and value texts move between their paired Y positions over the same 0.5 seconds.
    /// </summary>
    private const float BottomContainerAnimationStartPosition = 48f;
    private const float BottomContainerAnimationEndPosition = 0f;
    private const float UnitsAnimationStartPosition = -59f;
    private const float UnitsAnimationEndPosition = -100f;
    private const float ValueAnimationStartPosition = -15f;
    private const float ValueAnimationEndPosition = -38f;
    
    private DataSystemFacade _dataSystemFacade;
    
    /// <summary>
    /// Called by Zenject; _dataSystemFacade must be injected before OnEnable reads it in
    /// SetAverageParamTile.
    /// </summary>
    [Inject]
    private void Constructor(SaveLibrary saveLibrary, DataSystemFacade dataSystemFacade) {
        _saveLibrary = saveLibrary;
        _dataSystemFacade = dataSystemFacade;
    }
    
    private void OnEnable()
    {
        // A tile without a parameter hides itself, and SetAverageParamTile still runs afterwards
        // in the same call.
        if (shotParameter == ShotParameter.None)
        {
            gameObject.SetActive(false);
        }
        SetAverageParamTile();
    }

    private void Awake()
    {
        // Both the target-distance int event and the unit-system change end in
        // HandleUnitSystemChange, because the UnitSystem overload forwards to the int overload.
        EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().simpleEvent += HandleOnIsDisplayAverageToggled;
        EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().intEvent += HandleUnitSystemChange;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleUnitSystemChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;

        // The hover component is optional; when it is present, pointer enter and exit show and
        // hide the header panel.
        if (_hoverStateComponent != null)
        {
            _hoverStateComponent.GetOnPointerEnterEvent().AddListener(OnPointerEnter);
            _hoverStateComponent.GetOnPointerExitEvent().AddListener(OnPointerExit);
        }

        InitLockableUI();
    }

    /// <summary>
    /// Removes every handler added in Awake so the shared event sources stop calling into a
    /// destroyed tile.
    /// </summary>
    private void OnDestroy() {
        EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().simpleEvent -= HandleOnIsDisplayAverageToggled;
        EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().intEvent -= HandleUnitSystemChange;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleUnitSystemChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;

        if (_hoverStateComponent != null)
        {
            _hoverStateComponent.GetOnPointerEnterEvent().RemoveListener(OnPointerEnter);
            _hoverStateComponent.GetOnPointerExitEvent().RemoveListener(OnPointerExit);
        }
    }

    private void Start()
    {
        // Applies the saved footer setting once, then writes the localized parameter name; the
        // TextSwapComponent receives the untranslated name as its default.
        HandleOnIsDisplayAverageToggled();
        statNameText.text = LanguageProcessor.GetString(ServiceLocator.Instance.ViewDataFactory.
            GetDisplayInfo(shotParameter).Name);

        if (statNameText.TryGetComponent(out TextSwapComponent textSwapComponent)){
            textSwapComponent.SetDefaultText(ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParameter).Name);
        }
    }

    public void SetDataTileText(string stat, string statUnit, string statName, string currentLanguage, int act = -1)
    {
        StatUnit = statUnit;
        StatName = statName;
        var newStat = stat;

        // Example: on the rounded tile, "12.6" is parsed, rounded to 13 and formatted again; "-"
        // and values without a dot are kept as given.
        if (statName == RoundedDataTileName && stat != "-" && stat.Contains("."))
        {
            newStat = ExtensionMethods.ConvertNumericValueToString((int)Math.Round(ExtensionMethods.ConvertStringToFloat(stat)));
        }

        if (statText != null)
        {
            var charArray = newStat.ToCharArray();
            // With a polarity label the text is split on spaces, so "12.3 L" puts "12.3" in the
            // value and "L" in the polarity text, while a single token hides the polarity text;
            // only the first two parts are used.
            if (polarityText != null)
            {
                string[] values = newStat.Split(" ");
                if (values.Length > 1)
                {
                    var value = values[0];
                    var polarity = values[1];
                    charArray = value.ToCharArray();
                    polarityText.gameObject.SetActive(true);
                    polarityText.text = polarity;
                }
                else
                {
                    polarityText.gameObject.SetActive(false);
                }
            }
            statText.text = charArray.ArrayToString().Trim();
        }

        if (statUnitText != null)
        {
            statUnitText.text = LanguageProcessor.GetString(statUnit);
        }

        if (statNameText != null)
        {
            // The shown name comes from the parameter's display info, not from the statName
            // argument.
            statNameText.text = LanguageProcessor.GetString(ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParameter).Name);
        }

        // act selects activation: 0 clears it, 1 sets it, and any other value, including the
        // default -1, keeps the current state.
        if (act == 0)
        {
            Activated = false;
        }
        else if (act == 1)
        {
            Activated = true;
        }
        
        dataTileName = statName + TileSignature;
        // Passing true lets an activated tile deactivate its siblings.
        EnterState(true);
    }
   
    public void HandleOnIsDisplayAverageToggled()
    {
        // If nothing is stored under the GUID the cast yields null and the footer is left as it
        // is.
        var currentDataTileConfigDataModel = (ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(dataTileConfigDataModelGuid) as DataTileConfigDataModel);
        
        if(currentDataTileConfigDataModel)
        {
            var currentDataTileConfig = currentDataTileConfigDataModel.GetConfig() as DataTileConfig;
            SetFooterVisibility(currentDataTileConfig.isDisplayAverageAndAccuracyOn);
        }
    }

    /// <summary>
    /// Only switches the text colors; the activation flag and the lock state are untouched.
    /// </summary>
    public void SetToggleUIState(bool state)
    {
        if (colorController)
        {
            if (!state)
            {
                colorController.SetDisabled();
            }
            else
            {
                colorController.SetEnabled();
            }
        }
    }

    public void SetFooterVisibility(bool isVisible)
    {
        if(doNotRepositionText)
        {
            return;
        }

        // always make visible before animation
        // to fade in text
        if(isVisible)
        {
            SetVisible(true);
        }

        if (_bottomContainer != null)
        {
            // Hiding works the other way round: the elements stay visible while the container
            // shrinks and are switched off in OnComplete. The text tweens run only when a bottom
            // container is assigned, and then both text RectTransforms must be set.
            _bottomContainer.DOSizeDelta(new Vector2(_bottomContainer.sizeDelta.x, isVisible ? BottomContainerAnimationStartPosition : BottomContainerAnimationEndPosition), AnimationDuration)
                .OnComplete(() => SetVisible(isVisible));

            _statUnitTextRectTransform.DOAnchorPosY(isVisible ? UnitsAnimationStartPosition : UnitsAnimationEndPosition, AnimationDuration);
            _statValueTextRectTransform.DOAnchorPosY(isVisible ? ValueAnimationStartPosition : ValueAnimationEndPosition, AnimationDuration);
        }
    }

    /// <summary>
    /// The lines are recolored only when both are assigned; each text is set on its own when it is
    /// present.
    /// </summary>
    public void SetFooter(Color color, string average, string standardDev)
    {
        if (_topFooterLine != null && _bottomFooterLine != null)
        {
            _topFooterLine.color = color;
            _bottomFooterLine.color = color;
        }

        if (textAverage)
        {
            textAverage.text = average;
        }

        if (textStandardDev)
        {
            textStandardDev.text = standardDev;
        }
    }

    /// <summary>
    /// Clears activation and refreshes the lock state; with Activated false, EnterState neither
    /// raises the parameter event nor touches sibling tiles.
    /// </summary>
    public void DisableTile()
    {
        Activated = false;
        EnterState();
    }

    /// <summary>
    /// Activates without disabling sibling tiles, but still raises OnSetShotTreeParameterEvent with
    /// this tile's parameter.
    /// </summary>
    public void EnableTile()
    {
        Activated = true;
        EnterState(false);
    }

    public ShotParameter MyParameter()
    {
        return shotParameter;
    }

    public ParameterOrigin OriginParameter()
    {
        return parameterOrigin;
    }

    /// <summary>
    /// Only stores the parameter; the texts update on the next SetDataTileText, and the lock
    /// feature type and unlock level stay as InitLockableUI set them in Awake.
    /// </summary>
    public void SetMyParameter(ShotParameter param)
    {
        shotParameter = param;

    }

    public void SetMyParameter(ParameterOrigin param)
    {
        parameterOrigin = param;
    }

    public void SetState(bool active)
    {
        Activated = active;
        EnterState();
    }

    public void SetMyText(string text)
    {
        // Inserts a space at camel-case boundaries: before an uppercase letter that starts a
        // capitalized word after another capital, before any capital that follows a non-capital,
        // and after a letter that is followed by a non-letter. For example, "HTMLParser2" becomes
        // "HTML Parser 2".
        var regex = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])",
            RegexOptions.IgnorePatternWhitespace);

        statNameText.text = regex.Replace(text, " ");
        
    }

    /// <summary>
    /// When the tile is activated and disableOther is true, a ShotTreeConfigDataModelComponent must
    /// exist among the parents, because the lookup result is used without a check. The lock state
    /// is refreshed on every call, whether the tile is activated or not.
    /// </summary>
    private void EnterState(bool disableOther = true)
    {
        if (Activated)
        {
            if (disableOther) {GetComponentInParent<ShotTreeConfigDataModelComponent>().DisableAllTiles(this);}
            EventManager.Instance.InvokeInt<OnSetShotTreeParameterEvent>((int)shotParameter);
        }

        if (lockableUI != null)
        {
            if (ServiceLocator.Instance.ViewDataFactory.ParameterIsLocked(shotParameter))
            {
                lockableUI.Lock();
            }
            else
            {
                lockableUI.Unlock();
            }
        }
    }

    /// <summary>
    /// Runs from Awake, so the feature type and unlock level come from the parameter assigned at
    /// that point; Initialize runs after the feature type is set and before the unlock level is
    /// set.
    /// </summary>
    private void InitLockableUI()
    {
        if (lockableUI != null)
        {
            FeatureType featureType = ServiceLocator.Instance.ViewDataFactory.ParameterFeatureType(shotParameter);
            lockableUI.SetFeatureType(featureType);
            lockableUI.Initialize();
            
            SubscriptionLevel unlockLevel = ServiceLocator.Instance.ViewDataFactory.ParameterLockLevel(shotParameter);
            lockableUI.SetUnlockLevel(unlockLevel);
        }
    }

    private string RemoveDecimalFromNumericString(string value)
    {
        if (value.Contains("."))
        {
            var index = value.IndexOf(".");
            return value.Substring(0, index);
        }

        return value;
    }

    /// <summary>
    /// Only for average tiles: shows the active shot's display value for this parameter, or "-"
    /// when there is no active shot; a shot with no data for the parameter leaves the text
    /// unchanged.
    /// </summary>
    private void SetAverageParamTile() {
        if(_isAverageParameter) {
            var activeShot = _dataSystemFacade.GetActiveShot();
            if(activeShot != null) {
                var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(activeShot, shotParameter);
                if(dataInfo != null)  {
                    statText.text = dataInfo.DisplayValue();
                }
            } else {
                statText.text = "-";
            }
        }
    }
    
    /// <summary>
    /// The unit system argument is ignored; the int overload reads the selected distance units
    /// itself.
    /// </summary>
    private void HandleUnitSystemChange(UnitSystem system)
    {
        HandleUnitSystemChange(0);
    }
    
    private void HandleUnitSystemChange(int unitIndex)
    {
        var serviceLocator = ServiceLocator.Instance;
        
        // Only the hit target distance tile reacts, and only with imperial distance units and a
        // target mode manager present. The target distance is converted, rounded to a whole number
        // and pushed through SetDataTileText, which also runs EnterState again.
        if (shotParameter == ShotParameter.HitTargetDistance && serviceLocator.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial 
            && serviceLocator.TargetModeManager != null)
        {
            var targetDistance = ServiceLocator.Instance.TargetModeManager.TargetData.targetDistance;
            var viewDataFactory = serviceLocator.ViewDataFactory;
            var displayInfo = viewDataFactory.GetDisplayInfo(shotParameter);
            var converted = Mathf.Round(viewDataFactory.ConvertShotParameterValue(shotParameter, targetDistance));
            SetDataTileText(converted.ToString(), displayInfo.Unit, displayInfo.Name, serviceLocator.LangugageDataModel.SelectedLanguage);
        }
    }
    
    /// <summary>
    /// Only the name text is localized again; the value and unit keep their text until the next
    /// SetDataTileText.
    /// </summary>
    private void RespondToLanguageChange(string language)
    {
        statNameText.text = LanguageProcessor.GetString(ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParameter).Name);
    }

    private void OnPointerEnter() {
        _headerPanel.SetActive(true);
    }
    
    private void OnPointerExit() {
        _headerPanel.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the average and deviation texts and the top line, then passes the state to
    /// each footer transform component, skipping null entries in the list.
    /// </summary>
    private void SetVisible(bool isVisible)
    {
        textAverage?.gameObject.SetActive(isVisible);
        textStandardDev?.gameObject.SetActive(isVisible);
        _topFooterLine?.gameObject.SetActive(isVisible);

        for (int i = 0; i < transformFooterStateComponents.Count; i++)
        {
            transformFooterStateComponents[i]?.SetFooterVisibility(isVisible);
        }
    }
}
