/*
 * Shows one value per configured tile for the latest shot, with a footer giving the shot group's
 * average and standard deviation, and falls back to "-" placeholders when there is no shot. Shots
 * come in three ways: the session repository's active-shot stream, shot-group comparison, and the
 * set-as-active stream, which waits for club data before it renders. Unit, polarity, language,
 * subscription, normalization, club-toggle and processing events all re-render `_lastShot`, so
 * that field is the state every refresh path reads. The target-distance tile is also written by a
 * coroutine after a half-second delay. Most renders end by switching the first child off and on
 * again.
 */
using DataSystem;
using static Zenlanix.DataStructures.Shot.ShotGroupDataModel;
using Zenlanix.EventSystem;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using PRIBEVIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using Zenlanix.Data;
using Zenlanix.Repositories;
using Zenlanix.Tools.ShotTree.Models;
using UniRx;
using UnityEngine;

public class DataTileView : ShotDataDisplay
{

    /// <summary>
    /// Tiles are assigned in the inspector, and each tile's own parameter decides which shot value
    /// it shows.
    /// </summary>
    [SerializeField]
    protected List<DataTileComponent> dataTiles = new List<DataTileComponent>();

    /// <summary>
    /// Rebuilt by SetDataTileNames from the tiles' parameters, in tile order.
    /// </summary>
    protected List<ShotParameter> _myParameters;
    /// <summary>
    /// The shot most recently rendered. Null means the tiles show placeholders. Every settings or
    /// event refresh re-renders from this field.
    /// </summary>
    protected PerformanceShot _lastShot;
    protected object _dataReceiver;
    
    public List<DataTileComponent> Tiles => dataTiles;

    private const float ImperialMetricConversionValue = 0.9144f; // 1 yard = 0.9144 meters
    private const float TileUpdateDelay = 0.5f;
    private const string GreensInRegulation = "GreensInReg";
    private const string Offline = "Offline";
    private const string TotalOffline = "TotalOffline";
    private const string ImpactConsistency = "ImpactConsistency";
    private const string TargetDistance = "HitTargetDistance";
    
    /// <summary>
    /// Holds the set-as-active subscription and is disposed in OnDestroy.
    /// </summary>
    private CompositeDisposable _disposables = new();
    /// <summary>
    /// Assigning a new Disposable disposes the previous one, so only the latest active shot's wait
    /// stays live.
    /// </summary>
    private readonly SerialDisposable _activeShotDisposable = new SerialDisposable();

    private ISessionRepoDataSource _sessionRepoDataSource;
    private DataSystemFacade _dataSystemFacade;
    private INormalizationSessionDataSource _normalizationSessionDataSource;
    private IGenericSessionDataSource _sessionDataSource;
    
    /// <summary>
    /// Awake reads these fields, so injection has to happen before Awake runs.
    /// </summary>
    [Zenject.Inject]
    private void Constructor(ISessionRepoDataSource sessionRepoDataSource, DataSystemFacade dataSystemFacade, INormalizationSessionDataSource normalizationSessionDataSource, IGenericSessionDataSource sessionDataSource)
    {
        _sessionRepoDataSource = sessionRepoDataSource;
        _dataSystemFacade = dataSystemFacade;
        _normalizationSessionDataSource = normalizationSessionDataSource;
        _sessionDataSource = sessionDataSource;
    }

    protected void Awake()
    {
        // AddTo(this) ties the subscription to this GameObject's lifetime.
        _normalizationSessionDataSource.OnNormalizationModeToggleObservable.Subscribe(HandleNormalizationUpdate).AddTo(this);
        
        _myParameters = new List<ShotParameter>();
        // Each new active shot replaces `_lastShot` and re-renders the tiles.
        _sessionRepoDataSource.OnActiveShotObservable.Subscribe(UpdateDataTileValuesOnChange).AddTo(this);

        // Shows names and placeholders before any shot arrives.
        InitializeTiles();
        
        // ObserveOnMainThread makes the handler run on Unity's main thread, where scene objects
        // and coroutines have to be touched.
        _sessionDataSource.OnShotSetAsActiveObservable.ObserveOnMainThread().Subscribe(OnShotSetAsActive).AddTo(_disposables);
    }
    
    private void Start()
    {
        // The initial render happens only when a target mode manager exists.
        if (ServiceLocator.Instance.TargetModeManager != null)
        {
            UpdateData();
        }
    }
    
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Zenlanix.Tools.Logger.Log("Pressed A");

