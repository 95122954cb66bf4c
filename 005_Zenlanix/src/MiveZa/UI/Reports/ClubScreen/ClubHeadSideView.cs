/*
 * Draws a side view of the club head at impact with loft, angle of attack, launch angle and spin,
 * either for one shot or, through pooled colored lines, for many shots at once. Shot data arrives
 * through reactive subscriptions set up in Start. HandleShotAnalysis picks the club, the
 * handedness offsets and the shot, then hands them to SetValuesForShot or ResetValuesForShot,
 * which drive four setters. Each setter stores its raw value in an m_fCurr field, so SetLeftHanded
 * and VReapplyAllValues can redraw everything when handedness or a display setting changes.
 * SetClubType must run before any face-angle drawing, because the head rotation reads the current
 * club type and which head image is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using TMPro;
using Zenlanix.Pooling;
using Zenject;
using Zenlanix.EventSystem;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.Tools.Components.LeftMenu;
using static PRIBEVIO.StatusData;
using UniRx;
using SelmeDex.Models;
using Zenlanix.UnitDisplay;
using Zenlanix.DataStructures.Club;
using static Zenlanix.DataStructures.Club.Club;

namespace MiveZa.UI.Reports.ClubScreen
{
    public class ClubHeadSideView : ClubPanelBase
    {
        #region Variables
        /// <summary>
        /// Head images are indexed both by ClubHeadPaths values and by the ClubTypes value minus
        /// one in SetClubType, so the list order must match both enums.
        /// </summary>
        [Header("Club Heads")]
        public List<GameObject> m_ClubHeadImages;

        [Header("Club Face Angle")]
        public RectTransform m_ClubFaceAngleRedLine;
        public Image m_ClubFaceAngleSolidArc;
        public Image m_ClubFaceAngleLineArc;
        public TMP_Text m_ClubFaceAngleLabel;
        /// <summary>
        /// Passed to the arc helper as extra degrees for the loft arc.
        /// </summary>
        public float m_ClubFaceAngleArcExtraDegs = 8f;

        [Header("Club Path Angle")]
        public RectTransform m_ClubPathAngleRedLine;
        public Image m_ClubPathAngleSolidArc;
        public Image m_ClubPathAngleLineArc;
        public TMP_Text m_ClubPathAngleLabel;
        // This is to give it something beyond the club face angle arc.
        public float m_ClubPathAngleArcExtraDegs = 4f;

        [Header("Ball Path Angle")]
        public RectTransform m_BallAtOrigin;
        public RectTransform m_Ball;
        public RectTransform m_BallPathWhiteLine;
        public Image m_BallPathAngleSolidArc;
        public Image m_BallPathAngleLineArc;
        public TMP_Text m_BallPathAngleLabel;
        /// <summary>
        /// Supplies the colored lines drawn by SetDetailsView and SetSummaryView. Lines go back to
        /// this pool through ResetLines and through negative calls to PopulateLinePool.
        /// </summary>
        public ObjectPoolingController linePool;

        [Header("Ball Spin")]
        public TMP_Text m_BallSpinLabel;

        // This is to give it something beyond the ball path angle arc.
        public float m_BallPathAngleArcExtraDegs = 5f;
        // The distance to be between each ball in the spread of launch angle balls.
        // This units need to be in "Ball Ball Path Line Length Units" where the white line is 1 unit long.
        public float m_BallPathUnitDistanceBetweenBalls = 0.3f;

        /// <summary>
        /// Lines taken from linePool. The detail and summary views use this list in slots of three
        /// per shot: index i*3 is the lower loft line, i*3+1 the attack angle line and i*3+2 the
        /// upper loft line.
        /// </summary>
        private List<IPoolable> lineComponents = new List<IPoolable>();

        #region Serialized Fields
        [Header("Serialized Fields")]
        [SerializeField] private TMP_Text textAoAHeader;
        [SerializeField] private TMP_Text textAoAAmount;

        [SerializeField] private TMP_Text textLoftHeader;
        [SerializeField] private TMP_Text textLoftAmount;

        [SerializeField] private TMP_Text textLaunchAngleHeader;
        [SerializeField] private TMP_Text textLaunchAngleAmount;

        [SerializeField] private TMP_Text textBallSpinHeader;
        [SerializeField] private TMP_Text textBallSpinAmount;

        [Header("Aspect ratio fitter")]
        [SerializeField] private TextAspectRatioFitterController aspectRatioFitterController;

        // Handed Settings
        private Vector2 parentAoAOffset;
        private Vector2 parentAoAOffsetForSecondMonitor;
        private Vector2 parentLoftOffset;
        private Vector2 parentLaunchAngleOffset;
        private Vector2 parentBallSpinOffset;

        [Header("Offsets Rgiht Handed")]
        [SerializeField] private Vector2 parentAoAOffsetRight;
        [SerializeField] private Vector2 parentAoAOffsetForSecondMonitorRight;
        [SerializeField] private Vector2 parentLoftOffsetRight;
        [SerializeField] private Vector2 parentLaunchAngleOffsetRight;
        [SerializeField] private Vector2 parentBallSpinOffsetRight;

        [Header("Offsets Left Handed")]
        [SerializeField] private Vector2 parentAoAOffsetLeft;
        [SerializeField] private Vector2 parentAoAOffsetForSecondMonitorLeft;
        [SerializeField] private Vector2 parentLoftOffsetLeft;
        [SerializeField] private Vector2 parentLaunchAngleOffsetLeft;
        [SerializeField] private Vector2 parentBallSpinOffsetLeft;

        [Header("Club Face Angle Offsets")]
        [SerializeField] private float driverEulerZOffset;
        [SerializeField] private float fairwayEulerZOffset;
        [SerializeField] private float hybridEulerZOffset;
        [SerializeField] private float ironEulerZOffset;
        [SerializeField] private float wedgeEulerZOffset;
        [SerializeField] private float pwEulerZOffset;
        [SerializeField] private float iron3EulerZOffset;
        [SerializeField] private float iron6EulerZOffset;
        [SerializeField] private float iron9EulerZOffset;

        /// <summary>
        /// Fixed correction that SetClubPathAngle subtracts from or adds to the attack angle label
        /// offset, on top of the handed offset.
        /// </summary>
        private Vector2 aoaOffset = new Vector2(30, 60);

        [Header("Options")]
        [SerializeField] private bool usedAsSecondScreenInfo = false;
        #endregion

        private ClubTypes m_eCurrClubType = ClubTypes.DR;
        private RectTransform m_ActiveClubHead;
        /// <summary>
        /// Raw values as last received, kept before clamping or the no-data check, so SetLeftHanded
        /// can replay them through the setters.
        /// </summary>
        private float m_fCurrClubFaceAngle;
        private float m_fCurrClubPathAngle;
        private float m_fCurrBallLaunchAngle;
        private float m_fCurrBallBackSpin;
        private float m_fCurrBallTotalSpin;
        /// <summary>
        /// Extra horizontal shift added to the spin label's offset for left-handed players only.
        /// </summary>
        private const float textBallSpinOffset = 20;
        private Vector2 lastBallInFlightPosition;

        /// <summary>
        /// Localization keys passed to LanguageProcessor.GetString. DriverName is instead compared
        /// with the lowercased club name in SetClubType.
        /// </summary>
        private const string LoftLabel = "loft";
        private const string UpKey = "up";
        private const string DownKey = "down";
        private const string AoAKey = "AoA";
        private const string LaunchAngleKey = "Launch Angle";
        private const string BackSpinKey = "back spin";
        private const string TotalSpinKey = "total spin";
        private const string DriverName = "dr";

        [Inject] private LeftMenuDataAggregator _leftMenuDataAggregator;
        private ShotViewModel _shotViewModel;
        private IDisposable _disposable;


        #endregion
        /// <summary>
        /// A positive amount appends that many lines from linePool to lineComponents. A negative
        /// amount returns up to that many lines whose GameObject is inactive and removes them from
        /// the list. Zero does nothing. For example, with two shots the views request 6 lines; if
        /// one shot lacks attack angle data, skippedLines is 1 and a call with -1 returns one
        /// inactive line, or none if every line is active.
        /// </summary>
        private void PopulateLinePool(int amountNeeded)
        {
            if (amountNeeded > 0)
            {
                List<IPoolable> poolables = linePool.GetPoolables(amountNeeded);
                for (int i = 0; i < poolables.Count; i++)
                {
                    lineComponents.Add(poolables[i]);
                }
            }
            else if (amountNeeded < 0)
            {
                List<IPoolable> poolablesToRemove =
                    lineComponents.FindAll(delegate (IPoolable comp)
                    {
                        return !comp.GetTransform().gameObject.activeSelf;
                    });

                // The loop stops at whichever runs out first, the requested count or the inactive
                // lines, so asking to remove more lines than are inactive never removes an active
                // one.
                for (int i = 0; i < -amountNeeded && i < poolablesToRemove.Count; i++)
                {
                    // The index is looked up again on each pass because RemoveAt shifts the
                    // positions of the later entries.
                    int currIndex = lineComponents.IndexOf(poolablesToRemove[i]);
                    linePool.AddPoolable(lineComponents[currIndex]);
                    lineComponents.RemoveAt(currIndex);
                }
            }
        }
         
        /// <summary>
        /// Subscribes to the shot source, session clearing, session end, polarity and handedness
        /// changes. AddTo(this) ties each subscription to this component's lifetime. Afterwards the
        /// head image is set from the active shot group's club, if there is one.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            _sessionDataSource.OnShotSetAsActiveObservable
                .Subscribe(OnShotSetAsActive)
                .AddTo(this);

            _sessionDataSource.OnSetActiveShotAsNullObservable
                .Subscribe(delegate (Unit _) { ClearData(); })
                .AddTo(this);

            // The session-ended event is a plain Action delegate, so FromEvent wraps it as an
            // observable. ObserveOnMainThread moves the clear onto Unity's main thread, because
            // the event may be raised on another thread.
            Observable.FromEvent<Action>(
                    handler => handler,
                    h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= h)
                .ObserveOnMainThread()
                .Subscribe(_ => ClearData())
                .AddTo(this);

            ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable
                .ObserveOnMainThread()
                .Subscribe(OnPolaritySystemChange)
                .AddTo(this);

            _leftMenuDataAggregator
                .OnHandednessChangeObservable
                .Subscribe(delegate { HandleShotAnalysis(); })
                .AddTo(this);

            // The pattern matches only when a shot group exists and its Club is not null.
            var shotGroup = _sessionDataSource.GetActiveShotGroup();
            if (shotGroup is { Club: { } })
            {
                var clubType = (ClubTypes)shotGroup.Club.ClubType;
                var clubName = shotGroup.Club.ClubName;
                SetClubType(clubType, clubName);
            }
        }

        /// <summary>
        /// The new polarity is not used directly, because SetClubPathAngle reads the selected
        /// polarity from settings when HandleShotAnalysis redraws.
        /// </summary>
        private void OnPolaritySystemChange(Polarity pole)
        {
            HandleShotAnalysis();
        }

        /// <summary>
        /// A null subject clears the view. Otherwise the earlier subscription is disposed, and
        /// every value the subject emits stores its current model and redraws. A second watcher
        /// polls the shot's ClubData once per frame until it becomes non-null, then redraws once
        /// more, so club data that arrives late still appears.
        /// </summary>
        private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> subject)
        {
            if (subject == null)
            {
                ClearData();
                return;
            }
            _disposable?.Dispose();
            Observable.Create<Unit>(observer =>
            {
                _disposable = subject.Subscribe(model =>
                {
                    _shotViewModel = subject.Value;
                    HandleShotAnalysis();
                    observer.OnCompleted();

                }).AddTo(this);
                return Disposable.Empty;
            }).Subscribe();


            Observable.Create<Unit>(observer =>
            {
                // TakeWhile completes on the first non-null ClubData, and the completion handler
                // does the redraw; the per-value handler is empty on purpose. When ClubData is
                // already set, completion happens at once.
                subject.Value.Value
                    .ObserveEveryValueChanged(shot => shot.ClubData)
                    .TakeWhile(clubData => clubData == null)
                    .Subscribe(
                        clubData =>
                        {

                        },
                        () =>
                        {
                            HandleShotAnalysis();
                            observer.OnCompleted();
                        });
                return Disposable.Empty;
            }).Subscribe();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        /// <summary>
        /// Copies the left or right handed offset set into the working fields that every label
        /// setter reads.
        /// </summary>
        private void ChooseOffset(bool isLeftHanded)
        {
            if (isLeftHanded)
            {
                parentAoAOffset = parentAoAOffsetLeft;
                parentAoAOffsetForSecondMonitor = parentAoAOffsetForSecondMonitorLeft;
                parentLoftOffset = parentLoftOffsetLeft;
                parentLaunchAngleOffset = parentLaunchAngleOffsetLeft;
                parentBallSpinOffset = parentBallSpinOffsetLeft;
            }
            else
            {
                parentAoAOffset = parentAoAOffsetRight;
                parentAoAOffsetForSecondMonitor = parentAoAOffsetForSecondMonitorRight;
                parentLoftOffset = parentLoftOffsetRight;
                parentLaunchAngleOffset = parentLaunchAngleOffsetRight;
                parentBallSpinOffset = parentBallSpinOffsetRight;
            }
        }

        /// <summary>
        /// Does nothing while the GameObject is inactive or no shot is held. A shot without a group
        /// clears the view instead. Handedness comes from the unit display settings, and the
        /// offsets are chosen before drawing, since all four setters read them.
        /// </summary>
        private void HandleShotAnalysis()
        {
            if (!gameObject.activeSelf)
                return;

            if (_shotViewModel?.Value == null)
                return;

            PerformanceShot shot = _shotViewModel.Value;
            ShotGroup shotGroup = _shotViewModel.Value.ShotGroup;
            if (shotGroup == null) {
                ClearData();
                return;
            }
            // A group without a Club falls back to the driver type and its own ClubName.
            ClubTypes clubType = shotGroup.Club != null ? (ClubTypes)shotGroup.Club.ClubType : ClubTypes.DR;
            string clubName = shotGroup.Club == null ? shotGroup.ClubName : shotGroup.Club.ClubName;
            bool isLeftHanded = !ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded();

            ChooseOffset(isLeftHanded);

            if (shot != null)
            {
                if (usedAsSecondScreenInfo)
                {
                    ShotGroup group = shot.ShotGroup;
                    ClubTypes newClubType = group.Club != null ? (ClubTypes)group.Club.ClubType : ClubTypes.DR;
                    string newClubName = group.Club == null ? group.ClubName : group.Club.ClubName;
                    SetValuesForShot(shot, isLeftHanded, newClubType, newClubName);
                }
                else
                {
                    SetValuesForShot(shot, isLeftHanded, clubType, clubName);
                }
            }
            else if (usedAsSecondScreenInfo)
            {
                ResetValuesForShot(isLeftHanded, clubType, clubName);
            }
            else
            {
                ResetValuesForShot(isLeftHanded, clubType, clubName);
            }
        }

        /// <summary>
        /// Returns every drawn line to the pool and empties the list, so the detail and summary
        /// views start from zero before they request lines.
        /// </summary>
        public void ResetLines()
        {
            foreach (IPoolable poolable in lineComponents)
            {
                linePool.AddPoolable(poolable);
            }

            lineComponents.Clear();
            PopulateLinePool(0);
        }

        /// <summary>
        /// Overlays three lines for each shot in the group, colored by that shot's group color. The
        /// single-shot overlays are hidden, and the head is turned to the average loft when that
        /// value is set. For example, a right-handed loft of 10 gives lines at -80 and 100 degrees,
        /// and an attack angle of -3 gives 177 degrees. Left-handed, the scalar is -1, so the loft
        /// lines sit at -100 and 80.
        /// </summary>
        public void SetDetailsView(ShotGroup shotGroup)
        {
            ResetLines();
            // Three lines are requested per shot before any data is checked. Slots for missing
            // data are counted in skippedLines and handed back at the end.
            PopulateLinePool(shotGroup.Shots.Count * 3);
            SetImagesToActive(false);

            // SET CLUB HEAD FOR THIS
            if (null != m_ActiveClubHead)
            {
                // We want to verify we have data for this club head before we try to display it
                PerformanceShot averageShotData = ClubReportScreen.GetAverageShotForClubView(shotGroup.Shots);
                // RotateClubHead needs m_ActiveClubHead, which the null check above guarantees. It
                // is only called when the average loft is set.
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShotData, ShotParameter.ClubLoft))
                {
                    RotateClubHead(averageShotData.ClubData.Loft_DEG);
                }
            }

            // Slot indexes stay fixed at i*3 even when earlier shots skip lines, so a skipped slot
            // is simply left undrawn.
            int skippedLines = 0;
            for (int i = 0; i < shotGroup.Shots.Count; i++)
            {
                bool showLoft = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(shotGroup.Shots[i], ShotParameter.ClubLoft);
                bool showAoA = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(shotGroup.Shots[i], ShotParameter.AttackAngle);

                if (showLoft)
                {
                    SetLine(lineComponents[i * 3], m_ClubPathAngleRedLine.transform.localPosition, (m_fLeftHandScalar * shotGroup.Shots[i].ClubData.Loft_DEG) - 90, shotGroup.Shots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }

                if (showAoA)
                {
                    SetLine(lineComponents[(i * 3) + 1], m_ClubPathAngleRedLine.transform.localPosition, 180 + (m_fLeftHandScalar * shotGroup.Shots[i].ClubData.AngleOfAttack_DEG), shotGroup.Shots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }

                if (showLoft)
                {
                    SetLine(lineComponents[(i * 3) + 2], m_ClubPathAngleRedLine.transform.localPosition, 90 + (m_fLeftHandScalar * shotGroup.Shots[i].ClubData.Loft_DEG), shotGroup.Shots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }
            }
            PopulateLinePool(-skippedLines);
        }

        /// <summary>
        /// Does the same as SetDetailsView but takes one already averaged shot per entry, so each
        /// line carries that average's group color.
        /// </summary>
        public void SetSummaryView(List<PerformanceShot> averageShots)
        {
            ResetLines();
            PopulateLinePool(averageShots.Count * 3);
            SetImagesToActive(false);

            // SET CLUB HEAD FOR THIS
            if (null != m_ActiveClubHead)
            {
                // We want to verify we have data for this club head before we try to display it
                PerformanceShot averageShotData = ClubReportScreen.GetAverageShotForClubView(averageShots);
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShotData, ShotParameter.ClubLoft))
                {
                    RotateClubHead(averageShotData.ClubData.Loft_DEG);
                }
            }

            int skippedLines = 0;
            for (int i = 0; i < averageShots.Count; i++)
            {
                bool showLoft = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShots[i], ShotParameter.ClubLoft);
                bool showAoA = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShots[i], ShotParameter.AttackAngle);

                if (showLoft)
                {
                    SetLine(lineComponents[i * 3], m_ClubPathAngleRedLine.transform.localPosition, (m_fLeftHandScalar * averageShots[i].ClubData.Loft_DEG) - 90, averageShots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }

                if (showAoA)
                {
                    SetLine(lineComponents[(i * 3) + 1], m_ClubPathAngleRedLine.transform.localPosition, 180 + (m_fLeftHandScalar * averageShots[i].ClubData.AngleOfAttack_DEG), averageShots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }

                if (showLoft)
                {
                    SetLine(lineComponents[(i * 3) + 2], m_ClubPathAngleRedLine.transform.localPosition, 90 + (m_fLeftHandScalar * averageShots[i].ClubData.Loft_DEG), averageShots[i].ShotGroup.Color);
                }
                else
                {
                    skippedLines++;
                }
            }
            PopulateLinePool(-skippedLines);
        }

        /// <summary>
        /// Activates a pooled line, colors it and parents it under the white line's parent.
        /// worldPositionStays is false, so the position given, which comes from the red line's
        /// local position, is read in that shared parent's space. Set as last sibling, the line
        /// draws on top of the other children. The angle replaces only the z part of the line's
        /// world euler angles.
        /// </summary>
        private void SetLine(IPoolable poolable, Vector3 position, float angle, Color color)
        {
            poolable.InitializePooledObject(true);
            RectTransform lineRect = poolable.GetTransform().GetComponent<RectTransform>();

            lineRect.GetComponent<Image>().color = color;

            // parent to ball path white line
            lineRect.SetParent(m_BallPathWhiteLine.transform.parent, false);
            lineRect.GetComponent<ResizeKeepPivot>().InitializeAsync();

            // SET POSITION OF LINE
            lineRect.transform.localPosition = position;

            // set as last sibling
            lineRect.SetAsLastSibling();

            // SET ROTATION OF LINE
            Vector3 currAngle = lineRect.eulerAngles;
            currAngle.z = angle;
            lineRect.eulerAngles = currAngle;
        }

        // This function is used with HandShotAnalysis to get the static clubhead picture only.. This is not used for the heart of the shotTree
        public void SetValuesForShot(PerformanceShot xShotData, bool bIsPlayerLeftHanded, ClubTypes eClubType, string clubName)
        {
            SetImagesToActive(true);
            SetClubType(eClubType, clubName);

            bool useTiltAxis = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.Total;

            if (xShotData.ClubData != null)
            {
                SetClubFaceAngle(xShotData.ClubData.Loft_DEG);
                SetClubPathAngle(xShotData.ClubData.AngleOfAttack_DEG);
            }
            else
            {
                // Any value of magnitude 100 or more counts as no data in both setters, so this
                // sends them down their "-" path.
                SetClubFaceAngle(10000);
                SetClubPathAngle(10000);
            }
            if (xShotData.BallData != null)
            {
                ViewDataFactory instance = ServiceLocator.Instance.ViewDataFactory;
                DataInfo launchAngleData = instance.GetDataInfoFromShot(xShotData, ShotParameter.LaunchAngle);
                DataInfo backSpinData = instance.GetDataInfoFromShot(xShotData, ShotParameter.BackSpin);
                DataInfo totalSpinData = instance.GetDataInfoFromShot(xShotData, ShotParameter.TotalSpin);
                SetBallLaunchAngle(launchAngleData.GetValue());
                SetBallBackSpinRPM(backSpinData.GetValue(), useTiltAxis, totalSpinData.GetValue());
            }

            SetLeftHanded(bIsPlayerLeftHanded, useTiltAxis);
        }

        /// <summary>
        /// Drops the held shot, so HandleShotAnalysis returns early until a new one is set. The
        /// view then gets the given handedness and club, and the head goes to its default pose with
        /// every label empty. SetClubType has to come before GetDefaultFaceAngle, because that
        /// method reads the stored type and the active image. With setValue false the loft text
        /// stays blank even though the angle is not zero.
        /// </summary>
        public void ResetValuesForShot(bool isLeftHanded, ClubTypes clubType, string clubName)
        {
            _shotViewModel = null;
            SetLeftHanded(isLeftHanded, false);
            SetClubType(clubType, clubName);
            SetBallLaunchAngle(0);

            float clubFaceAngle = GetDefaultFaceAngle(clubType);
            SetClubFaceAngle(clubFaceAngle, false);
            SetClubPathAngle(0);
            SetBallBackSpinRPM(0, false, 0);

            m_BallSpinLabel.text = "";
            m_BallPathAngleLabel.text = "";
            m_ClubFaceAngleLabel.text = "";
            m_ClubPathAngleLabel.text = "";
            textLoftAmount.text = "";
            textLoftHeader.text = "";
            textAoAAmount.text = "";
            textAoAHeader.text = "";
            textBallSpinAmount.text = "";
            textBallSpinHeader.text = "";
            textLaunchAngleAmount.text = "";
            textLaunchAngleHeader.text = "";
        }

        /// <summary>
        /// Picks the same per-club offset as RotateClubHead and returns it negated, so passing the
        /// result to RotateClubHead gives a net z of zero. For example, a driver offset of 5
        /// returns -5, and the head ends at the scalar times (-5 + 5), which is 0. The choice
        /// follows the stored m_eCurrClubType and which head image is active.
        /// </summary>
        private float GetDefaultFaceAngle(ClubTypes clubType)
        {
            float eulerZ = 0;
            switch (m_eCurrClubType)
            {
                case ClubTypes.DR:
                    eulerZ = driverEulerZOffset;
                    break;
                case ClubTypes.Wood:
                    eulerZ = fairwayEulerZOffset;

                    // A wood whose name selected the driver image uses the driver offset.
                    if (m_ClubHeadImages[(int)ClubHeadPaths.DR].gameObject.activeSelf)
                    {
                        eulerZ = driverEulerZOffset;
                    }
                    break;
                case ClubTypes.Hybrid:
                    eulerZ = hybridEulerZOffset;
                    break;
                case ClubTypes.Iron:
                    eulerZ = ironEulerZOffset;
                    if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_1_4].gameObject.activeSelf)
                    {
                        eulerZ = iron3EulerZOffset;
                    }
                    else if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_5_7].gameObject.activeSelf)
                    {
                        eulerZ = iron6EulerZOffset;
                    }
                    else if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_8_9_PW].gameObject.activeSelf)
                    {
                        eulerZ = iron9EulerZOffset;
                    }
                    break;
                case ClubTypes.Wedge:
                    eulerZ = wedgeEulerZOffset;
                    if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_8_9_PW].gameObject.activeSelf)
                    {
                        eulerZ = iron9EulerZOffset;
                    }
                    break;

            }

            // A club type outside these cases leaves eulerZ at 0.
            return -eulerZ;
        }

        /// <summary>
        /// Shows or hides all the single-shot overlays and labels together. The detail and summary
        /// views hide them and draw pooled lines instead.
        /// </summary>
        private void SetImagesToActive(bool active)
        {
            m_ClubFaceAngleRedLine.gameObject.SetActive(active);
            m_ClubFaceAngleSolidArc.gameObject.SetActive(active);
            m_ClubFaceAngleLineArc.gameObject.SetActive(active);
            m_ClubPathAngleRedLine.gameObject.SetActive(active);
            m_ClubPathAngleSolidArc.gameObject.SetActive(active);
            m_ClubPathAngleLineArc.gameObject.SetActive(active);
            m_BallAtOrigin.gameObject.SetActive(active);
            m_Ball.gameObject.SetActive(active);
            m_BallPathAngleSolidArc.gameObject.SetActive(active);
            m_BallPathAngleLineArc.gameObject.SetActive(active);
            m_BallPathWhiteLine.gameObject.SetActive(active);
            m_ClubFaceAngleLabel.gameObject.SetActive(active);
            m_ClubPathAngleLabel.gameObject.SetActive(active);
            m_BallPathAngleLabel.gameObject.SetActive(active);
            m_BallSpinLabel.gameObject.SetActive(active);
        }

        /// <summary>
        /// Redraws everything with the current handedness and the spin mode now selected in
        /// settings.
        /// </summary>
        protected override void VReapplyAllValues()
        {
            bool useTiltAxis = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.Total;
            SetLeftHanded(m_bLeftHanded, useTiltAxis);
        }

        /// <summary>
        /// Hides every head image, then shows one. The default index is the ClubTypes value minus
        /// one, but a club name can override it. A null name falls back to the enum's name, so a
        /// driver without a name still matches "dr". For example, "7I" lowercases to "7i" and shows
        /// the 5 to 7 iron head, and ClearData's "Dr" shows the driver head. The name test runs
        /// whatever the type is.
        /// </summary>
        public void SetClubType(ClubTypes eClubType, string clubName)
        {
            m_eCurrClubType = eClubType;
            int imageIndex = (int)eClubType - 1;

            for (int i = 0; i < m_ClubHeadImages.Count; i++)
            {
                m_ClubHeadImages[i].SetActive(false);
            }

            if (clubName == null)
            {
                // Clubs custom imported without club picks don't come in with a club name, so it's part of the 
                // ClubType
                clubName = eClubType.ToString();
            }

            if (clubName.ToLower().Equals(DriverName))
            {
                imageIndex = (int)ClubHeadPaths.DR;
            }
            else if (clubName.ToLower().Equals("1i") || clubName.ToLower().Equals("2i") ||
                      clubName.ToLower().Equals("3i") || clubName.ToLower().Equals("4i"))
            {
                imageIndex = (int)ClubHeadPaths.IRON_1_4;
            }
            else if (clubName.ToLower().Equals("5i") || clubName.ToLower().Equals("6i") ||
                      clubName.ToLower().Equals("7i"))
            {
                imageIndex = (int)ClubHeadPaths.IRON_5_7;
            }
            else if (clubName.ToLower().Equals("8i") || clubName.ToLower().Equals("9i") ||
                      clubName.ToLower().Equals("pw"))
            {
                imageIndex = (int)ClubHeadPaths.IRON_8_9_PW;
            }

            m_ClubHeadImages[imageIndex].SetActive(true);

            m_ActiveClubHead = m_ClubHeadImages[imageIndex].GetComponent<RectTransform>();
        }

        /// <summary>
        /// Values of magnitude 100 or more mean no data: the raw value is still stored, the drawing
        /// uses 0 and the amount reads "-". fracDegs holds the angle in whole tenths, truncated, so
        /// 0.05 becomes 0 and shows "0°" while 12.34 shows "12.3°". The red line gets only the loft
        /// times the hand scalar, while the head also gets the per-club offset. With setValue false
        /// a non-zero angle leaves the amount blank.
        /// </summary>
        private void SetClubFaceAngle(float fAngDegs, bool setValue = true)
        {
            bool noData = fAngDegs <= -100.0f || fAngDegs >= 100.0f;

            m_fCurrClubFaceAngle = fAngDegs;

            if (noData)
            {
                fAngDegs = 0f;
            }

            fAngDegs = Mathf.Clamp(fAngDegs, -100f, 100f);

            float extAngDegs = Mathf.Abs(fAngDegs);
            int fracDegs = (int)(fAngDegs * 10);

            if (null != m_ActiveClubHead)
            {
                // The head is turned only when SetClubType has chosen one, so calling this before
                // SetClubType skips the head and the red line.
                RotateClubHead(fAngDegs);

                // Turn the line to align
                // Get the current val and then set this
                Vector3 newAngle = m_ActiveClubHead.eulerAngles;
                newAngle.z = m_fLeftHandScalar * fAngDegs;
                m_ClubFaceAngleRedLine.eulerAngles = newAngle;
            }

            Vector2 arcLinePosition;
            arcLinePosition = ArcSolidAndLine.HelperSetArcAndLine(m_ClubFaceAngleSolidArc, m_ClubFaceAngleLineArc,
                                                                  -fAngDegs, m_ClubFaceAngleArcExtraDegs, true);

            textLoftHeader.text = LanguageProcessor.GetString(LoftLabel);
            if (!noData)
            {
                if (fracDegs == 0)
                {
                    textLoftAmount.text = "0°";
                }
                else if (setValue)
                {
                    textLoftAmount.text = fAngDegs.ToString("F1") + "°";
                }
                else
                {
                    textLoftAmount.text = "";
                }
            }
            else
            {
                // In the no-data case this second rotation overrides the one made with 0 above,
                // leaving the head at a net z of zero.
                var driverFaceAngle = GetDefaultFaceAngle(m_eCurrClubType);
                RotateClubHead(driverFaceAngle);

                textLoftAmount.text = "-";
            }

            // Loft text is aligned to the right for right-handed players, which is the opposite of
            // the attack angle text.
            if (!ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded())
            {
                textLoftHeader.alignment = TextAlignmentOptions.BottomLeft;
                textLoftAmount.alignment = TextAlignmentOptions.TopLeft;
            }
            else
            {
                textLoftHeader.alignment = TextAlignmentOptions.BottomRight;
                textLoftAmount.alignment = TextAlignmentOptions.TopRight;
            }

            var rectPivot = m_ClubFaceAngleLabel.rectTransform.pivot;
            // The label's pivot and the sign of its x offset flip with the sign of the drawn
            // angle, so the label grows away from the line on either side.
            rectPivot.x = ((m_fLeftHandScalar * fAngDegs) < 0) ? 0 : 1;
            m_ClubFaceAngleLabel.rectTransform.pivot = rectPivot;

            var xOffset = ((m_fLeftHandScalar * fAngDegs) < 0) ? parentLoftOffset.x : -parentLoftOffset.x;
            var yOffset = parentLoftOffset.y;
            var offset = new Vector2(xOffset, yOffset);

            ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, offset);

            arcLinePosition.x = -76; // between most shots
            arcLinePosition.y = 10; // Between Most Shots

            SetMirrored(m_bLeftHanded, m_ClubFaceAngleLabel.transform);
        }

        /// <summary>
        /// Sets the active head's z rotation to the scalar times the sum of the angle and the
        /// per-club offset. For example, a loft of 10 with an iron offset of 4 gives 14
        /// right-handed and -14 left-handed. m_ActiveClubHead must already be set.
        /// </summary>
        private void RotateClubHead(float fAngDegs)
        {
            float faceAngleGroove = 0f;

            switch (m_eCurrClubType)
            {
                case ClubTypes.DR:
                    faceAngleGroove = driverEulerZOffset;
                    break;
                case ClubTypes.Wood:
                    faceAngleGroove = fairwayEulerZOffset;

                    if (m_ClubHeadImages[(int)ClubHeadPaths.DR].gameObject.activeSelf)
                    {
                        faceAngleGroove = driverEulerZOffset;
                    }
                    break;
                case ClubTypes.Hybrid:
                    faceAngleGroove = hybridEulerZOffset;
                    break;
                case ClubTypes.Iron:
                    faceAngleGroove = ironEulerZOffset;
                    if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_1_4].gameObject.activeSelf)
                    {
                        faceAngleGroove = iron3EulerZOffset;
                    }
                    else if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_5_7].gameObject.activeSelf)
                    {
                        faceAngleGroove = iron6EulerZOffset;
                    }
                    else if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_8_9_PW].gameObject.activeSelf)
                    {
                        faceAngleGroove = iron9EulerZOffset;
                    }
                    break;
                case ClubTypes.Wedge:
                    faceAngleGroove = wedgeEulerZOffset;
                    if (m_ClubHeadImages[(int)ClubHeadPaths.IRON_8_9_PW].gameObject.activeSelf)
                    {
                        faceAngleGroove = iron9EulerZOffset;
                    }
                    break;

            }
            // Get the current val and then set this
            Vector3 newAngle = m_ActiveClubHead.eulerAngles;
            newAngle.z = m_fLeftHandScalar * (fAngDegs + faceAngleGroove);
            m_ActiveClubHead.eulerAngles = newAngle;
        }

        /// <summary>
        /// Handles the no-data case like the loft setter, then clamps to -90 to 90. The red line
        /// ends with z equal to the scalar times the angle, because the negated vector also negates
        /// the already negated z. Under the LR polarity the header gets an up or down tag and the
        /// amount is shown without a sign. Otherwise the amount carries "+" or "-"; for example,
        /// -2.46 shows "-2.5°", since F1 rounds the absolute value.
        /// </summary>
        private void SetClubPathAngle(float fAngDegs)
        {
            bool noData = fAngDegs <= -100.0f || fAngDegs >= 100.0f;

            m_fCurrClubPathAngle = fAngDegs;

            if (noData)
            {
                fAngDegs = 0;
            }
            fAngDegs = Mathf.Clamp(fAngDegs, -90f, 90f);

            float extAngDegs = Mathf.Abs(fAngDegs);
            int fracDegs = (int)(fAngDegs * 10);

            // turn red line
            Vector3 newAngle = m_ClubPathAngleRedLine.eulerAngles;
            newAngle.z = m_fLeftHandScalar * -fAngDegs;
            m_ClubPathAngleRedLine.eulerAngles = -newAngle;
            
            Vector2 arcLinePosition;
            arcLinePosition = ArcSolidAndLine.HelperSetArcAndLine(m_ClubPathAngleSolidArc, m_ClubPathAngleLineArc,
                                                                  fAngDegs, m_ClubPathAngleArcExtraDegs, bMirrorInHoriz: true);
            
            bool appendPolarity = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;
            // An angle of exactly 0 takes the down tag, because only positive angles count as up.
            string aoaTag = fAngDegs > 0 ? LanguageProcessor.GetString(UpKey) : LanguageProcessor.GetString(DownKey);
            aoaTag = $"<lowercase>{aoaTag}</lowercase>";
            string headerText = LanguageProcessor.GetString(AoAKey);
            if (appendPolarity)
                headerText = $"{headerText}\n{aoaTag}";

            textAoAHeader.text = headerText;
            if (!noData)
            {
                if (fracDegs == 0)
                {
                    textAoAAmount.text = "0°";
                }
                else if (appendPolarity)
                {
                    textAoAAmount.text = extAngDegs.ToString("F1") + "°";
                }
                else
                {
                    string polarity = "";
                    if (fAngDegs > 0)
                    {
                        polarity = "+";
                    }
                    else
                    {
                        polarity = "-";
                    }
                    textAoAAmount.text = polarity + extAngDegs.ToString("F1") + "°";
                }
            }
            else
            {
                textAoAAmount.text = "-";
            }

            if (ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded())
            {
                textAoAHeader.alignment = TextAlignmentOptions.BottomLeft;
                textAoAAmount.alignment = TextAlignmentOptions.TopLeft;
            }
            else
            {
                textAoAHeader.alignment = TextAlignmentOptions.BottomRight;
                textAoAAmount.alignment = TextAlignmentOptions.TopRight;
            }
            
            var rectPivot = m_ClubPathAngleLabel.rectTransform.pivot;
            rectPivot.y = fAngDegs >= 0f ? 0f : 1f;
            m_ClubPathAngleLabel.rectTransform.pivot = rectPivot;

            var offset = usedAsSecondScreenInfo ? parentAoAOffsetForSecondMonitor : parentAoAOffset;
            var leftOffsetX = usedAsSecondScreenInfo ? 20 : -150;
            var rightOffsetX = usedAsSecondScreenInfo ? -40 : 0;
            // x takes the right-side form when the scalar times the angle is 0 or more, and the
            // left-side form otherwise. For example, with a handed offset of (100, 40) on the main
            // screen, an angle of 2 gives (70, -50) and an angle of -2 gives (-220, 190).
            var xOffset = (m_fLeftHandScalar * fAngDegs >= 0) ? offset.x - aoaOffset.x + rightOffsetX :
                                                                -offset.x + aoaOffset.x + leftOffsetX;

            var yOffset =  fAngDegs >= 0 ? -offset.y - aoaOffset.y + 50 : offset.y + 150;
            var vector = new Vector2(xOffset, yOffset);

            ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, vector);

            arcLinePosition.y = -73f;

            SetMirrored(m_bLeftHanded, m_ClubPathAngleLabel.transform);
        }

        /// <summary>
        /// The raw value is stored, and the drawing is clamped to 0 to 90, so a negative launch
        /// draws flat. The ball starts at the center of the origin ball's rect. It is moved along
        /// the rotated direction by the white line's width, so with a width of 200 and an angle of
        /// 0 it sits 200 units along x. The white line and the arc are anchored at the start point.
        /// The amount always shows a number, such as "0.0°".
        /// </summary>
        private void SetBallLaunchAngle(float fAngDegs)
        {
            m_fCurrBallLaunchAngle = fAngDegs;
            fAngDegs = Mathf.Clamp(fAngDegs, 0f, 90f);

            float extAngDegs = Mathf.Abs(fAngDegs);

            // We need to get the center of the bigger image in order to make the smaller image relative to that center.
            Vector2 BallInitialPosition = new Vector2(m_BallAtOrigin.localPosition.x, m_BallAtOrigin.localPosition.y) + m_BallAtOrigin.rect.center;

            // The line object must have it's pivot/ after scaling point set to the left center.
            Vector2 dirVector = new Vector2(1, 0);
            dirVector = Vector2DUtils.RotateVector2D(dirVector, -fAngDegs);

            float whiteLineWidth = m_BallPathWhiteLine.GetComponent<RectTransform>().sizeDelta.x;
            Vector2 ballTargetPosition = BallInitialPosition + (whiteLineWidth * dirVector);

            // Snap the ball to the end of the white line.
            m_Ball.localPosition = ballTargetPosition;

            // Put white line on ball
            m_BallPathWhiteLine.localPosition = BallInitialPosition;
            Vector3 newAngle = m_BallPathWhiteLine.eulerAngles;
            newAngle.z = m_fLeftHandScalar * fAngDegs;
            m_BallPathWhiteLine.eulerAngles = newAngle;

            // Put arc on ball
            m_BallPathAngleSolidArc.rectTransform.localPosition = BallInitialPosition;
            Vector2 arcLinePosition = ArcSolidAndLine.HelperSetArcAndLine(m_BallPathAngleSolidArc,
                                                                           m_BallPathAngleLineArc, -fAngDegs,
                                                                           m_BallPathAngleArcExtraDegs);

            // Maintain the last arc line position in order to leave the arc in the screen after view is cleared.
            lastBallInFlightPosition = arcLinePosition;

            // SET TEXT FOR LAUNCH ANGLE
            textLaunchAngleHeader.text = LanguageProcessor.GetString(LaunchAngleKey);
            textLaunchAngleAmount.text = extAngDegs.ToString("F1") + "°";

            m_BallPathAngleLabel.alignment = TextAlignmentOptions.Bottom;

            var rectPivot = m_BallPathAngleLabel.rectTransform.pivot;
            rectPivot.x = m_bLeftHanded ? 0f : 1f;
            rectPivot.y = 0f;
            m_BallPathAngleLabel.rectTransform.pivot = rectPivot;

            var headerEnum = m_bLeftHanded ? HorizontalAlignmentOptions.Right : HorizontalAlignmentOptions.Left;
            // Masking with 0xFF00 keeps the upper byte, which TMP uses for vertical alignment, and
            // the horizontal option replaces the low byte.
            textLaunchAngleHeader.alignment = (textLaunchAngleHeader.alignment & (TextAlignmentOptions)0xFF00) | (TextAlignmentOptions)headerEnum;
            textLaunchAngleAmount.alignment = (textLaunchAngleAmount.alignment & (TextAlignmentOptions)0xFF00) | (TextAlignmentOptions)headerEnum;

            var xOffset = parentLaunchAngleOffset.x;
            // After the clamp the angle is never negative, so y works out to the launch angle
            // offset's y minus 5.
            var yOffset = fAngDegs >= 0 ? parentLaunchAngleOffset.y - 5 : -parentLaunchAngleOffset.y - 5;
            var offset = new Vector2(xOffset, yOffset);

            ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, offset);

            arcLinePosition.y = -73f;

            SetMirrored(m_bLeftHanded, m_BallPathAngleLabel.transform);
        }

        /// <summary>
        /// Stores both spins for replay. The amount shows the value truncated toward zero, so
        /// 2875.9 shows "2875" and -300.7 shows "-300". In total spin mode the truncated total is
        /// shown instead. The header adds a smaller, colored RPM tag on a second line. The label's
        /// position depends on m_fCurrBallLaunchAngle, so the launch angle must be set first.
        /// </summary>
        private void SetBallBackSpinRPM(float fSpinRPM, bool useTiltAxis, float totalSpin)
        {
            m_fCurrBallBackSpin = fSpinRPM;
            m_fCurrBallTotalSpin = totalSpin;
            int fracRPM = (int)fSpinRPM;
            fSpinRPM = Mathf.Abs(fSpinRPM);
            int fracRPMTotal = (int)totalSpin;
            string size = "13";
            string color = "#22A4F5";

            string extRPMStr = "\n<uppercase><size=" + size + "><color=" + color + ">" + LanguageProcessor.GetString("RPM") + "</uppercase></color></size>";

            if (!useTiltAxis)
            {
                string backSpinSTR = LanguageProcessor.GetString(BackSpinKey);
                textBallSpinHeader.text = backSpinSTR + " " + extRPMStr;

                if (fracRPM == 0)
                {
                    textBallSpinAmount.text = "0";
                }
                else
                {
                    textBallSpinAmount.text = fracRPM.ToString();
                }
            }
            else
            {
                string totalSpinSTR = LanguageProcessor.GetString(TotalSpinKey);
                totalSpinSTR = totalSpinSTR + " " + extRPMStr;
                textBallSpinHeader.text = totalSpinSTR;
                textBallSpinAmount.text = fracRPMTotal.ToString();
            }

            var rectPivot = m_BallSpinLabel.rectTransform.pivot;
            rectPivot.x = m_bLeftHanded ? 1f : 0f;
            m_BallSpinLabel.rectTransform.pivot = rectPivot;

            var headerEnum = m_bLeftHanded ? HorizontalAlignmentOptions.Right : HorizontalAlignmentOptions.Left;
            textBallSpinHeader.alignment = (textBallSpinHeader.alignment & (TextAlignmentOptions)0xFF00) | (TextAlignmentOptions)headerEnum;
            textBallSpinAmount.alignment = (textBallSpinAmount.alignment & (TextAlignmentOptions)0xFF00) | (TextAlignmentOptions)headerEnum;

            var defaultOffset = m_bLeftHanded ? -parentBallSpinOffset.x + textBallSpinOffset: parentBallSpinOffset.x;
            // At a stored launch angle of 22 or more, the label moves to a fixed (250, -200)
            // whatever the handedness. Otherwise the handed offset is used. The test uses the raw,
            // unclamped stored angle.
            var xOffset = m_fCurrBallLaunchAngle >= 22f ? 250f : defaultOffset;
            var yOffset = m_fCurrBallLaunchAngle >= 22f ? -200f : parentBallSpinOffset.y;
            var offset = new Vector2(xOffset, yOffset);

            ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, offset);

            SetMirrored(m_bLeftHanded, m_BallSpinLabel.transform);
        }

        /// <summary>
        /// Updates the hand flag and the scalar, mirrors the root, then replays the four stored
        /// values through their setters so that lines, arcs and labels are rebuilt for the new
        /// side. Launch angle must come before spin, because the spin label's position reads the
        /// stored launch angle.
        /// </summary>
        public void SetLeftHanded(bool bLefty, bool useTiltAxis)
        {
            m_bLeftHanded = bLefty;
            m_fLeftHandScalar = bLefty ? -1 : 1;
            SetMirrored(bLefty, m_Root);
            SetClubFaceAngle(m_fCurrClubFaceAngle);
            SetClubPathAngle(m_fCurrClubPathAngle);
            SetBallLaunchAngle(m_fCurrBallLaunchAngle);
            SetBallBackSpinRPM(m_fCurrBallBackSpin, useTiltAxis, m_fCurrBallTotalSpin);
        }

        /// <summary>
        /// Flips the sign of the x scale only when it disagrees with the hand, so calling this
        /// twice with the same hand changes nothing. For example, a left hand with scale 1 gives
        /// -1, and a second call leaves -1.
        /// </summary>
        private void SetMirrored(bool lefty, Transform rt)
        {
            Vector3 localScale = rt.localScale;
            float scaleX = localScale.x;

            if (lefty && localScale.x > 0f || !lefty && localScale.x < 0f)
            {
                scaleX = -localScale.x;
                rt.localScale = new Vector3(scaleX, localScale.y, localScale.z);
            }
        }

        /// <summary>
        /// Each flag sets the alpha of one header and amount pair through SetTextAlpha.
        /// </summary>
        public void HandleToggleSettings(bool isAoaVisible, bool isLoftVisible, bool isLaunchAngleVisible, bool isBackSpinVisible)
        {
            HandleAoaVisibility(isAoaVisible);
            HandleLoftVisibility(isLoftVisible);
            HandleLaunchAngleVisibility(isLaunchAngleVisible);
            HandleBackSpinVisibility(isBackSpinVisible);
        }

        public void HandleAoaVisibility(bool isAoaVisible)
        {
            SetTextAlpha(textAoAHeader, textAoAAmount, isAoaVisible);
        }

        public void HandleLoftVisibility(bool isLoftVisible)
        {
            SetTextAlpha(textLoftHeader, textLoftAmount, isLoftVisible);
        }

        public void HandleLaunchAngleVisibility(bool isLaunchAngleVisible)
        {
            SetTextAlpha(textLaunchAngleHeader, textLaunchAngleAmount, isLaunchAngleVisible);
        }

        public void HandleBackSpinVisibility(bool isBackSpinVisible)
        {
            SetTextAlpha(textBallSpinHeader, textBallSpinAmount, isBackSpinVisible);
        }

        /// <summary>
        /// Does nothing without an active player. Otherwise it zeroes the stored loft, attack
        /// angle, launch and back spin, then resets to a driver with the current handedness. The
        /// stored total spin is left unchanged.
        /// </summary>
        public override void ClearData()
        {
            if (_dataSystemFacade?.ActiveManager?.ActivePlayer == null)
                return;
            m_fCurrClubFaceAngle = 0;
            m_fCurrClubPathAngle = 0f;
            m_fCurrBallLaunchAngle = 0;
            m_fCurrBallBackSpin = 0;

            ResetValuesForShot(!ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded(), ClubTypes.DR, "Dr");
        }
    }
}
