/*
 * Drives a two-column ball picker. The player picks a current ball group and a ball within it,
 * then a normalize-to group and a ball within that, and each change is published as a
 * NormalizationDataModel. Setup must run first: it wires the toggle and aggregator subscriptions
 * and splits the facade's balls into per-group lists. Group toggles go through OnSelectBallType or
 * OnSelectNormalizeToBallType, which recompute group ids, publish, and rebuild both item columns
 * in OnNormalizationToggleChanged. Spawned items report picks back through two subjects into
 * OnBallSelected and OnNormalizeSelected, and selected ids and groups live in shared fields that
 * most published models copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.BallNormalization;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Extensions;
using Zenlanix.Global.Settings;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BallsPanelController : InjectableMonoBehaviour, OnNormalizationDataChanged, INormalizationToggleAction
{
    [SerializeField] private ToggleGroup _currentBallToggleGroup;
    [SerializeField] private ToggleGroup _normalizedBallToggleGroup;
    [SerializeField] private Toggle _currentPremiumToggle;
    [SerializeField] private Toggle _currentLimitedFlightToggle;
    [SerializeField] private Toggle _currentRrangeToggle;
    [SerializeField] private Toggle _normalizedPremiumToggle;
    [SerializeField] private Toggle _normalizedDistanceToggle;
    [SerializeField] private Toggle _normalizationToggle;
    [SerializeField] private GameObject _normalizationToggleContainer;
    [SerializeField] private GameObject _currentBallScrollContainer;
    [SerializeField] private GameObject _normalizeToBallScrollContainer;
    [SerializeField] private Transform _currentBallContainerContent;
    [SerializeField] private Transform _normalizedBallContainerContent;
    [SerializeField] private Graphic _normalizationToggleSliderCircle;
    [SerializeField] private Graphic _normalizationToggleSliderBackground;

    private IOpenClubsAndTagsPanelActionHandler _openClubsAndTagsPanel;
    private ClubsAndTagsSelectionMenuDataAggregator _dataAggregator;
    private IClubsAndTagsSelectionMenuColorsDataSource _colorDataSource;

    [SerializeField] private BallSelectionController _ballSelectionPrefab;

    /// <summary>
    /// Items spawned for the current-ball column. Each rebuild clears and refills this list, and it
    /// is handed to each item as its sibling list.
    /// </summary>
    private List<BallSelectionController> _ballSelections = new List<BallSelectionController>();
    /// <summary>
    /// Items spawned for the normalize-to column, managed the same way as _ballSelections.
    /// </summary>
    private List<BallSelectionController> _ballNormalization = new List<BallSelectionController>();

    [Header("Colors")]
    [SerializeField] private BallMenuItemHolder _ballMenuItemHolder;

    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;
    /// <summary>
    /// A BehaviorSubject starts with an empty model and replays the latest model to each new
    /// subscriber, so late listeners still receive the current selection.
    /// </summary>
    private BehaviorSubject<NormalizationDataModel> _onNormalizationDataChangedSubject = new BehaviorSubject<NormalizationDataModel>(new NormalizationDataModel());

    private const int NumberOfDummyBalls = 3;
    /// <summary>
    /// Ball ids hold a BallType, with -1 meaning no selection. When a column is rebuilt, the stored
    /// id is compared with each item's BallType to mark the chosen one.
    /// </summary>
    private int _selectedBallId = -1;
    private int _normalizedToBallId = -1;

    /// <summary>
    /// Group ids hold a BallGroup value cast to int, or -1 when no group is chosen, as produced by
    /// the two Convert methods.
    /// </summary>
    private int _selectedBallGroupId = -1;
    private int _normalizedToBallGroupId = -1;

    private CurrentBallNormalizationlGroup _selectedBallNormalizationGroup;
    private NormalizeToBallType _normalizeToBallType;

    /// <summary>
    /// These subjects are passed into every spawned item, which pushes its BallType into one of
    /// them when picked. Setup routes them to OnBallSelected and OnNormalizeSelected.
    /// </summary>
    private Subject<int> _onBallSelected = new Subject<int>();
    private Subject<int> _onSetNormalizeToBallSelected = new Subject<int>();
    private Subject<bool> _onChangeNormalizationToggleSubject = new Subject<bool>(); 

    // Data Stuctures
    private List<Ball> _premiumRangeBalls;
    private List<Ball> _rangeBalls;
    private List<Ball> _limitedFlightBalls;
    private List<Ball> _premiumBalls;
    private List<Ball> _distanceBalls;
    [Inject] private BallNormalizationFactorFacade _ballNormalizationFactorFacade;

    public IObservable<NormalizationDataModel> OnNormalizationDataChangeObservable => _onNormalizationDataChangedSubject.AsObservable();
    private IObservable<int> _onBallSelectedChangeObservable => _onBallSelected.AsObservable();
    private IObservable<int> _onSetNormalizeToBallSelectedChangeObservable => _onSetNormalizeToBallSelected.AsObservable();
    public IObservable<bool> OnChangeNormalizationToggleObservable => _onChangeNormalizationToggleSubject.AsObservable();
    public bool IsNormalizedToggleChecked => _normalizationToggle.isOn;

    /// <summary>
    /// Each time the panel is enabled, group toggles are unticked silently and the columns are
    /// rebuilt from the stored fields. Rebuilding a non-None group reads the ball lists that Setup
    /// fills.
    /// </summary>
    private void OnEnable()
    {
        SetCurrentBallsTogglesState();
    }

    public void Setup(IOpenClubsAndTagsPanelActionHandler openClubsAndTagsPanel, IClubsAndTagsSelectionMenuColorsDataSource colorDataSource, ClubsAndTagsSelectionMenuDataAggregator dataAggregator)
    {
        _openClubsAndTagsPanel = openClubsAndTagsPanel;
        _dataAggregator = dataAggregator;
        // Aggregator pushes let a shot group's saved selection overwrite the panel state.
        // AddTo(this) disposes each subscription when this component's object is destroyed.
        _dataAggregator.OnUpdateBallsObservable.Subscribe(SetNormalizationDataFromSelectedShotGroup).AddTo(this);

        _colorDataSource = colorDataSource;
        colorDataSource.OnColorSettingsChangeObservable.Subscribe(SetColors).AddTo(this);

        // Ball Data Filtering
        List<Ball> baseAllBalls = _ballNormalizationFactorFacade.GetAllNonNormalizationBalls();
        _premiumRangeBalls = new List<Ball>();
        _premiumRangeBalls.AddRange(baseAllBalls.Where(x => x.BallGroup == BallGroup.PremiumRange));

        _rangeBalls = new List<Ball>();
        _rangeBalls.AddRange(baseAllBalls.Where(x => x.BallGroup == BallGroup.Range));

        _limitedFlightBalls = new List<Ball>();
        _limitedFlightBalls.AddRange(baseAllBalls.Where(x => x.BallGroup == BallGroup.LimitedFlight));

        List<Ball> baseAllNormalizedBalls = _ballNormalizationFactorFacade.GetAllNormalizationBalls();
        _premiumBalls = new List<Ball>();
        _premiumBalls.AddRange(baseAllNormalizedBalls.Where(x => x.BallGroup == BallGroup.GreenPremium));

        _distanceBalls = new List<Ball>();
        _distanceBalls.AddRange(baseAllNormalizedBalls.Where(x => x.BallGroup == BallGroup.Distance));

        // List Selection

        _currentPremiumToggle.OnValueChangedAsObservable().Subscribe(x => OnSelectBallType(x ? CurrentBallNormalizationlGroup.PremiumRange : CurrentBallNormalizationlGroup.None)).AddTo(this);
        _currentLimitedFlightToggle.OnValueChangedAsObservable().Subscribe(x => OnSelectBallType(x ? CurrentBallNormalizationlGroup.LimitedFlight : CurrentBallNormalizationlGroup.None)).AddTo(this);
        _currentRrangeToggle.OnValueChangedAsObservable().Subscribe(x => OnSelectBallType(x ? CurrentBallNormalizationlGroup.Range : CurrentBallNormalizationlGroup.None)).AddTo(this);

        _normalizedPremiumToggle.OnValueChangedAsObservable().Subscribe(x => OnSelectNormalizeToBallType(x ? NormalizeToBallType.Premium : NormalizeToBallType.None)).AddTo(this);
        _normalizedDistanceToggle.OnValueChangedAsObservable().Subscribe(x => OnSelectNormalizeToBallType(x ? NormalizeToBallType.Distance : NormalizeToBallType.None)).AddTo(this);

        // The master normalization switch only recolours its slider and republishes its state; it
        // leaves the ball columns alone.
        _normalizationToggle.OnValueChangedAsObservable().Subscribe(OnDisplayNormalization).AddTo(this);

        _onBallSelectedChangeObservable.Subscribe(OnBallSelected).AddTo(this);
        _onSetNormalizeToBallSelectedChangeObservable.Subscribe(OnNormalizeSelected).AddTo(this);
    }

    /// <summary>
    /// Group ids are recomputed before publishing so the model carries the new group, and the
    /// rebuild reads _selectedBallId to mark the chosen item. When the group becomes None, the
    /// model already reports -1, the rebuild resets the stored id, and OnBallSelected(-1) publishes
    /// a second model with it.
    /// </summary>
    private void OnSelectBallType(CurrentBallNormalizationlGroup group, bool setDefaults = true)
    {
        _selectedBallNormalizationGroup = group;
        _selectedBallGroupId = ConvertUICurrentBallValuesToNormalized(_selectedBallNormalizationGroup);
        _normalizedToBallGroupId = ConvertUINormalizedBallValuesToNormalized(_normalizeToBallType);

        _ballMenuItemHolder.SetColorsForSelectedTab(_colorSettings, group);

        var normalizationDataModel = new NormalizationDataModel()
        {
            selectedCurrentBallId = group == CurrentBallNormalizationlGroup.None ? -1 : _selectedBallId,
            selectedNormalizeToBallId = _normalizedToBallId,
            selectedCurrentBallGroupId = _selectedBallGroupId,
            selectedNormalizeToBallGroupId = _normalizedToBallGroupId,
        };

        DispatchNormalizationDataUpdate(normalizationDataModel);
        OnNormalizationToggleChanged();

        if (group == CurrentBallNormalizationlGroup.None)
        {
            OnBallSelected(-1);
        }
    }

    /// <summary>
    /// Counterpart of OnSelectBallType for the normalize-to column. It also recomputes the current
    /// group id, so the published model reflects both columns.
    /// </summary>
    private void OnSelectNormalizeToBallType(NormalizeToBallType type, bool setDefaults = true)
    {
        _normalizeToBallType = type;

        _ballMenuItemHolder.SetColorsToNormalizedToTab(_colorSettings, type);

        _selectedBallGroupId = ConvertUICurrentBallValuesToNormalized(_selectedBallNormalizationGroup);
        _normalizedToBallGroupId = ConvertUINormalizedBallValuesToNormalized(_normalizeToBallType);

        var normalizationDataModel = new NormalizationDataModel()
        {
            selectedCurrentBallId = _selectedBallId,
            selectedNormalizeToBallId = type == NormalizeToBallType.None ? -1 : _normalizedToBallId,
            selectedCurrentBallGroupId = _selectedBallGroupId,
            selectedNormalizeToBallGroupId = _normalizedToBallGroupId,
        };

        DispatchNormalizationDataUpdate(normalizationDataModel);
        OnNormalizationToggleChanged();

        if (type == NormalizeToBallType.None)
        {
            OnNormalizeSelected(-1);
        }
    }

    /// <summary>
    /// Temp function for converting ball group values to what normalization expects
    /// </summary>
    private int ConvertUICurrentBallValuesToNormalized(CurrentBallNormalizationlGroup group)
    {
        // Example: LimitedFlight yields (int)BallGroup.LimitedFlight, while None and any unlisted
        // value yield -1, the panel's marker for no group.
        switch (group)
        {
            case CurrentBallNormalizationlGroup.PremiumRange:
                return (int)BallGroup.PremiumRange;
            case CurrentBallNormalizationlGroup.Range:
                return (int)BallGroup.Range;
            case CurrentBallNormalizationlGroup.LimitedFlight:
                return (int)BallGroup.LimitedFlight;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Temp function for converting normalize to values to what normalization expects
    /// </summary>
    private int ConvertUINormalizedBallValuesToNormalized(NormalizeToBallType type)
    {
        // Premium maps to BallGroup.GreenPremium, the same group Setup uses to fill the premium
        // normalize-to list; None gives -1.
        switch (type)
        {
            case NormalizeToBallType.Premium:
                return (int)BallGroup.GreenPremium;
            case NormalizeToBallType.Distance:
                return (int)BallGroup.Distance;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Called by current-column items through _onBallSelected, and directly with -1 on deselection.
    /// The group ids are reused as last computed rather than recalculated here.
    /// </summary>
    private void OnBallSelected(int ballId)
    {
        _selectedBallId = ballId;

        var normalizationDataModel = new NormalizationDataModel()
        {
            selectedCurrentBallId = _selectedBallId,
            selectedNormalizeToBallId = _normalizedToBallId,
            selectedCurrentBallGroupId = _selectedBallGroupId,
            selectedNormalizeToBallGroupId = _normalizedToBallGroupId,
        };

        DispatchNormalizationDataUpdate(normalizationDataModel);
    }

    /// <summary>
    /// Called by normalize-to items through _onSetNormalizeToBallSelected, and directly with -1
    /// when that column's group is cleared.
    /// </summary>
    private void OnNormalizeSelected(int ballId)
    {
        _normalizedToBallId = ballId;

        var normalizationDataModel = new NormalizationDataModel()
        {
            selectedCurrentBallId = _selectedBallId,
            selectedNormalizeToBallId = _normalizedToBallId,
            selectedCurrentBallGroupId = _selectedBallGroupId,
            selectedNormalizeToBallGroupId = _normalizedToBallGroupId,
        };

        DispatchNormalizationDataUpdate(normalizationDataModel);
    }

    /// <summary>
    /// A null settings push is ignored, keeping the last colours. Tab colours come from the live
    /// toggle states, not from the stored group fields.
    /// </summary>
    private void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        if (colorSettings == null)
        {
            return;
        }

        _colorSettings = colorSettings;
        _ballMenuItemHolder.SetColors(_colorSettings);
        _ballMenuItemHolder.SetColorsForSelectedTab(_colorSettings, GetSelectedBallType());
        _ballMenuItemHolder.SetColorsToNormalizedToTab(_colorSettings, GetNormalizedToBallType());
    }

    /// <summary>
    /// Applies a saved selection. Ids are stored before any toggle changes, because ticking a
    /// toggle runs OnSelectBallType or OnSelectNormalizeToBallType, whose rebuild marks the item
    /// that matches the stored id.
    /// </summary>
    private void SetNormalizationDataFromSelectedShotGroup(NormalizationDataModel normalizationData)
    {
        if (normalizationData == null)
        {
            return;
        }

        _selectedBallId = normalizationData.selectedCurrentBallId;
        _normalizedToBallId = normalizationData.selectedNormalizeToBallId;

        _selectedBallGroupId = normalizationData.selectedCurrentBallGroupId;
        _normalizedToBallGroupId = normalizationData.selectedNormalizeToBallGroupId;

        // The other toggles are cleared with SetIsOnWithoutNotify so they raise no None event, and
        // only the isOn assignment notifies, which publishes and rebuilds. Unity's Toggle raises
        // nothing when the value is unchanged, so an already-ticked toggle causes no rebuild. A
        // group id that matches no case leaves the toggles as they are.
        switch (_selectedBallGroupId)
        {
            case (int)BallGroup.PremiumRange: // Premium
                _currentLimitedFlightToggle.SetIsOnWithoutNotify(false);
                _currentRrangeToggle.SetIsOnWithoutNotify(false);
                _selectedBallNormalizationGroup = CurrentBallNormalizationlGroup.PremiumRange;
                _currentPremiumToggle.isOn = true;
                break;
            case (int)BallGroup.LimitedFlight: // Limited Flight
                _currentPremiumToggle.SetIsOnWithoutNotify(false);
                _currentRrangeToggle.SetIsOnWithoutNotify(false);
                _selectedBallNormalizationGroup = CurrentBallNormalizationlGroup.LimitedFlight;
                _currentLimitedFlightToggle.isOn = true;
                break;
            case (int)BallGroup.Range: // Range
                _currentPremiumToggle.SetIsOnWithoutNotify(false);
                _currentLimitedFlightToggle.SetIsOnWithoutNotify(false);
                _selectedBallNormalizationGroup = CurrentBallNormalizationlGroup.Range;
                _currentRrangeToggle.isOn = true;
                break;
            // The -1 case never reaches OnSelectBallType, so the column is emptied and hidden here
            // without publishing.
            case -1: // Default - Off
                _currentPremiumToggle.SetIsOnWithoutNotify(false);
                _currentLimitedFlightToggle.SetIsOnWithoutNotify(false);
                _currentRrangeToggle.SetIsOnWithoutNotify(false);

                _selectedBallNormalizationGroup = CurrentBallNormalizationlGroup.None;
                ClearCurrentBallData();
                _currentBallScrollContainer.SetActive(false);
                break;
        }

        switch (_normalizedToBallGroupId)
        {
            case (int)BallGroup.GreenPremium: // Premium
                _normalizedDistanceToggle.SetIsOnWithoutNotify(false);
                _normalizeToBallType = NormalizeToBallType.Premium; 
                _normalizedPremiumToggle.isOn = true;
                break;
            case (int)BallGroup.Distance: // Distance
                _normalizedPremiumToggle.SetIsOnWithoutNotify(false);
                _normalizeToBallType = NormalizeToBallType.Distance;
                _normalizedDistanceToggle.isOn = true;
                break;
            // As with the current column, clearing here hides and empties the normalize-to items
            // without publishing a model.
            case -1: // Off
                _normalizedPremiumToggle.SetIsOnWithoutNotify(false);
                _normalizedDistanceToggle.SetIsOnWithoutNotify(false);
                _normalizeToBallScrollContainer.SetActive(false);
                _normalizeToBallType = NormalizeToBallType.None;
                ClearNormalizeToBallData();
                break;
        }

        // Recolours the tabs from the toggle states just set; this does nothing until colour
        // settings have arrived.
        SetColors(_colorSettings);
    }

    /// <summary>
    /// Looks up a ball by BallType in either the normalization or the non-normalization set. It
    /// returns the first match, or null when no ball has that id.
    /// </summary>
    private Ball? GetTypeById(int id, bool isNormalized)
    {
        List<Ball> baseAllBalls = isNormalized ? _ballNormalizationFactorFacade.GetAllNormalizationBalls() : _ballNormalizationFactorFacade.GetAllNonNormalizationBalls();
        if (baseAllBalls.Any(x => x.BallType == id))
        {
            return baseAllBalls.FirstOrDefault(x => x.BallType == id);
        }
        return null;
    }

    /// <summary>
    /// Toggles are checked in a fixed order, so if several are on, the first of PremiumRange,
    /// LimitedFlight and Range wins; if none is on, the result is None.
    /// </summary>
    private CurrentBallNormalizationlGroup GetSelectedBallType()
    {
        if (_currentPremiumToggle.isOn)
        {
            return CurrentBallNormalizationlGroup.PremiumRange;
        }
        else if (_currentLimitedFlightToggle.isOn)
        {
            return CurrentBallNormalizationlGroup.LimitedFlight;
        }
        else if (_currentRrangeToggle.isOn)
        {
            return CurrentBallNormalizationlGroup.Range;
        }
        else
        {
            return CurrentBallNormalizationlGroup.None;
        }
    }

    private NormalizeToBallType GetNormalizedToBallType()
    {
        if (_normalizedPremiumToggle.isOn)
        {
            return NormalizeToBallType.Premium;
        }
        else if (_normalizedDistanceToggle.isOn)
        {
            return NormalizeToBallType.Distance;
        }
        else
        {
            return NormalizeToBallType.None;
        }
    }


    /// <summary>
    /// Temp behaviors for balls data
    /// </summary>
    private void SetCurrentBallsTogglesState()
    {
        // Toggles are turned off silently so no None events fire. The stored group fields are left
        // untouched, so the rebuild below still uses them.
        Toggle activeCurrentBallToggle = _currentBallToggleGroup.GetFirstActiveToggle();
        if (activeCurrentBallToggle != null)
        {
            activeCurrentBallToggle.SetIsOnWithoutNotify(false);
        }

        Toggle activeNormalizeBallToggle = _normalizedBallToggleGroup.GetFirstActiveToggle();
        if (activeNormalizeBallToggle != null)
        {
            activeNormalizeBallToggle.SetIsOnWithoutNotify(false);
        }

        OnNormalizationToggleChanged();

        // This model sets only the two ball ids; its group ids keep whatever values
        // NormalizationDataModel starts with.
        DispatchNormalizationDataUpdate(new NormalizationDataModel() { selectedCurrentBallId = _selectedBallId, selectedNormalizeToBallId = _normalizedToBallId });

        // Has no effect until Setup's colour subscription has delivered settings.
        SetColors(_colorSettings);
    }

    /// <summary>
    /// State management
    /// </summary>
    private void OnDisplayNormalization(bool isOn)
    {
        // Runs only from the master switch's value-change subscription; the slider is recoloured
        // before listeners receive the new state.
        UpdateNormalizationToggleColors();
        _onChangeNormalizationToggleSubject?.OnNext(isOn);
    }

    #region Subject Diaptcher

    /// <summary>
    /// Subject and Data Dispatcher
    /// </summary>
    private void DispatchNormalizationDataUpdate(NormalizationDataModel model)
    {
        _onNormalizationDataChangedSubject?.OnNext(model);
    }
    #endregion

    #region Toggle Event Functions

    /// <summary>
    /// Temp logic for render ball groups based on toggle
    /// </summary>
    private void OnNormalizationToggleChanged()
    {
        // Current Balls
        ClearCurrentBallData();
        // Both columns are rebuilt on every call, even when only one group changed, so both
        // selections are redrawn from the stored ids.
        ClearNormalizeToBallData();
        _currentBallScrollContainer.SetActive(_selectedBallNormalizationGroup == CurrentBallNormalizationlGroup.None ? false : true);
        switch (_selectedBallNormalizationGroup)
        {
            case CurrentBallNormalizationlGroup.None:
                // With no group chosen, the stored id is reset so that later models report -1 for
                // this column.
                _selectedBallId = -1;
                break;
            case CurrentBallNormalizationlGroup.PremiumRange:
                SetBallList(_premiumRangeBalls, _currentBallContainerContent, _ballSelections, true, _selectedBallId);
                break;
            case CurrentBallNormalizationlGroup.LimitedFlight:
                SetBallList(_limitedFlightBalls, _currentBallContainerContent, _ballSelections, true, _selectedBallId);
                break;
            case CurrentBallNormalizationlGroup.Range:
                SetBallList(_rangeBalls, _currentBallContainerContent, _ballSelections, true, _selectedBallId);
                break;
            default:
                this.Log("Unknown CurrentBallNormalizationlType Type");
                break;
        }

        // Normalize To
        _normalizeToBallScrollContainer.SetActive(_normalizeToBallType == NormalizeToBallType.None ? false : true);
        switch (_normalizeToBallType)
        {
            case NormalizeToBallType.None:
                // Same reset for the normalize-to column when it has no group.
                _normalizedToBallId = -1;
                break;
            case NormalizeToBallType.Premium:
                SetBallList(_premiumBalls, _normalizedBallContainerContent, _ballNormalization, false, _normalizedToBallId);
                break;
            case NormalizeToBallType.Distance:
                SetBallList(_distanceBalls, _normalizedBallContainerContent, _ballNormalization, false, _normalizedToBallId);
                break;
            default:
                this.Log("Unknown NormalizeToBallType Type");
                break;
        }

        return;
    }



    /// <summary>
    /// GameObject.Destroy is deferred to the end of the frame, so iterating the children while
    /// destroying them stays stable, but the old items still exist until then.
    /// </summary>
    private void ClearCurrentBallData()
    {
        foreach (Transform child in _currentBallContainerContent)
        {
            GameObject.Destroy(child.gameObject);
        }
        _ballSelections.Clear();
    }

    private void ClearNormalizeToBallData()
    {
        foreach (Transform child in _normalizedBallContainerContent)
        {
            GameObject.Destroy(child.gameObject);
        }
        _ballNormalization.Clear();
    }

    /// <summary>
    /// Example: three premium-range balls and a selectedItemId equal to the second ball's BallType
    /// spawn three items, with only the second flagged as selected; -1 flags none.
    /// </summary>
    private void SetBallList(List<Ball> ballsList, Transform parent, List<BallSelectionController> listForItems, bool isCurrent, int selectedItemId)
    {
        for (int i = 0; i < ballsList.Count; i++)
        {
            BallSelectionController ballSelection = Instantiate(_ballSelectionPrefab, parent);
            ballSelection.SetupColors(_colorDataSource);
            ballSelection.SetData(ballsList[i].BallType, _onBallSelected, _onSetNormalizeToBallSelected, isCurrent, ballsList[i].BallType == selectedItemId);
            ballSelection.SetBallName(ballsList[i].Name);
            listForItems.Add(ballSelection);
        }

        // Every item receives the whole list only after all items are added, so each one sees all
        // its siblings. The list was cleared just before, so it holds only this column's new
        // items.
        foreach (BallSelectionController data in listForItems)
        {
            data.SetBallSelectionGroupList(listForItems);
        }
    }

    /// <summary>
    /// Skipped until colour settings exist. It is called only from OnDisplayNormalization, so the
    /// slider is recoloured only when the switch changes.
    /// </summary>
    private void UpdateNormalizationToggleColors()
    {
        if (_colorSettings == null)
        {
            return;
        }

        _normalizationToggleSliderCircle.color = _normalizationToggle.isOn ? _colorSettings.NormalizationSliderButtonOn : _colorSettings.NormalizationSliderButtonOff;
        _normalizationToggleSliderBackground.color = _normalizationToggle.isOn ? _colorSettings.NormalizationSliderBackgroundOn : _colorSettings.NormalizationSliderBackgroundOff;
    }
    #endregion
}
