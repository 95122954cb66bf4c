/*
 * Draws one shot's impact point and lie angle on a club head image, along with markers for every
 * valid shot in its group and, when the heatmap report is open, a cross at the group's average
 * impact. Start subscribes to session, polarity and handedness streams, and each of them funnels
 * into HandleShotAnalysis. That method resets the view with ResetValuesForShot, then redraws it
 * with SetValuesForShotGroup, which sets the club type, the texts and the angle before placing
 * pooled markers. The last impact and angle values are kept in fields so that SetLeftHanded and
 * VReapplyAllValues can redraw them after handedness or canvas changes. Marker and cross-line
 * objects are borrowed from two object pools and must be handed back before new ones are drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UniRx;
using TMPro;
using Zenject;
using Zenlanix.Extensions;
using PRIBEVIO;
using static PRIBEVIO.StatusData;
using Zenlanix.UnitDisplay;
using Zenlanix.Tools;
using Zenlanix.EventSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.Pooling;
using DataSystem;

namespace MiveZa.UI.Reports.ClubScreen
{
    public class ClubFaceView : ClubPanelBase
    {
        /// <summary>
        /// Colour for each club type, read by GetBallMarkerColor on its club-colour branch; a type
        /// missing from this map falls back to the default marker colour there.
        /// </summary>
        private Dictionary<Club.ClubTypes, Color> _colorsForClubs = new Dictionary<Club.ClubTypes, Color>()
        {
            {Club.ClubTypes.Driver, new Color( 0.765f, 0.765f, 0.765f, 1f)}, //Driver
            {Club.ClubTypes.FairwayWood, new Color( 0.792f, 0.792f, 0.792f, 1f)}, //FairwayWood
            {Club.ClubTypes.Hybrid, new Color( 0.8f, 0.8f, 0.8f, 1f)}, //Hybrid
            {Club.ClubTypes.Iron, new Color( 0.239f, 0.239f, 0.239f, 1f)}, //Iron
            {Club.ClubTypes.Wedge, new Color( 0.745f, 0.745f, 0.745f, 1f)}, //Wedge
            {Club.ClubTypes.Putter, new Color( 0.302f, 0.302f, 0.302f, 1f)} //Putter
        };

        /// <summary>
        /// Markers currently taken from the impact-marker pool; UpdateClubMarkerObjects fills this
        /// list so that entry i belongs to the i-th valid shot, and every reset returns all of them
        /// to the pool.
        /// </summary>
        private List<IPoolable> _ballImpactMarkerComponents = new List<IPoolable>();
        /// <summary>
        /// Pooled line renderers for the average-position cross; entry 0 is the horizontal line and
        /// entry 1 the vertical line.
        /// </summary>
        private List<IPoolable> _ellipseComponents          = new List<IPoolable>();

        /// <summary>
        /// Only the setter is public; when true, unselected markers take their shot group's colour
        /// instead of the default marker colour.
        /// </summary>
        public bool UsedForScreenshot
        {
            private get { return _usedForScreenshot; }
            set { _usedForScreenshot = value; }
        }

        /// <summary>Instance of the active club face.</summary>
        private ClubFace _activeClubFace;
        /// <summary>
        /// Receives the club type and name whenever the club changes, and has its points cleared on
        /// each marker refresh; its IsReportOpened and IsCompareActive flags decide whether the
        /// average cross is drawn and how markers are layered against the heatmap.
        /// </summary>
        private HeatmapController _heatmapController;

        #region UI Elements
        [SerializeField] private Image _impactPoint;
        [SerializeField] private Image _clubHeadAngleSolidArc;
        [SerializeField] private Image _clubHeadAngleLineArc;
        [SerializeField] private List<GameObject> _clubHeadImages;
        [SerializeField] private ObjectPoolingController _ballImpactMarkerPool;
        [SerializeField] private ObjectPoolingController _ellipsePool;
        #endregion

        #region Internal Trackers
        /// <summary>Selected shot object.</summary>
        private PerformanceShot _selectedShot;
        /// <summary>Current club head RectTransform that is active.</summary>
        private RectTransform _activeClubHead;
        /// <summary>Container object for club head images.</summary>
        [SerializeField] private RectTransform _rootForMirroring;
        /// <summary>Red line indicator for club head angle.</summary>
        [SerializeField] private RectTransform _clubHeadAngleRedLine;
        /// <summary>Shot group for this club face</summary>
        private ShotGroup _shotGroup;
        #endregion

        #region Text Elements
        /// <summary>
        /// Labels that SetImagesToActive shows and hides together with the impact point and the
        /// angle arcs.
        /// </summary>
        [SerializeField] private TMP_Text _impactHorizontalLabel;
        [SerializeField] private TMP_Text _impactVerticalLabel;

        [SerializeField] private TMP_Text _clubHeadAngleLabel;

        /// <summary>
        /// Title and value texts for horizontal impact, vertical impact and lie, rewritten by
        /// SetImpactPos and SetClubHeadAngle and blanked by ClearData.
        /// </summary>
        [SerializeField] private TMP_Text _textVImpact;
        [SerializeField] private TMP_Text _textVImpactAmount;
        [SerializeField] private TMP_Text _textHImpact;
        [SerializeField] private TMP_Text _textHImpactAmount;
        [SerializeField] private TMP_Text _textLie;
        [SerializeField] private TMP_Text _textLieAmount;
        /// <summary>
        /// When true, this instance deactivates itself if the device is restricted from full club
        /// tracking, and HandleShotAnalysis also resets it without a selected shot.
        /// </summary>
        [SerializeField] private bool _usedAsSecondScreenInfo = false;
        #endregion

        private bool _usedForScreenshot;

        #region Impact Marker Positions
        /// <summary>
        /// Raw values from the last SetImpactPos and SetClubHeadAngle calls, stored before
        /// out-of-range values are zeroed, so a redraw from SetLeftHanded still shows a reading of
        /// 10000 as absent.
        /// </summary>
        private float _fCurrImpactH;
        private float _fCurrImpactV;
        private float _fCurrClubHeadAngle;
        #endregion

        #region Constants
        /// <summary>
        /// The half-range in millimetres beyond which an impact reading is treated as absent.
        /// </summary>
        private const float BaseSize = 300.0f;
        /// <summary>
        /// Passed unchanged to ArcSolidAndLine.HelperSetArcAndLine together with the clamped lie
        /// angle.
        /// </summary>
        private const float ClubHeadAngleArcExtraDegs = 8.0f;

        /// <summary>
        /// GameObject names given to the pooled line renderers.
        /// </summary>
        private const string HorizontalCrossLineLabel = "Horizontal Cross Line";
        private const string VerticalCrossLineLabel = "Vertical Cross Line";
        private const string StandardDeviationEllipseClubViewLabel = "Standard Deviation Ellipse Club View";
        /// <summary>
        /// Compared with the lower-cased club name in SetClubType; a match forces the first club
        /// head image.
        /// </summary>
        private const string DriverName = "dr";
        /// <summary>
        /// Localisation keys looked up through LanguageProcessor.GetString for the impact and lie
        /// titles.
        /// </summary>
        private const string HImpactLabel = "h impact";
        private const string VImpactLabel = "v impact";
        private const string ToeLabel = "toe";
        private const string HeelLabel = "heel";
        private const string HighLabel = "high";
        private const string LowLabel = "low";
        private const string LieLabel = "lie";
        private const string ToeDownLabel = "toe down";
        private const string ToeUpLabel = "toe up";
        /// <summary>
        /// Sign prefixes for the polarity modes that are not left-right.
        /// </summary>
        private const string PlusSymbol = "+";
        private const string MinusSymbol = "-";
        #endregion

        private string _currentClubName;
        private ShotViewModel _shotViewModel;
        /// <summary>
        /// Holds the subscriptions for the current active shot; assigning a new disposable disposes
        /// the previous one, so only one shot is ever being watched.
        /// </summary>
        private readonly SerialDisposable _activeShotSubscription = new SerialDisposable();

        #region Inheritance
        /// <summary>Start is called before the first frame update.</summary>
        protected override void Start()
        {
            // Subscriptions registered with AddTo(this) are disposed when this component is
            // destroyed; the plain C# event on the next line has to be removed by hand in
            // OnDestroy.
            base.Start();
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += CheckSubscription;

            // Wraps the session-ended event in an observable and moves it onto the main thread,
            // because ClearData changes UI objects.
            Observable.FromEvent<Action>(
                    handler => handler,
                    handler => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += handler,
                    handler => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= handler)
                .ObserveOnMainThread()
                .Subscribe(_ => ClearData()).AddTo(this);

            // The marker pool must be initialised before UpdateClubMarkerObjects asks it for
            // poolables.
            _ballImpactMarkerPool.InitializePool();

            // Compare mode, shot-group changes and handedness changes all redraw the whole view
            // through HandleShotAnalysis, since the marker set and the colours depend on each of
            // them.
            _sessionDataSource.OnCompareModeToggleObservable
                .Subscribe(compareMode =>
                {
                    HandleShotAnalysis();
                }).AddTo(this);

            _sessionDataSource.OnShotSetAsActiveObservable
                .Subscribe(OnShotSetAsActive).AddTo(this);

            _sessionDataSource.OnShotGroupsForComparisonObservable
                .Subscribe(HandleOnShotUpdated).AddTo(this);

            _sessionDataSource.OnSetActiveShotAsNullObservable
                .Subscribe(_ => ClearData()).AddTo(this);

            // Polarity controls both the label wording and the sign formatting, so a change forces
            // a full redraw on the main thread.
            ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable
                .ObserveOnMainThread()
                .Subscribe(OnPolaritySystemChange)
                .AddTo(this);

            _leftMenuDataAggregator.OnHandednessChangeObservable
                .Subscribe(_ => HandleShotAnalysis())
                .AddTo(this);

            //If the club types differ to what we already have... A.K.A We have a club set. Update using club set.
            var activeShotGroup = _sessionDataSource.GetActiveShotGroup();
            // Sets the club head image from the already active group so the face is correct before
            // any shot arrives.
            if (activeShotGroup?.Club != null)
            {
                Club.ClubTypes clubToSet = (Club.ClubTypes)activeShotGroup.Club?.ClubType;
                SetClubType(clubToSet, "DriverName");
            }
        }

        /// <summary>
        /// The comparison payload is ignored; any change to the shot groups triggers a full redraw.
        /// </summary>
        private void HandleOnShotUpdated(ShotGroupDataModel.ShotGroupsForComparison comparison)
        {
            HandleShotAnalysis();
        }

        /// <summary>
        /// The new polarity is read again from UnitDisplaySettings inside SetImpactPos and
        /// SetClubHeadAngle, so the argument itself is not needed.
        /// </summary>
        private void OnPolaritySystemChange(Polarity pole)
        {
            HandleShotAnalysis();
        }

        private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> subject)
        {
            // Assigning the new composite disposes whatever was subscribed for the previous active
            // shot before anything is built for this one.
            var shotSubscriptions = new CompositeDisposable();
            _activeShotSubscription.Disposable = shotSubscriptions;

            // A null subject means no shot is active, so the view is cleared and nothing is
            // subscribed.
            if (subject == null)
            {
                ClearData();
                return;
            }

            Observable.Create<Unit>(observer =>
                {
                    var clubDataSubscription = new SerialDisposable().AddTo(shotSubscriptions);
                    // Each value from the subject stores the view model and redraws; the shot's
                    // ClubData is then polled every frame while it is still null.
                    subject.Subscribe(model =>
                    {
                        _shotViewModel = subject.Value;
                        HandleShotAnalysis();
                        // Once ClubData becomes non-null, TakeWhile completes and the completion
                        // handler redraws with the club data present; if ClubData is already set
                        // at the first check, this completes at once and the redraw runs a second
                        // time.
                        clubDataSubscription.Disposable = Observable.TakeWhile(subject.Value.Value.ObserveEveryValueChanged(shot => shot.ClubData),
                                clubData => clubData == null)
                            .Subscribe(clubData =>
                            {
                            },
                                () =>
                                {
                                    HandleShotAnalysis();
                                    observer.OnCompleted();
                                });
                    }).AddTo(shotSubscriptions);

                    // Disposable.Empty is returned, so completing this observable leaves the inner
                    // subscriptions alive until the next active shot or destroy.
                    return Disposable.Empty;
                }).Subscribe().AddTo(shotSubscriptions);
        }

        /// <summary>
        /// HandleShotAnalysis ignores events while the object is inactive, so re-enabling rechecks
        /// the subscription level and redraws from the stored view model.
        /// </summary>
        private void OnEnable()
        {
            CheckSubscription(ServiceLocator.Instance.SubscriptionManager.GetSubscriptionLevel());
            HandleShotAnalysis();
        }

        /// <summary>This function is called when the MonoBehaviour will be destroyed.</summary>
        private void OnDestroy()
        {
          
            // Teardown order: stop the subscription event and the shot streams first, so no redraw
            // runs while the markers are handed back to the pool, destroyed and the ellipses
            // returned.
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= CheckSubscription;
            _activeShotSubscription.Dispose();
            ResetPoolableMarkerObjects();
            DestroyAllObjects();
            ResetEllipses();

        }
        #endregion

        #region DI
        /// <summary>
        /// Zenject calls this method to supply the heatmap controller and the left-menu aggregator;
        /// Start relies on both being set.
        /// </summary>
        [Inject]
        private void Inject(HeatmapController heatmapController, LeftMenuDataAggregator leftMenuDataAggregator)
        {
            _heatmapController = heatmapController;
            _leftMenuDataAggregator = leftMenuDataAggregator;
        }
        #endregion

        #region Functionality

        /// <summary>
        /// This function is called when the script is loaded or a value is changed in the
        /// inspector (Called in the editor only).
        /// </summary>
        private void OnValidate() => this.CheckForSerializeFieldNulls();

        private LeftMenuDataAggregator _leftMenuDataAggregator;

        /// <summary>Sets the values for a shot group.</summary>
        /// <param name="shotGroup">ShotGroup being dealt with.</param>
        public void SetValuesForShotGroup(ShotGroup shotGroup, PerformanceShot selectedShot, bool bIsPlayerLeftHanded, Club.ClubTypes eClubType, string clubName, bool setLabels)
        {
            // The group and selected shot are kept so that VReapplyAllValues can rebuild the
            // markers later.
            _shotGroup = shotGroup;
            _selectedShot = selectedShot;

            // Sets the club type, the impact texts and the lie angle for the selected shot, and
            // turns the face images on.
            SetValuesForShot(selectedShot, bIsPlayerLeftHanded, eClubType, clubName, setLabels);

            // If we are not setting labels. We are hiding the report.
            if (!setLabels) SetImagesToActive(false);

            // The average cross from the previous draw is handed back before the markers are
            // rebuilt; UpdateClubMarkerObjects draws a new one only if the heatmap report is open.
            ResetEllipses();

            UpdateClubMarkerObjects(shotGroup.Shots, selectedShot);
        }

        /// <summary>
        /// Population standard deviation of lateral and vertical impact about the given average,
        /// counting only shots that have both impact values; for example, lateral values 2 and 6
        /// about 4 give (4 + 4) / 2 = 4, so the deviation is 2.
        /// </summary>
        public static Vector2 GetStandardDeviationsOfClubPositions(IList<PerformanceShot> shots, Vector2 averagePosition)
        {
            float horizVarSum = 0.0f;
            float vertVarSum = 0.0f;
            int numValidClubShots = 0;

            for (int i = 0; i < shots.Count; i++)
            {
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfAllInListSet(shots[i],
                                                                new List<ShotParameter>() { ShotParameter.ImpactLat, ShotParameter.ImpactVert }))
                {
                    float xPos = ServiceLocator.Instance.ViewDataFactory
                                    .GetDataInfoFromShot(shots[i], ShotParameter.ImpactLat)
                                        .GetValue();
                    float yPos = ServiceLocator.Instance.ViewDataFactory
                                    .GetDataInfoFromShot(shots[i], ShotParameter.ImpactVert)
                                        .GetValue();

                    horizVarSum += Mathf.Pow((xPos - averagePosition.x), 2.0f);
                    vertVarSum += Mathf.Pow((yPos - averagePosition.y), 2.0f);

                    numValidClubShots++;
                }
            }

            float horizStdDev = 0.0f;
            float vertStdDev = 0.0f;

            // With no valid shots the result stays (0, 0) instead of dividing by zero.
            if (numValidClubShots > 0)
            {
                horizStdDev = Mathf.Sqrt(horizVarSum / numValidClubShots);
                vertStdDev = Mathf.Sqrt(vertVarSum / numValidClubShots);
            }

            return new Vector2(horizStdDev, vertStdDev);
        }

        /// <summary>Resets the values of the Ellipses.</summary>
        public void ResetEllipses()
        {
            // Each ellipse object is detached, its scale and rotation are restored, and it is
            // deactivated as it goes back to the pool, so the next user gets it in a neutral
            // state.
            for (int i = 0; i < _ellipseComponents.Count; i++)
            {
                IPoolable ellipseObj = _ellipseComponents[i];

                if (ellipseObj != null)
                {
                    ellipseObj.GetTransform().SetParent(null);
                    ellipseObj.GetTransform().localScale = Vector3.one;
                    ellipseObj.GetTransform().localRotation = Quaternion.identity;

                    _ellipsePool.AddPoolable(ellipseObj);
                    ellipseObj.InitializePooledObject(isObjectActive: false);
                }
            }

            _ellipseComponents.Clear();

            // A zero request matches neither branch of PopulateEllipsePool and changes nothing.
            PopulateEllipsePool(0);
        }

        /// <summary>Resets the values for the shot shown.</summary>
        public void ResetValuesForShot(bool isLeftHanded, Club.ClubTypes clubType, string clubName)
        {
            // Unlike the private overload, this keeps _shotViewModel, and it sets handedness and
            // club type before hiding the images.
            _shotGroup = null;
            _selectedShot = null;

            // Every marker taken from the pool is handed back before the list is emptied, so none
            // stay orphaned on the club head.
            for (int i = 0; i < _ballImpactMarkerComponents.Count; i++)
            {
                _ballImpactMarkerPool.AddPoolable(_ballImpactMarkerComponents[i]);
            }

            _ballImpactMarkerComponents.Clear();

            PopulatePool(0);

            _fCurrClubHeadAngle = 0;

            SetLeftHanded(isLeftHanded);
            SetClubType(clubType, clubName);
            SetImagesToActive(false);
        }

        /// <summary>Sets the current type of club being displayed in this Club Face.</summary>
        /// <param name="eClubType">Enumeration of club type.</param>
        public void SetClubType(Club.ClubTypes eClubType, string clubName)
        {
            // The image index is the enum value minus one; for example, an enum value of 3 selects
            // _clubHeadImages[2], so the value must map to an existing image.
            _currentClubType = eClubType;
            _currentClubName = clubName;

            int iIndex = (int)eClubType - 1;

            // All heads are hidden first so that only the chosen one stays active.
            for (int i = 0; i < _clubHeadImages.Count; i++)
            {
                _clubHeadImages[i].SetActive(false);
            }

            // With no name supplied, the enum name is used for the driver check.
            if (clubName == null)
                clubName = eClubType.ToString();

            if (clubName.ToLower().Equals(DriverName))
            {
                iIndex = 0;
            }

            _clubHeadImages[iIndex].SetActive(true);
            _activeClubHead = _clubHeadImages[iIndex].GetComponent<RectTransform>();
            _activeClubFace = _activeClubHead.GetComponent<ClubFace>();

            // The impact point is moved under the active head so that ClubFace positions it in
            // that head's coordinates.
            _impactPoint.rectTransform.SetParent(_activeClubHead);

            _heatmapController.UpdateClub((int)_currentClubType, _currentClubName);
        }

        /// <summary>
        /// Turns the horizontal impact, vertical impact and lie label/value pairs on or off through
        /// SetTextAlpha.
        /// </summary>
        public void HandleToggleSettings(bool isFaceHImpact, bool isFaceVImpact, bool isLieVisible)
        {
            HandleImpactVisibility(isFaceHImpact, isFaceVImpact);
            HandleLieVisibility(isLieVisible);
        }

        private void CheckSubscription(SubscriptionInfo.SubscriptionLevel subscription)
        {
            // The level argument is not read; only the device restriction on full club tracking is
            // checked, and only the second-screen instance hides itself.
            if (ServiceLocator.Instance.SubscriptionManager.IsDeviceRestricted(Zenlanix.PLM.Features.FeatureType.FullClubTracking))
            {
                if (_usedAsSecondScreenInfo)
                {
                    gameObject.SetActive(false);
                }
            }
        }
        #endregion

        #region SetI/O
        /// <summary>Updates the position markers on the impact face.</summary>
        private void UpdateClubMarkerObjects(ICollection<PerformanceShot> shots, PerformanceShot selectedShot)
        {
            //Copy list
            var filteredList = new ObservableCollection<PerformanceShot>(shots);
            // Only enabled shots that have both impact values get a marker.
            List<PerformanceShot> shotsToProcess = new List<PerformanceShot>();

            ResetPoolableMarkerObjects();

            //Remove shots that aren't valid.
            for (int i = 0; i < filteredList.Count; i++)
            {
                var currentShot = filteredList[i];
        
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfAllInListSet(currentShot,
                    new List<ShotParameter>() { ShotParameter.ImpactLat, ShotParameter.ImpactVert })
                    && currentShot.Enabled)
                {
                    shotsToProcess.Add(currentShot);
                }
            }

            // Takes exactly as many markers as valid shots, so the cast inside the loop below
            // relies on the pool returning that many.
            PopulatePool(shotsToProcess.Count);
            _heatmapController.ClearPoints();
            // The heatmap is given the club of the first valid shot's group only while its report
            // is open.
            if (_heatmapController.IsReportOpened && shotsToProcess != null && shotsToProcess.Count > 0)
            {
                    _heatmapController.UpdateClub(shotsToProcess[0].ShotGroup.Club.ClubType,
                        shotsToProcess[0].ShotGroup.ClubName);
            }

            for (int i = 0; i < shotsToProcess.Count; i++)
            {
                var shot = shotsToProcess[i];
                var ballImpactMarker = (ClubFaceImpactMarkerComponent)_ballImpactMarkerComponents[i];
                // The selected shot gets the emphasised colour; the others get the default colour,
                // or their group's colour when the view is used for a screenshot.
                if (shot.Equals(selectedShot))
                {
                    UpdateMarkerObject(shot, ballImpactMarker, GetBallMarkerColor(shot, true, false), true, true);
                }
                else
                {
                    if (UsedForScreenshot)
                        UpdateMarkerObject(shot, ballImpactMarker, (Color)shot.ShotGroup.Color, false, true);
                    else
                        UpdateMarkerObject(shot, ballImpactMarker,GetBallMarkerColor(shot, false, false), false, true );
                    
                }
            }
         
            // Puts the impact point at child index 1 of its parent after all markers have been
            // reparented.
            _impactPoint.transform.SetSiblingIndex(1);

            if (_heatmapController.IsReportOpened)
            {
                if (shotsToProcess.Count > 0)
                {
                    List<PerformanceShot> listOfShotsFiltered = shotsToProcess.ToList();
                    float horizontalAverage = 0.0f;
                    float verticalAverage = 0.0f;

                    for (int i = 0; i < listOfShotsFiltered.Count; i++)
                    {
                        horizontalAverage +=
                            ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(listOfShotsFiltered[i],
                                ShotParameter.ImpactLat).GetValue();
                        verticalAverage +=
                            ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(listOfShotsFiltered[i],
                                ShotParameter.ImpactVert).GetValue();
                    }

                    // Plain mean of the valid shots' impact values, in millimetres.
                    horizontalAverage /= listOfShotsFiltered.Count;
                    verticalAverage /= listOfShotsFiltered.Count;

                    Vector3 averagePosition = new Vector3(horizontalAverage, verticalAverage);

                    // Converts millimetres into the head's local units; for example, a rect 100
                    // units wide that models a 50 mm face at scale 1 gives 2, so a mean of (3, -2)
                    // mm is drawn at (6, -4).
                    float scaleDifference = _activeClubFace.GetScaleDifference() * _activeClubFace.m_WidthOfRectWhenPolygonWasDefined / _activeClubFace.m_RealLifeWidthOfClubFaceInMM;

                    ResetEllipses();
                    // Takes two fresh line objects, one for each arm of the average cross.
                    PopulateEllipsePool(2);

                    // The cross uses the colour of the first valid shot's group.
                    CreateAverageShotPosition(averagePosition,
                        (Color)shotsToProcess.FirstOrDefault().ShotGroup.Color, _ellipseComponents[0],
                        _ellipseComponents[1], scaleDifference);

                }
            }
        }

        /// <summary>Sets the values of a club face to do with the shot.</summary>
        private void SetValuesForShot(PerformanceShot shot, bool bIsPlayerLeftHanded, Club.ClubTypes eClubType, string clubName, bool setLabels = true)
        {
            // Images are turned on first; SetValuesForShotGroup hides them afterwards when labels
            // are not wanted.
            SetImagesToActive(true);
          

            SetClubType(eClubType, clubName);

            // Lie is read only when both impact values are present; without them, 10000 is passed,
            // which lies past BaseSize and the 50 degree limit, so both readouts show "-".
            if (ServiceLocator.Instance.ViewDataFactory.CheckIfAllInListSet(shot,
                                                                            new List<ShotParameter>() { ShotParameter.ImpactLat, ShotParameter.ImpactVert }))
            {
                float fHoriz = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.ImpactLat).GetValue();
                float fVert = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.ImpactVert).GetValue();
                float fLieAngle = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.ClubLie).GetValue();

                SetImpactPos(fHoriz, fVert, shot.ShotID.ToString());
                SetClubHeadAngle(fLieAngle);
            }
            else
            {
                _impactPoint.gameObject.SetActive(false);
                SetImpactPos(10000.0f, 10000.0f, shot.ShotID.ToString());
                SetClubHeadAngle(10000.0f);
            }

            // Applying handedness last redraws the impact and the angle from the values just
            // stored.
            SetLeftHanded(bIsPlayerLeftHanded);
        }

        /// <summary>
        /// Clears the stored shot and view model, which makes HandleShotAnalysis return early until
        /// a new active shot arrives.
        /// </summary>
        private void ResetValuesForShot()
        {
            _shotGroup = null;
            _selectedShot = null;
            _shotViewModel = null;

            for (int i = 0; i < _ballImpactMarkerComponents.Count; i++)
            {
                _ballImpactMarkerPool.AddPoolable(_ballImpactMarkerComponents[i]);
            }

            _ballImpactMarkerComponents.Clear();

            PopulatePool(0);

            _fCurrClubHeadAngle = 0;

            SetImagesToActive(false);
        }

        /// <summary>Sets the left-right and up-down impact position of the Impact Point Image.</summary>
        /// <param name="fHorizMM">Horizontal value in millimeters of the impact point.</param>
        /// <param name="fVertMM">Vertical value in millimeters of the impact point.</param>
        /// <param name="shotId">The ShotId from PerformanceShot.</param>
        private void SetImpactPos(float fHorizMM, float fVertMM, string shotId)
        {
            // A value at or beyond BaseSize in either direction marks the reading as absent; it is
            // kept raw in the fields, but drawn and labelled as zero impact.
            bool isImposterShot = fHorizMM >= BaseSize || fHorizMM <= -BaseSize ||
                                    fVertMM >= BaseSize || fVertMM <= -BaseSize;

            _fCurrImpactH = fHorizMM;
            _fCurrImpactV = fVertMM;

            if (isImposterShot)
            {
                fHorizMM = fVertMM = 0.0f;
            }

            // Math.Round uses round-half-to-even by default, so 2.5 mm shows as 2 and 3.5 mm as 4.
            int iHorizImpact = (int)System.Math.Round(fHorizMM);
            int iAbsHorizImpact = Mathf.Abs(iHorizImpact);

            int iVertImpact = (int)System.Math.Round(fVertMM);
            int iAbsVertImpact = Mathf.Abs(iVertImpact);

            //Check for left-right polarity
            bool leftRight = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;

            //Grab strings
            string fullStringHImpact = LanguageProcessor.GetString(HImpactLabel);
            string fullStringVImpact = LanguageProcessor.GetString(VImpactLabel);

            //String with mm
            string mmString = "<uppercase><size=16><color=#22A4F5>" + LanguageProcessor.GetString("mm").ToLower() + "</uppercase></color></size>";
            string toeHeelString = "";
            string highLowString = "";

            //IMposter shot doesn't exist, so they should display as 0 so the left-right/high-low shouldn't be shown
            if (!isImposterShot)
            {
                 // Positive lateral impact reads as toe and zero or negative as heel; negative
                 // vertical reads as low and zero or positive as high.
                 toeHeelString = $"\n{(fHorizMM > 0 ? LanguageProcessor.GetString(ToeLabel).ToLower() : LanguageProcessor.GetString(HeelLabel).ToLower())}";
                 highLowString = $"\n{(fVertMM < 0 ? LanguageProcessor.GetString(LowLabel).ToLower() : LanguageProcessor.GetString(HighLabel).ToLower())}";
            }

            // Only left-right polarity adds the toe/heel and high/low words, because that mode
            // shows values without a sign.
            if (leftRight)
            {
                _textHImpact.text = fullStringHImpact + " " + mmString + " " + toeHeelString;
                _textVImpact.text = fullStringVImpact + " " + mmString + " " + highLowString;
            }

            else
            {
                _textHImpact.text = fullStringHImpact + " " + mmString;
                _textVImpact.text = fullStringVImpact + " " + mmString;
            }
           

            // For example, -12.6 mm lateral rounds to -13 and shows as "13" with heel in
            // left-right mode, or "-13" otherwise.
            if (!isImposterShot)
            {
                //Check for positive and negative values.
                
                //0 shows zero
                if (iHorizImpact == 0)
                {
                    _textHImpactAmount.text = "0";
                    // A zero lateral value still gets its vertical text here: bare magnitude in
                    // left-right mode, signed otherwise.
                    _textVImpactAmount.text = iVertImpact == 0 ? "0" : (leftRight ? iAbsVertImpact.ToString() : (iVertImpact > 0 ? PlusSymbol : MinusSymbol) + iAbsVertImpact.ToString());
                }
                //LR shows the absolute value
                else if (leftRight)
                {
                    _textHImpactAmount.text = iAbsHorizImpact.ToString();
                    _textVImpactAmount.text = iAbsVertImpact.ToString();
                }
                //Otherwise shows sign and value
                else
                {
                    var symbol = string.Empty;

                    symbol = iHorizImpact > 0 ? PlusSymbol : MinusSymbol;
                    _textHImpactAmount.text = symbol + iAbsHorizImpact.ToString();

                    symbol = iVertImpact > 0 ? PlusSymbol : MinusSymbol;
                    _textVImpactAmount.text = symbol + iAbsVertImpact.ToString();
                }

                
            }
            else
            {
                _textHImpactAmount.text = "-";
                _textVImpactAmount.text = "-";
            }

            if (_activeClubFace != null)
            {
                // The lateral value is negated before positioning, matching the marker placement
                // in UpdateMarkerObject.
                _activeClubFace.PositionImpactPoint(_impactPoint, fHorizMM * -1.0f, fVertMM, false);
            }
        }

        /// <summary>Sets the club head angle of the Club Head Arc and Line Arc.</summary>
        /// <param name="fAngDegs">Angle of the club head.</param>
        private void SetClubHeadAngle(float fAngDegs)
        {

            // Angles of 50 degrees or more either way count as absent: stored raw, drawn as zero
            // and labelled "-".
            bool isImposterShot = fAngDegs <= -50.0f || fAngDegs >= 50.0f;

            _fCurrClubHeadAngle = fAngDegs;

            if (isImposterShot)
            {
                fAngDegs = 0.0f;
            }

            fAngDegs = Mathf.Clamp(fAngDegs, -50.0f, 50.0f);

            float fAngDegsAbs = Mathf.Abs(fAngDegs);
            // Tenths of a degree, truncated toward zero, decide whether the lie shows as exactly
            // zero; for example, 0.07 gives 0 and prints "0°".
            int iAngDegs = (int)(fAngDegs * 10.0f);

            var curRot = _clubHeadAngleRedLine.eulerAngles;
            // The z rotation is the negated angle times the handedness scalar; for example, 5
            // degrees gives -5 for a right-handed player and +5 for a left-handed one, with the
            // root mirrored as well.
            curRot.z = m_fLeftHandScalar * -fAngDegs;
            _clubHeadAngleRedLine.eulerAngles = curRot;

            if (null != _activeClubHead)
            {
                // The active club head is given the same rotation as the red line.
                _activeClubHead.eulerAngles = curRot;
            }

            ArcSolidAndLine.HelperSetArcAndLine(_clubHeadAngleSolidArc, _clubHeadAngleLineArc, fAngDegs, ClubHeadAngleArcExtraDegs, false, false);

            //Display logic for left-right polarity
            bool leftRight = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;

            //Get the string for lie
            string fullStringLie = LanguageProcessor.GetString(LieLabel);

            if (leftRight)
            {
                //Adding the string below if we are in left-right mode
                string toeUpDownString = fAngDegs < 0 ? LanguageProcessor.GetString(ToeDownLabel) : LanguageProcessor.GetString(ToeUpLabel);
                fullStringLie += "\n" + toeUpDownString;
            }

            _textLie.text = fullStringLie;

            if (!isImposterShot)
            {
                //0 shows zero degrees
                if (iAngDegs == 0)
                {
                    _textLieAmount.text = "0°";
                }
                //Left/Right shows the absolute value
                else if (leftRight)
                {
                    // For example, -3.46 degrees shows as "3.5°" here and as "-3.5°" in the branch
                    // below, where float formatting already supplies the minus sign and only
                    // positive values get a plus.
                    _textLieAmount.text = fAngDegsAbs.ToString("F1") + "°";
                }
                else
                {
                    string signage = string.Empty;

                    if (fAngDegs > 0.0f)
                    {
                        signage = PlusSymbol;
                    }
                    _textLieAmount.text = signage + fAngDegs.ToString("F1") + "°";

                }
            }
            else
            {
                _textLieAmount.text = "-";
            }
        }

        /// <summary>Sets the left-handed parameter of the class.</summary>
        /// <param name="bLefty">True if player is left handed. False otherwise.</param>
        private void SetLeftHanded(bool bLefty)
        {
            // The scalar mirrors the club head root on its x axis and flips the sign of the angle
            // rotation.
            m_bLeftHanded = bLefty;
            m_fLeftHandScalar = bLefty ? -1.0f : 1.0f;

            _rootForMirroring.localScale = new Vector3(m_fLeftHandScalar, 1.0f, 1.0f);

            // Redraws from the stored raw values so the texts and the rotation match the new
            // handedness.
            SetImpactPos(_fCurrImpactH, _fCurrImpactV, string.Empty);
            SetClubHeadAngle(_fCurrClubHeadAngle);
        }

        /// <summary>Handle _textSettings visibility.</summary>
        /// <param name="isFaceHImpact"> Desired visibility value for text elements.</param>
        /// <param name="isFaceVImpact"> Desired visibility value for text elements.</param>
        private void HandleImpactVisibility(bool isFaceHImpact, bool isFaceVImpact)
        {
            SetTextAlpha(_textHImpact, _textHImpactAmount, isFaceHImpact);
            SetTextAlpha(_textVImpact, _textVImpactAmount, isFaceVImpact);
        }

        /// <summary>Handle lie visibility.</summary>
        /// <param name="isLieVisible">Desired visibility value for text elements.</param>
        private void HandleLieVisibility(bool isLieVisible)
        {
            SetTextAlpha(_textLie, _textLieAmount, isLieVisible);
        }
        #endregion

        #region Pooling
        /// <summary>Populates the pool with the desired amount needed. Positive populates. Negative landfills.</summary>
        /// <param name="amountNeeded">Amount we need to populate or landfill.</param>
        private void PopulatePool(int amountNeeded)
        {
            //If we need some, populate onto the end of the pool.
            if (amountNeeded > 0)
            {
                // A positive amount appends that many poolables from the pool; a zero amount does
                // nothing.
                List<IPoolable> poolablesToAdd = _ballImpactMarkerPool.GetPoolables(amountNeeded);

                for (int i = 0; i < poolablesToAdd.Count; i++)
                {
                    _ballImpactMarkerComponents.Add(poolablesToAdd[i]);
                }
            }
            //We have more than we need!
            else if (amountNeeded < 0)
            {
                // A negative amount hands back up to that many inactive markers, leaving active
                // ones in place.
                List<IPoolable> filteredComponents = _ballImpactMarkerComponents.FindAll((comp) => { return !comp.GetTransform().gameObject.activeSelf; });

                for (int i = 0; i < -amountNeeded && i < filteredComponents.Count; i++)
                {
                    var indexOfItem = _ballImpactMarkerComponents.IndexOf(filteredComponents[i]);

                    _ballImpactMarkerPool.AddPoolable(_ballImpactMarkerComponents[indexOfItem]);
                    _ballImpactMarkerComponents.RemoveAt(indexOfItem);
                }
            }
        }

        /// <summary>Populates the ellipse pool with the desired amount needed. Positive populates. Negative landfills.</summary>
        /// <param name="amountNeeded">Amount we need to populate or landfill.</param>
        private void PopulateEllipsePool(int amountNeeded)
        {
            //If we need some, populate onto the end of the pool.
            if (amountNeeded > 0)
            {
                // A positive amount appends that many line objects from the ellipse pool to
                // _ellipseComponents.
                List<IPoolable> poolablesToAdd = _ellipsePool.GetPoolables(amountNeeded);

                for (int i = 0; i < poolablesToAdd.Count; i++)
                {
                    _ellipseComponents.Add(poolablesToAdd[i]);
                }
            }
            //We have more than we need!
            else if (amountNeeded < 0)
            {
                for (int i = 0, indexOfItem = _ellipseComponents.Count; i < amountNeeded; i++)
                {
                    _ellipsePool.AddPoolable(_ellipseComponents[indexOfItem]);

                    _ellipseComponents.RemoveAt(indexOfItem);
                    indexOfItem -= 1;
                }
            }
        }
        #endregion

        #region Destroy Functions
        /// <summary>Handles shot analysis.</summary>
        private void HandleShotAnalysis()
        {
            // Uses activeSelf, so only this object's own flag is checked, not its parents';
            // OnEnable repeats the redraw once the object is active again.
            if (!gameObject.activeSelf)
            {
                return;
            }

            // If the object is active, then we will do additional logic.
            if (_shotViewModel?.Value == null)
            {
                return;
            }

            var selectedShot = _shotViewModel.Value;
            var selectedShotGroup = _shotViewModel.Value.ShotGroup;

            // Without a shot group there is nothing to draw against, so the view is cleared.
            if (selectedShotGroup != null)
            {
                // A group without a Club keeps the current club type and uses the group club name.
                Club.ClubTypes clubType = selectedShotGroup.Club != null ? (Club.ClubTypes)selectedShotGroup.Club.ClubType : _currentClubType;
                string clubName =
                    selectedShotGroup.Club == null ? selectedShotGroup.ClubName : selectedShotGroup.Club.ClubName;
                // Handedness comes from the unit display settings, not from the shot.
                bool lefty = !ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded();

                try
                {
                    if (selectedShot != null)
                    {
                        var shotGroup = selectedShot.ShotGroup;
                        // The shot's own group club takes priority; when it has no Club, the type
                        // and name worked out above are used.
                        Club.ClubTypes eClubType = shotGroup.Club != null ? (Club.ClubTypes)shotGroup.Club.ClubType : clubType;
                        string clubTypeName = shotGroup.Club != null ? shotGroup.Club.ClubName : clubName;
                        // The reset hands back the previous markers and sets the club before the
                        // new group is drawn.
                        ResetValuesForShot(lefty, clubType, clubName);
                        SetValuesForShotGroup(shotGroup, selectedShot, lefty, eClubType, clubTypeName, true);
                    }
                    else if (_usedAsSecondScreenInfo)
                    {
                        ResetValuesForShot(lefty, clubType, clubName);
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are logged as warnings and not rethrown, so a failed redraw does
                    // not propagate into the observable subscription that called it.
                    Zenlanix.Tools.Logger.LogWarning(exception);
                }
            }
            else
            {
                ClearData();
            }
        }

        /// <summary>Destroys all objects related to the ClubFaceView. Used when this view is destroyed.</summary>
        private void DestroyAllObjects()
        {
            // Draws as many poolables as the pool reports into the list, so the loop below
            // destroys them as well.
            PopulatePool(_ballImpactMarkerPool.GetCountOfExisting());

            for (int i = 0; i < _ballImpactMarkerComponents.Count; i++)
            {
                try
                {
                    // Unity's overloaded null check also catches objects that were already
                    // destroyed, and those are skipped.
                    if (_ballImpactMarkerComponents[i] == null || 
                        _ballImpactMarkerComponents[i].GetTransform() == null || 
                        _ballImpactMarkerComponents[i].GetTransform().gameObject == null)
                    {
                        continue;
                    }

                    Destroy(_ballImpactMarkerComponents[i].GetTransform().gameObject);
                }
                catch (System.Exception)
                {
                    this.Log("Ball Impact Marker transform doesn't exist.");
                }
            }

            _ballImpactMarkerComponents.Clear();
        }
        #endregion

        #region Ellipse and Point Functions
        /// <summary>
        /// Club type of the image on show; HandleShotAnalysis falls back to it when a group has no
        /// Club.
        /// </summary>
        private Club.ClubTypes _currentClubType = Club.ClubTypes.Driver;

        private Color GetBallMarkerColor(PerformanceShot shot, bool emphasized, bool lastShot)
        {

            // Unemphasised shots get the default colour; emphasised ones get the selected-shot
            // colour; only a last shot that is not emphasised reaches the club colour lookup.
            if (!emphasized && !lastShot)
            {
                return new Color(0.565f, 0.565f, 0.565f, 1.0f);
            }
            if (emphasized)
            {
                return new Color(208/255f,0/255f,0/255f, 1.0f);
            }
            try
            {
                // A club type missing from the dictionary makes the indexer throw, and the catch
                // returns the default colour.
                return _colorsForClubs[_currentClubType];
            }
            catch
            {
               return new Color(0.565f, 0.565f, 0.565f, 1.0f);
            }
        }


        /// <summary>
        /// Builds a 20-unit cross centred on the average impact, one horizontal and one vertical
        /// UILineRenderer, each activated from the pool.
        /// </summary>
        private void CreateAverageShotPosition(Vector3 averagePosition, Color color, IPoolable horizontalPoolable, IPoolable verticalPoolable, float scaleDifference)
        {
            horizontalPoolable.InitializePooledObject(true);
            verticalPoolable.InitializePooledObject(true);

            var realHorizontal = horizontalPoolable.GetTransform().GetComponent<UILineRenderer>();
            realHorizontal.gameObject.name = HorizontalCrossLineLabel;
            realHorizontal.LineThickness = 2.0f;
            realHorizontal.color = color;
            realHorizontal.Points = new[] { new Vector2(-10.0f, 0.0f), new Vector2(10.0f, 0.0f) };
            // SetParent with worldPositionStays false keeps the line in the head's local space, so
            // localPosition can be the scaled millimetre offset.
            realHorizontal.transform.SetParent(_activeClubHead.transform, false);
            realHorizontal.transform.localPosition = averagePosition * scaleDifference;

            var realVertical = verticalPoolable.GetTransform().GetComponent<UILineRenderer>();
            realVertical.gameObject.name = VerticalCrossLineLabel;
            realVertical.LineThickness = 2.0f;
            realVertical.color = color;
            realVertical.Points = new[] { new Vector2(0.0f, -10.0f), new Vector2(0.0f, 10.0f) };
            realVertical.transform.SetParent(_activeClubHead.transform, false);
            realVertical.transform.localPosition = averagePosition * scaleDifference;
        }

        private void CreateStdEllipse(IList<PerformanceShot> shots, Vector3 averagePosition, IPoolable ellipsePoolable, Color color, float scaleDifference)
        {
            // Needs at least two shots; with fewer, the poolable is left untouched and no ellipse
            // is drawn.
            if (shots.Count < 2)
            {
                return;
            }

            ellipsePoolable.InitializePooledObject(true);

            var ellipse = ellipsePoolable.GetTransform().GetComponent<UILineRenderer>();

            ellipse.color = color;
            ellipse.LineThickness = 3.0f;
            ellipse.name = StandardDeviationEllipseClubViewLabel;
            Vector2 standardDevTable = GetStandardDeviationsOfClubPositions(shots, averagePosition);

            FlightEllipseCalculator ellipseCalculator = new FlightEllipseCalculator();

            float angleInRadians = 90f;

            float calcHorizDev = 0.0f;
            float calcVertDev = 0.0f;

            // Each axis is four times its standard deviation; when the horizontal spread is
            // larger, the two values are swapped and 90 is passed instead of 0; for example,
            // deviations (3, 1) give axes 4 and 12 with 90.
            if (standardDevTable.x > standardDevTable.y)
            {
                calcHorizDev = standardDevTable.y * 4.0f;
                calcVertDev = standardDevTable.x * 4.0f;
            }
            else
            {
                calcHorizDev = standardDevTable.x * 4.0f;
                calcVertDev = standardDevTable.y * 4.0f;
                angleInRadians = 0f;
            }

            Vector2[] getPoints = ellipseCalculator.CreateEllipseUI(calcHorizDev, calcVertDev, 0f, 0f, angleInRadians, 100);

            //LineRenderer Points.
            ellipse.Points = getPoints;

            ellipse.transform.SetParent(_activeClubHead.transform, false);
            ellipse.transform.localPosition = averagePosition * scaleDifference;
        }

        /// <summary>Resets the poolable marker objects back to the pool.</summary>
        private void ResetPoolableMarkerObjects()
        {
            // Hands back every marker taken from the pool and empties the list, so the next
            // PopulatePool starts from zero.
            for (int i = 0; i < _ballImpactMarkerComponents.Count; i++)
            {
                _ballImpactMarkerPool.AddPoolable(_ballImpactMarkerComponents[i]);
            }

            _ballImpactMarkerComponents.Clear();
        }

        /// <summary>Updates the position of the marker object based on the shot which was selected.</summary>
        /// <param name="shot">Shot that contains position to showcase.</param>
        /// <param name="ballImpactMarker">Ball Impact Marker component being manipulated.</param>
        /// <param name="isSelectedShot">True if this is the selected shot. False otherwise.</param>
        /// <returns>Whether or not the object was updated.</returns>
        private bool UpdateMarkerObject(PerformanceShot shot, ClubFaceImpactMarkerComponent ballImpactMarker, Color color, bool isSelectedShot, bool isUsedForHeatmap)
        {
            // The marker is activated only when the shot has both impact values; otherwise it
            // stays inactive and is not positioned.
            bool bValidShot = ServiceLocator.Instance.ViewDataFactory.CheckIfAllInListSet(
                                                shot, new List<ShotParameter>() { ShotParameter.ImpactLat, ShotParameter.ImpactVert });

            ballImpactMarker.InitializePooledObject(bValidShot);

            if (bValidShot)
            {
                Image image = ballImpactMarker?.GetImage();

                float fHoriz = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.ImpactLat).GetValue();
                float fVert = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.ImpactVert).GetValue();

                if (_activeClubFace)
                {
                    _activeClubFace.PositionImpactPoint(image, (fHoriz * -1.0f), fVert, isUsedForHeatmap);
                }

                // Reparenting to the active head means markers follow its rotation and mirroring.
                ballImpactMarker.GetTransform().SetParent(_activeClubHead);

                //Check if compare is active and set the heatmap as last sibling
                if (_heatmapController.IsCompareActive)
                {
                    // In compare mode the marker goes just below the heatmap and the heatmap is
                    // moved on top; otherwise the marker goes on top and the heatmap to the back.
                    ballImpactMarker.GetTransform().SetSiblingIndex(ballImpactMarker.GetTransform().parent.childCount - 2);
                    ballImpactMarker.GetTransform().parent.GetComponent<ClubFace>().GetHeatmap().SetAsLastSibling();
                }
                else
                {
                    ballImpactMarker.GetTransform().SetAsLastSibling();
                    ballImpactMarker.GetTransform().parent.GetComponent<ClubFace>().GetHeatmap().SetAsFirstSibling();
                }


                image.color = color;

                ballImpactMarker.GetTransform().localScale = Vector3.one;
            }

            return bValidShot;
        }

        /// <summary>
        /// Shows or hides the red line, the impact point, both arcs and the three face labels
        /// together.
        /// </summary>
        private void SetImagesToActive(bool active)
        {
            _clubHeadAngleRedLine.gameObject.SetActive(active);
            _impactPoint.gameObject.SetActive(active);
            _clubHeadAngleSolidArc.gameObject.SetActive(active);
            _clubHeadAngleLineArc.gameObject.SetActive(active);
            _impactHorizontalLabel.gameObject.SetActive(active);
            _impactVerticalLabel.gameObject.SetActive(active);
            _clubHeadAngleLabel.gameObject.SetActive(active);
        }
        #endregion

        #region Canvas Stack Functions
        /// <summary>
        /// Reapplies the stored handedness, which also redraws impact and angle, then rebuilds the
        /// markers if a group and a shot are still stored.
        /// </summary>
        protected override void VReapplyAllValues()
        {
            SetLeftHanded(m_bLeftHanded);

            if (_shotGroup != null && _selectedShot != null)
            {
                UpdateClubMarkerObjects(_shotGroup.Shots, _selectedShot);
            }
        }
        #endregion

        #region Base Data Source Events
        /// <summary>Clears any set or saved data when a session end event takes place.</summary>
        public override void ClearData()
        {
            // Stored readings are zeroed so that a later handedness redraw shows zero instead of
            // the old shot.
            _fCurrImpactH = 0.0f;
            _fCurrImpactV = 0.0f;
            _fCurrClubHeadAngle = 0.0f;

            _textVImpact.text = "";
            _textVImpactAmount.text = "";
            _textHImpact.text = "";
            _textHImpactAmount.text = "";
            _textLie.text = "";
            _textLieAmount.text = "";

            // Also nulls the view model, so later events do nothing until a new active shot is
            // set.
            ResetValuesForShot();
        }
        #endregion
    }
}