            ResetClubView();
        }
    }

    /// <summary>
    /// Each handler added here has a matching removal in OnDisable. Without that removal, a
    /// disabled or destroyed view would keep receiving events.
    /// </summary>
    protected virtual void OnEnable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += RespondToPolarityChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;

        EventManager.Instance.GetEvent<OnClubToggleChangedEvent>().simpleEvent += ResetClubView;

        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += (CheckSubscription);

        EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().objectEvent += HandleOnTargetDistanceSet;
        EventManager.Instance.GetEvent<OnTargetModeUpdateRandomTargetPosition>().floatEvent += HandleSetNewTargetModeDistance;

        EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent += UpdateDataTileValues;
        CoreServiceLocator.Instance.ShotProcessingSystem.OnClubProcessed += UpdateDataTileValues;
        ResetClubView();
    }
    
    protected void OnDisable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
        ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= RespondToPolarityChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;

        EventManager.Instance.GetEvent<OnClubToggleChangedEvent>().simpleEvent -= ResetClubView;

        ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= (CheckSubscription);

        EventManager.Instance.GetEvent<OnTargetModeUpdateRandomTargetPosition>().floatEvent -= HandleSetNewTargetModeDistance;

        EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().objectEvent -= HandleOnTargetDistanceSet;
        
        EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= UpdateDataTileValues;
        CoreServiceLocator.Instance.ShotProcessingSystem.OnClubProcessed -= UpdateDataTileValues;
    }

    private void OnDestroy()
    {
        _disposables?.Dispose();
        _activeShotDisposable.Dispose();
    }

    protected void InitializeTiles()
    {
        SetDataTileNames();
    }

    /// <summary>
    /// The unit, polarity and language handlers ignore their argument and rebuild the tiles from
    /// `_lastShot`.
    /// </summary>
    protected void RespondToUnitChange(UnitSystem system) {
        SetDataTileValues(_lastShot);
    }

    protected void RespondToPolarityChange(Polarity pole) {
        SetDataTileValues(_lastShot);
    }

    protected void RespondToLanguageChange(string language) {
        SetDataTileValues(_lastShot);
    }

    private void CheckSubscription(SubscriptionInfo.SubscriptionLevel obj)
    {
        SetDataTileValues(_lastShot);
    }
    
    /// <summary>
    /// Stores the shot before rendering, so later refreshes reuse it. A null shot clears the tiles
    /// to placeholders.
    /// </summary>
    protected void ProcessProjectileData(PerformanceShot shot)
    {
        _lastShot = shot;

        if (shot == null)
        {
            NullifyDataTileValues();

            return;
        }
        
        SetDataTileValues(shot);
        ResetClubView();
    }

    /// <summary>
    /// The argument is ignored, and the stored shot is re-rendered instead.
    /// </summary>
    private void UpdateDataTileValues(object shot)
    {
        SetDataTileValues(_lastShot);
    }
    
    private void UpdateDataTileValuesOnChange(PerformanceShot shot)
    {
        _lastShot = shot;
        
        SetDataTileValues(shot);
    }

    /// <summary>
    /// For each tile it reads the shot's display string and raw value, plus the group average and
    /// standard deviation for the footer. A switch then overrides some cases, and a tile whose
    /// DisplayInfo is null is left untouched.
    /// </summary>
    protected void SetDataTileValues(PerformanceShot shot)
    {
        if (shot == null)
        {
            NullifyDataTileValues();

            return;
        }

        //Set the text and databits on the tile
        foreach (DataTileComponent component in dataTiles)
        {
            ShotParameter parms = component.MyParameter();
            ViewDataFactory viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
            LanguageDataModel languageDataModel = ServiceLocator.Instance.LangugageDataModel;

            string data = viewDataFactory.GetDataInfoFromShot(shot, parms).DisplayValue();
            string parameterName = parms.ToString();
            double sanitizedDataValue = viewDataFactory.GetDataInfoFromShot(shot, parms).GetValue();

            DataInfo averageData = viewDataFactory.GetDataInfoFromGroup(shot.ShotGroup, parms, CalculationType.Average);
            DataInfo stdDevData = viewDataFactory.GetDataInfoFromGroup(shot.ShotGroup, parms, CalculationType.StdDev);
            string normalizeString = averageData.DisplayValue();
            string standardDeviation = stdDevData.DisplayValue();

            // Matches on the enum member's name, so each constant's text has to equal a
            // ShotParameter name exactly.
            switch (parameterName)
            {
                case Offline:
                case TotalOffline:
                    // Shows one decimal place, for example 12.36 becomes "12.4". ToString uses the
                    // current culture's decimal separator.
                    data = Math.Round(sanitizedDataValue, 1).ToString();
                    break;
                case ImpactConsistency:
                    // Rounds to a whole number, for example 7.6 becomes "8".
                    int normalImpConsNum = (int)Math.Round(sanitizedDataValue);
                    data = normalImpConsNum.ToString();

                    // When the group average is nonzero, the footer average string is parsed with
                    // the invariant culture and rounded, so "83.7" becomes "84". A zero average
                    // passes null to the footer instead. The display string has to be a plain
                    // invariant-format number, or float.Parse throws.
                    if (viewDataFactory.GetDataInfoFromGroup(shot.ShotGroup, parms, CalculationType.Average).GetValue() != 0)
                    {
                        normalizeString = ((int)Math.Round(float.Parse(normalizeString, System.Globalization.CultureInfo.InvariantCulture.NumberFormat))).ToString();
                    }
                    else
                    {
                        normalizeString = null;
                    }

                    break;
                case GreensInRegulation:

                    // This tile shows the group average rather than the single shot's value. It
                    // keeps the shot value when the object is inactive.
                    if(!gameObject.activeInHierarchy)
                        break;

                    data = viewDataFactory.GetDataInfoFromGroup(shot.ShotGroup, parms, CalculationType.Average).GetValue().ToString();

                    break;
                case TargetDistance:
                    // Coroutines cannot start on an inactive GameObject, so the check is needed.
                    // The coroutine overwrites this tile's text half a second later.
                    if(gameObject.activeInHierarchy)
                        StartCoroutine(UpdateTargetDistanceTile(shot.TargetPosition));
                    
                    break;
            }

            DisplayInfo info = viewDataFactory.GetDisplayInfo(parms);
            if (info != null)
            {
                string currentLanguage = languageDataModel.SelectedLanguage;
                component.SetDataTileText(data, info.Unit, info.Name, currentLanguage);
                component.SetFooter(info.Category.color, normalizeString, standardDeviation);
            }
        }
        ResetClubView();
    }

    /// <summary>
    /// Resets `_myParameters` and writes "-" into each tile's value and footer. Tiles whose display
    /// info has no Category are skipped.
    /// </summary>
    protected void SetDataTileNames()
    {
        if (_myParameters != null)
        {
            _myParameters.Clear();
        }
        else {
            _myParameters = new List<ShotParameter>();
        }
        //Set the column name and the title on the tile
        foreach (DataTileComponent component in dataTiles)
        {
            ShotParameter parm = component.MyParameter();
            _myParameters.Add(parm);
            DisplayInfo info = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parm);
            if (info.Category != null)
            {
                string currentLanguage = ServiceLocator.Instance.LangugageDataModel.SelectedLanguage;
                component.SetDataTileText("-", info.Unit, info.Name, currentLanguage);

                var normalizeString = "-";
                var standardDeviationString = "-";
                component.SetFooter(info.Category.color, normalizeString, standardDeviationString);
            }
        }
        ResetClubView();
    }

    /// <summary>
    /// Writes the placeholder state, using the same Category check as SetDataTileNames.
    /// </summary>
    protected void NullifyDataTileValues()
    {
        //Set the text and databits on the tile
        ViewDataFactory viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
        LanguageDataModel languageDataModel = ServiceLocator.Instance.LangugageDataModel;
        ShotGroup activeShotGroup = _dataSystemFacade.GetActiveShotGroup();

        foreach (DataTileComponent component in dataTiles)
        {
            ShotParameter parms = component.MyParameter();

            // With no active group, or in static target mode, every tile is reset. Otherwise the
            // HitTargetDistance tile is kept, so the distance written by the coroutine survives.
            if (activeShotGroup == null || activeShotGroup.IsStaticTargetMode || parms != ShotParameter.HitTargetDistance)
            {
                DisplayInfo info = viewDataFactory.GetDisplayInfo(parms);

                if (info.Category != null)
                {
                    string currentLanguage = languageDataModel.SelectedLanguage;

                    if (parms == ShotParameter.GreensInReg)
                    {
                        // This tile gets "/0" as its unit text in place of the parameter's unit.
                        component.SetDataTileText("-", "/0", info.Name, currentLanguage);
                    }
                    else
                    {
                        component.SetDataTileText("-", info.Unit, info.Name, currentLanguage);
                    }

                    string normalizeString = "-";
                    string standardDeviationString = "-";
                    component.SetFooter(info.Category.color, normalizeString, standardDeviationString);
                }
            }
        }
        ResetClubView();
    }

    /// <summary>
    /// Keeps only digits and dots, for example "Target150.5m" becomes "150.5".
    /// </summary>
    private string ParseTargetDistanceFromTagName(string tagName)
    {
        return Regex.Replace(tagName, "[^0-9.]", "");
    }

    /// <summary>
    /// Needs at least one child, since GetChild(0) throws otherwise. Switching the child off and on
    /// runs OnDisable and OnEnable on its components again.
    /// </summary>
    private void ResetClubView()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void HandleComparisonOfShotGroups(ShotGroupsForComparison shotGroups)
    {
        // Does nothing while the workflow is in SignatureFitState, or when no groups are given.
        if (ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>()
            || shotGroups == null)
            return;

        ProcessProjectileData(shotGroups.SelectedShot.Shot);
        ResetClubView();
    }

    /// <summary>
    /// Public refresh: it re-renders the stored shot, or shows placeholders when there is none.
    /// </summary>
    public void UpdateData()
    {
        if (_lastShot != null)
        {
            SetDataTileValues(_lastShot);
        }
        else
        {
            NullifyDataTileValues();
        }
    }
    
    /// <summary>
    /// Both selection members throw, because this view takes its parameters from its tiles.
    /// </summary>
    public override List<ShotParameter> SendDataSelection()
    {
        throw new NotSupportedException();
    }

    public override void ReceiveDataSelection(List<ShotParameter> parameters)
    {
        throw new NotSupportedException();
    }
    
    private void HandleOnTargetDistanceSet(object data)
    {
        // The event payload has to be a TargetModeSessionData, or the cast throws
        // InvalidCastException.
        TargetModeSessionData sesionData = (TargetModeSessionData)data;
        HandleSetNewTargetModeDistance(sesionData.targetDistance);
    }

    private void HandleSetNewTargetModeDistance(float distance)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateTargetDistanceTile(distance));
        }
    }

    /// <summary>
    /// After 0.5 s it writes the first HitTargetDistance tile. The distance is converted with M2YDS
    /// when distance units are imperial, and formatted with no decimals, for example 150.4 becomes
    /// "150".
    /// </summary>
    private IEnumerator UpdateTargetDistanceTile(float distance)
    {
        yield return new WaitForSeconds(0.5f);
        DataTileComponent targetDistanceTile = dataTiles.FirstOrDefault((x => x.shotParameter == ShotParameter.HitTargetDistance));

        if (targetDistanceTile != null)
        {
            float displayValue = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial 
                ? FSXMath.UnitConversion.M2YDS(distance) 
                : distance;

            DisplayInfo info = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(ShotParameter.HitTargetDistance);
            targetDistanceTile.SetDataTileText(displayValue.ToString("0"), info.Unit, info.Name, ServiceLocator.Instance.LangugageDataModel.SelectedLanguage);
        }
    }

    private void HandleNormalizationUpdate(bool isOn)
    {
        // The toggle state is ignored, and the stored shot is simply re-rendered.
        UpdateDataTileValues(null);
    }

    /// <summary>
    /// Waits until the active shot's ClubData is non-null, then renders once. The inner
    /// subscriptions are disposed when another shot is set as active or the view is destroyed.
    /// </summary>
    private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> viewSubject)
    {
        if (viewSubject == null)
            return;
        
        // Observable.Create bundles the watch on the subject and the per-model ClubData watch into
        // one subscription. That subscription is what `_activeShotDisposable` replaces.
        _activeShotDisposable.Disposable = Observable.Create<Unit>(observer =>
        {
            var inner = new SerialDisposable();
            // Each model the subject emits restarts the inner watch, because the SerialDisposable
            // disposes the previous one.
            var outer = viewSubject.Subscribe(model =>
            {
                // ObserveEveryValueChanged polls ClubData each frame, starting with its current
                // value. TakeWhile completes on the first non-null value, so data that is already
                // present completes at once and triggers the render.
                inner.Disposable = viewSubject.Value.Value.ObserveEveryValueChanged(shot => shot.ClubData)
                    .TakeWhile(clubData => clubData == null)
                    .Subscribe(clubData => { }, () =>
                    {
                        UpdateView(viewSubject.Value);
                        observer.OnCompleted();
                    });
            });

            // Disposing the returned composite stops both the subject subscription and the
            // ClubData poll.
            return new CompositeDisposable(outer, inner);
        }).Subscribe();
    }

    private void UpdateView(ShotViewModel shotViewModel)
    {
        UpdateDataTileValuesOnChange(shotViewModel.Value);
    }
}
