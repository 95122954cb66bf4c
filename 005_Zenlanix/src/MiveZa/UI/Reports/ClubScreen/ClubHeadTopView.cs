/*
 * Draws one golf shot as a diagram: a club head for the shot's club type, red lines and arcs for
 * face angle and club path, a ball moved along its launch angle, and a spin arrow, each with text
 * labels. Data arrives through Start's subscriptions. A newly active shot runs HandleShotAnalysis,
 * which picks the head and label offsets and calls SetValuesForShot. That method stores the raw
 * angles and spins in the m_fCurr fields and calls each setter. Handedness, polarity and face-mode
 * changes redraw from those stored fields through UpdateView, so a value must be stored before any
 * redraw can show it. SetDetailsView and SetSummaryView instead hide the single-shot graphics and
 * draw three colored pooled lines per shot.
 */
using System;
using System.Collections.Generic;
using SelmeDex.Models;
using static PRIBEVIO.StatusData;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.Pooling;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UnitDisplay;
using MathNet.Numerics;
using Sirenix.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ClubType = Zenlanix.DataStructures.Club.Club.ClubTypes;
using Console = System.Console;
using Vector3 = UnityEngine.Vector3;
using Zenlanix;
using Zenlanix.Settings;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Extensions;
using LogColors = Zenlanix.Tools.LogColors;

namespace MiveZa.UI.Reports.ClubScreen
{
    /// <summary>
    /// Face and path angles at or beyond ±100 degrees, including the 10000 passed when club data is
    /// missing, count as absent: their setters show "-" and draw as if the angle were 0.
    /// </summary>
    public class ClubHeadTopView : ClubPanelBase
    {
        /// <summary>
        /// The six head fields below are the values of _clubsList; after SetClubType exactly one of
        /// them is active.
        /// </summary>
        [SerializeField]
        private RectTransform _driver;
        
        [SerializeField]
        private RectTransform _fairway;
        
        [SerializeField]
        private RectTransform _hybrid;
        
        [SerializeField]
        private RectTransform _iron;
        
        [SerializeField]
        private RectTransform _wedge;
        
        [SerializeField]
        private RectTransform _putter;

        /// <summary>
        /// Built by InitializeList with one entry per serialized head; SetClubType looks heads up
        /// here, so a type that is not a key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Club.ClubTypes, RectTransform> _clubsList;
        
        [Header("Club Heads")]
        public List<GameObject> m_ClubHeadImages;
        
        [Header("Club Face Angle")]
        public RectTransform m_ClubFaceAngleRedLine;
        public float m_ClubFaceAngleArcExtraDegs = 8f; //More looks like a larger arc
        public Image m_ClubFaceAngleSolidArc;
        public Image m_ClubFaceAngleLineArc;
        public TMP_Text m_ClubFaceAngleLabel;

        [Header("Club Path Angle")]
        public RectTransform m_ClubPathAngleRedLine;
        public float m_ClubPathAngleArcExtraDegs = 4f; //More looks like a larger arc
        public Image m_ClubPathAngleSolidArc;
        public Image m_ClubPathAngleLineArc;
        public TMP_Text m_ClubPathAngleLabel;

        [Header("Ball Path Angle")]
        public RectTransform m_BallAtOrigin;
        public RectTransform m_Ball;
        public RectTransform m_BallPathWhiteLine;
        public Image m_BallPathAngleSolidArc;
        public float m_BallPathAngleArcExtraDegs = 5f; //More looks like a larger arc
        public Image m_BallPathAngleLineArc;
        public TMP_Text m_BallPathAngleLabel;
        /// <summary>
        /// Lines borrowed from linePool, three per shot in the details and summary views: a face
        /// line at i*3, the path line at i*3+1 and a second face line at i*3+2; ResetLines returns
        /// them all.
        /// </summary>
        private List<IPoolable> lineComponents = new List<IPoolable>();
        public float m_BallPathUnitDistanceBetweenBalls = .3f;
        public ObjectPoolingController linePool;

        [Header("Ball Spin")]
        public Image m_BallSpinArrow;
        public TMP_Text m_BallSpinLabel;
        
        [Header("Serialized Fields")]
        [SerializeField] private TMP_Text textClubPathHeader;
        [SerializeField] private TMP_Text textClubPathAmount;
        [SerializeField] private TMP_Text textClubFaceAngleHeader;
        [SerializeField] private TMP_Text textClubFaceAngleAmount;
        [SerializeField] private TMP_Text textPullHeader;
        [SerializeField] private TMP_Text textPullAmount;
        [SerializeField] private TMP_Text textBallSpinHeader;
        [SerializeField] private TMP_Text textBallSpinAmount;

        [Header("Aspect ratio fitter")]
        [SerializeField] private TextAspectRatioFitterController aspectRatioFitterController;

        private Vector2 parentClubPathOffset;
        private Vector2 parentClubFaceOffset;
        private Vector2 parentPullOffset;
        private Vector2 parentBallSpinOffset;

        [Header("Offsets Rgiht Handed")]
        [SerializeField] private Vector2 parentClubPathOffsetRight;
        [SerializeField] private Vector2 parentClubFaceOffsetRight;
        [SerializeField] private Vector2 parentPullOffsetRight;
        [SerializeField] private Vector2 parentBallSpinOffsetRight;

        [Header("Offsets Left Handed")]
        [SerializeField] private Vector2 parentClubPathOffsetLeft;
        [SerializeField] private Vector2 parentClubFaceOffsetLeft;
        [SerializeField] private Vector2 parentPullOffsetLeft;
        [SerializeField] private Vector2 parentBallSpinOffsetLeft;

        [Header("Options")]
        [SerializeField] private bool usedAsSecondScreenInfo;
        
        private RectTransform m_ActiveClubHead;
        private ClubType? m_eCurrClubType;
        
        /// <summary>
        /// Last raw values given to the setters, kept unclamped (face and path may hold 10000), so
        /// redraws after a handedness, polarity or mode change can reuse them; ClearData sets them
        /// to zero.
        /// </summary>
        private float m_fCurrClubFaceAngle;
        private float m_fCurrClubPathAngle;
        private float m_fCurrBallPathAngle;
        private float m_fCurrBallSideSpin;
        private float m_fCurrBallTiltAxis;
        
        /// <summary>
        /// Point returned by the ball-path arc helper in SetBallPathAngle; SetBallSideSpinRPM
        /// places the spin label relative to it.
        /// </summary>
        private Vector2 lastBallInFlightPosition;

        /// <summary>
        /// Converts RPM to radians per second as rpm × 2π / 60, e.g. 3000 RPM gives about 314
        /// rad/s.
        /// </summary>
        private const float k_fTwoPi = (float)Math.PI * 2f;
        private const float clubPathLeftToRightFontSize = 16;
        private const float clubPathPlusMinusFontScale = 20;

        /// <summary>
        /// A club name that lowercases to this selects the driver head in SetClubType, whatever
        /// type is passed.
        /// </summary>
        const string DriverName = "dr";
        private PerformanceShot _currentShot;
        private string _activeClubName;
        private ClubType _activeGroupClubType;
        /// <summary>
        /// Static, so a face mode change made through any instance applies to every
        /// ClubHeadTopView; true draws the face against the target, false against the club path.
        /// </summary>
        private static bool m_bFaceToTarget = true;
        private ShotViewModel _shotViewModel;
        private IDisposable _disposable;
        /// <summary>
        /// True when the selected spin display is Total; the spin label then shows the spin axis in
        /// degrees instead of side spin in RPM.
        /// </summary>
        private bool _useTiltAxis => ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.Total;
        /// <summary>
        /// Set by OnHandednessChange from the left menu; RotateClubHead and the final mirroring in
        /// SetValuesForShot read it.
        /// </summary>
        private ShotDirection _currentHandedness;
        /// <summary>
        /// Zenject calls this when injecting, and it also builds _clubsList, so heads can be
        /// switched before Start runs; SetClubType still rebuilds the dictionary if it is null.
        /// </summary>
        [Inject]
        void Inject(LeftMenuDataAggregator leftMenuDataAggregator)
        {
            _leftMenuDataAggregator = leftMenuDataAggregator;
            InitializeList();
        }

        private void InitializeList()
        {
            _clubsList = new Dictionary<ClubType, RectTransform>
            {
                { ClubType.Driver,  _driver},
                { ClubType.FairwayWood, _fairway},
                { ClubType.Hybrid, _hybrid},
                { ClubType.Iron, _iron},
                { ClubType.Wedge, _wedge},
                { ClubType.Putter, _putter},
            };
            this.LogInc($"_clubList initialized: {_clubsList.Count}".White().Size(17), LogColors.LAWN_GREEN);
        }

        private LeftMenuDataAggregator _leftMenuDataAggregator;
        private RectTransform _activeClub;

        protected override void Start()
        {
            base.Start();
            
            // The conversion returns HandleFaceAngleChangedHandler itself, so the event calls that
            // method directly; the observable only attaches it and, through AddTo, detaches it
            // when this component is destroyed.
            Observable.FromEvent<UnitDisplaySettings.FaceAngleChange>(
                handler => HandleFaceAngleChangedHandler,
                h => ServiceLocator.Instance.UnitDisplaySettings.NotifyFaceAngleChange += h,
                h => ServiceLocator.Instance.UnitDisplaySettings.NotifyFaceAngleChange -= h
                )
                .ObserveOnMainThread()
                .Subscribe().AddTo(this);

            // Each session-ended event clears the shown values.
            Observable.FromEvent<Action>(
                handler => handler,
                h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= h
                )
                .ObserveOnMainThread()
                .Subscribe(_ => ClearData()).AddTo(this);
            
            ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable
                .ObserveOnMainThread()
                .Subscribe(OnPolaritySystemChange).AddTo(this);

            // A new active shot arrives as a BehaviorSubject; a null subject clears the view
            // instead.
            _sessionDataSource.OnShotSetAsActiveObservable.Subscribe(OnShotSetAsActive).AddTo(this);

            _sessionDataSource.OnSetActiveShotAsNullObservable.Subscribe(_ =>
            {
                ClearData();
            }).AddTo(this);
            
            _leftMenuDataAggregator.OnHandednessChangeObservable.Subscribe(OnHandednessChange).AddTo(this);
            
            // Shows the active group's club head at once, before any shot is set active; nothing
            // changes when there is no group or it has no club.
            var shotGroup = _sessionDataSource.GetActiveShotGroup();

            if (shotGroup != null)
            {
                var club = shotGroup.Club;
                if (club != null)
                {
                    var clubType = club.ClubType;
                    var clubName = club.ClubName;
                    SetClubType((ClubType)clubType, clubName);
                }
            } 
                
        }

        /// <summary>
        /// The setters read the polarity from UnitDisplaySettings themselves, so the argument is
        /// not needed; the whole shot is redrawn.
        /// </summary>
        private void OnPolaritySystemChange(Polarity pole)
        {
            HandleShotAnalysis();
        }

        private void OnHandednessChange(ShotDirection direction)
        {
            if (direction == _currentHandedness) return;
            
            _currentHandedness = direction;
            // With no active shot nothing is redrawn; the next shot is drawn with this handedness.
            if(_sessionDataSource.GetActiveShot() == null) return;
            
            SetLeftHanded(_currentHandedness == ShotDirection.LeftHanded, _useTiltAxis);
            RotateClubHead(m_fCurrClubFaceAngle);
        }

        /// <summary>
        /// Replaces the earlier shot subscription with one on the new subject. Each value is drawn
        /// at once. ObserveEveryValueChanged then polls ClubData, and TakeWhile completes on the
        /// first non-null value, which redraws the shot. This lets club data that arrives after the
        /// shot still appear.
        /// </summary>
        private void OnShotSetAsActive(BehaviorSubject<ShotViewModel> subject)
        {
            if (subject == null)
            {
                ClearData();
                return;
            }
            
            // _disposable holds the inner subscription, so a later shot stops updates from the
            // earlier one.
            _disposable?.Dispose();
            Observable.Create<Unit>(observer =>
            {
                _disposable = subject.Subscribe(model =>
                {
                    // subject.Value is the latest emitted model, the same one passed in as model.
                    _shotViewModel = subject.Value;
                    HandleShotAnalysis();
                    subject.Value.Value.ObserveEveryValueChanged(shot => shot.ClubData).TakeWhile(clubData => clubData == null)
                        .Subscribe(_ =>
                        {
                            
                        }, () =>
                        {
                            HandleShotAnalysis();
                            observer.OnCompleted();
                        });
                }).AddTo(this);
                return Disposable.Empty;
            }).Subscribe();
        }

        /// <summary>
        /// The event's argument is ignored; the current setting is read again from
        /// UnitDisplaySettings.
        /// </summary>
        private void HandleFaceAngleChangedHandler(FaceAngleDisplay faceAngle)
        {
            HandleFaceAngleChanged(ServiceLocator.Instance.UnitDisplaySettings.SelectedFaceAngleDisplay);
        }

        /// <summary>
        /// Copies one of the two serialized offset sets into the active fields; HandleShotAnalysis
        /// calls it before drawing so labels use the matching side.
        /// </summary>
        private void ChooseOffset(bool isLeftHanded)
        {
            if (isLeftHanded)
            {
                parentClubPathOffset = parentClubPathOffsetLeft;
                parentClubFaceOffset = parentClubFaceOffsetLeft;
                parentPullOffset = parentPullOffsetLeft;
                parentBallSpinOffset = parentBallSpinOffsetLeft;
            }
            else
            {
                parentClubPathOffset = parentClubPathOffsetRight;
                parentClubFaceOffset = parentClubFaceOffsetRight;
                parentPullOffset = parentPullOffsetRight;
                parentBallSpinOffset = parentBallSpinOffsetRight;
            }
        }

        /// <summary>
        /// Redraws the current shot from _shotViewModel. Returns at once when this GameObject is
        /// inactive or no shot is held, and clears the view when the shot has no group.
        /// Second-screen use draws without blanking the labels first; otherwise ResetValuesForShot
        /// blanks them and SetValuesForShot fills them.
        /// </summary>
        private void HandleShotAnalysis()
        {
            if (!gameObject.activeSelf) return;
            
            if(this._shotViewModel?.Value == null) return;
            
            PerformanceShot shot = _shotViewModel.Value;
            var shotGroup = _shotViewModel.Value.ShotGroup;
            
            if (shotGroup != null)
            {
                // A group with no club takes the driver's type, as the club screen does, and its
                // own club name.
                _activeGroupClubType = (ClubType)(shotGroup.Club?.ClubType ?? (int)ClubType.Driver);
                _activeClubName = shotGroup.Club == null ? shotGroup.ClubName : shotGroup.Club.ClubName;
                // Label offsets follow the display settings' handedness here, while the mirroring
                // at the end of SetValuesForShot follows _currentHandedness from the left menu.
                bool leftHanded = !ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded();

                ChooseOffset(leftHanded);
                
                if (shot != null)
                {
                    if (usedAsSecondScreenInfo)
                    {
                        var topShotGroup = shot.ShotGroup;
                        var clubType = topShotGroup.Club?.ClubType;

                        try
                        {
                            var type = topShotGroup.Club.ClubName;
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Club.ClubName is empty. This is because Dummy data doesn't contain a Club.ClubName");
                        }
                        
                        SetValuesForShot(shot, _activeGroupClubType, _activeClubName);
                    }
                    else
                    {
                        ResetValuesForShot(leftHanded, _activeGroupClubType, _activeClubName);
                        SetValuesForShot(shot, _activeGroupClubType, _activeClubName);
                    }
                }
                else
                {
                    if (usedAsSecondScreenInfo)
                    {
                        ResetValuesForShot(leftHanded, _activeGroupClubType, _activeClubName);
                    }
                }
            }
            else
            {
                ClearData();
            }
        }

        /// <summary>
        /// A positive amount borrows that many lines from linePool and appends them. A negative
        /// amount returns at most that many lines whose GameObject is inactive, taken from the
        /// front of the list; e.g. −2 with one inactive line returns just that one. Zero does
        /// nothing.
        /// </summary>
        void PopulateLinePool(int amountNeeded)
        {
            if (amountNeeded > 0)
            {
                List<IPoolable> objects = linePool.GetPoolables(amountNeeded);
                for (int i = 0; i < objects.Count; i++)
                {
                    lineComponents.Add(objects[i]);
                }
            }
            else if (amountNeeded < 0)
            {
                List<IPoolable> inactiveLines = lineComponents.FindAll(comp => !comp.GetTransform().gameObject.activeSelf);
                for (int i = 0; i < -amountNeeded && i < inactiveLines.Count; i++)
                {
                    // The index is looked up again each time because every removal shifts the
                    // later entries.
                    int index = lineComponents.IndexOf(inactiveLines[i]);
                    linePool.AddPoolable(lineComponents[index]);
                    lineComponents.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Returns every borrowed line to linePool and empties the list; both view builders call it
        /// first, so lines from an earlier view are not kept.
        /// </summary>
        public void ResetLines()
        {
            foreach (IPoolable line in lineComponents)
            {
                linePool.AddPoolable(line);
            }
            lineComponents.Clear();
        }

        /// <summary>
        /// Draws each shot of the group as three colored lines with z rotations −scalar·face − 90,
        /// 180 − scalar·path and 90 − scalar·face. Right-handed (scalar 1) with face 5° and path 3°
        /// gives −95°, 177° and 85°; left-handed (scalar −1) gives −85°, 183° and 95°. Indexing
        /// assumes linePool delivered all Shots.Count × 3 lines.
        /// </summary>
        public void SetDetailsView(ShotGroup shotGroup)
        {
            ResetLines();

            PopulateLinePool(shotGroup.Shots.Count * 3);

            // The single-shot graphics and labels are hidden, leaving only the pooled lines.
            SetObjectsToActive(false);

            // The head is turned only when the group's average shot has a face angle set.
            if (null != m_ActiveClubHead)
            {
                var averageShotForClubView = ClubReportScreen.GetAverageShotForClubView(shotGroup.Shots);
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShotForClubView, ShotParameter.FaceToTarget))
                {
                    RotateClubHead(averageShotForClubView.ClubData.FaceToTarget_DEG);
                }
            }
            // Counts lines left unset because a shot lacks face or path; after the loop, up to
            // that many inactive lines are returned to the pool.
            int incorrectCount = 0;
            for (int i = 0; i < shotGroup.Shots.Count; ++i)
            {
                bool faceToTargetNotNull = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(shotGroup.Shots[i],
                    ShotParameter.FaceToTarget);
                bool clubPathNotNull =
                    ServiceLocator.Instance.ViewDataFactory.CheckIfSet(shotGroup.Shots[i], ShotParameter.ClubPath);

                if (faceToTargetNotNull)
                    SetLine(lineComponents[i * 3], m_ClubFaceAngleRedLine.transform.localPosition,
                        m_fLeftHandScalar * -shotGroup.Shots[i].ClubData.FaceToTarget_DEG - 90,
                        shotGroup.Shots[i].ShotGroup.Color);
                else
                    incorrectCount++;

                if (clubPathNotNull)
                    SetLine(lineComponents[(i * 3) + 1], m_ClubPathAngleRedLine.transform.localPosition,
                        180 + (m_fLeftHandScalar * -shotGroup.Shots[i].ClubData.ClubPath_DEG),
                        shotGroup.Shots[i].ShotGroup.Color);
                else
                    incorrectCount++;

                if (faceToTargetNotNull)
                    SetLine(lineComponents[(i * 3) + 2], m_ClubFaceAngleRedLine.transform.localPosition,
                        90 + (m_fLeftHandScalar * -shotGroup.Shots[i].ClubData.FaceToTarget_DEG),
                        shotGroup.Shots[i].ShotGroup.Color);
                else
                    incorrectCount++;
            }

            PopulateLinePool(-incorrectCount);
        }

        /// <summary>
        /// Same drawing as SetDetailsView, three lines per average shot, each colored by that
        /// shot's own group; the head follows GetAverageShotForClubView over the whole list.
        /// </summary>
        public void SetSummaryView(List<PerformanceShot> averageShots)
        {
            ResetLines();

            PopulateLinePool(averageShots.Count * 3);

            SetObjectsToActive(false);

            if (null != m_ActiveClubHead)
            {
                var averageShotForClubView = ClubReportScreen.GetAverageShotForClubView(averageShots);
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShotForClubView, ShotParameter.FaceToTarget))
                {
                    RotateClubHead(averageShotForClubView.ClubData.FaceToTarget_DEG);
                }
            }

            int incorrectCount = 0;

            for (int i = 0; i < averageShots.Count; ++i)
            {
                bool faceToTargetNotNull = ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShots[i],
                    ShotParameter.FaceToTarget);
                bool clubPathNotNull =
                    ServiceLocator.Instance.ViewDataFactory.CheckIfSet(averageShots[i], ShotParameter.ClubPath);

                if (faceToTargetNotNull)
                    SetLine(lineComponents[i * 3], m_ClubFaceAngleRedLine.transform.localPosition,
                        m_fLeftHandScalar * -averageShots[i].ClubData.FaceToTarget_DEG - 90,
                        averageShots[i].ShotGroup.Color);
                else
                    incorrectCount++;

                if (clubPathNotNull)
                    SetLine(lineComponents[(i * 3) + 1], m_ClubPathAngleRedLine.transform.localPosition,
                        180 + (m_fLeftHandScalar * -averageShots[i].ClubData.ClubPath_DEG),
                        averageShots[i].ShotGroup.Color);
                else
                    incorrectCount++;

                if (faceToTargetNotNull)
                    SetLine(lineComponents[(i * 3) + 2], m_ClubFaceAngleRedLine.transform.localPosition,
                        90 + (m_fLeftHandScalar * -averageShots[i].ClubData.FaceToTarget_DEG),
                        averageShots[i].ShotGroup.Color);
                else
                    incorrectCount++;
            }

            PopulateLinePool(-incorrectCount);
        }

        /// <summary>
        /// Activates a pooled line, colors it and reparents it beside the ball-path line with its
        /// local values kept, then moves it to the given local position. SetAsLastSibling draws it
        /// over earlier siblings. Only the z of its world Euler angles is replaced.
        /// </summary>
        void SetLine(IPoolable poolable, Vector3 position, float angle, Color color)
        {
            poolable.InitializePooledObject(true);
            RectTransform rt = poolable.GetTransform().GetComponent<RectTransform>();

            rt.GetComponent<Image>().color = color;
            rt.SetParent(m_BallPathWhiteLine.transform.parent, false);
            rt.GetComponent<ResizeKeepPivot>().InitializeAsync();
            rt.transform.localPosition = position;
            rt.SetAsLastSibling();
            Vector3 rot = rt.eulerAngles;
            rot.z = angle;
            rt.eulerAngles = rot;
        }

        /// <summary>
        /// Stores the shot and draws all four values. Missing ClubData passes 10000 to both club
        /// setters, which shows "-". Path is set before face because face-to-path mode subtracts
        /// the stored path. Missing BallData leaves the ball values as they were stored. The final
        /// SetLeftHanded mirrors the root and redraws everything from the stored fields.
        /// </summary>
        public void SetValuesForShot(PerformanceShot xShotData, ClubType eClubType, string clubName)
        {
            _currentShot = xShotData;

            SetObjectsToActive(true);

            SetClubType(eClubType, clubName);

            if (_currentShot.ClubData != null)
            {
                SetClubPathAngle(_currentShot.ClubData.ClubPath_DEG);
                SetClubFaceAngleToTarget(_currentShot.ClubData.FaceToTarget_DEG);
                if (!m_bFaceToTarget)
                {
                    SetFaceToPath();
                }
            }
            else
            {
                SetClubPathAngle(10000);
                SetClubFaceAngleToTarget(10000);
            }

            if (_currentShot.BallData != null)
            {
                // The rate is the backspin / sidespin vector angle fFromDegs theta degrees from vertical.
                Vector3 vRPS = Vector3.zero;
                vRPS.x = k_fTwoPi * -_currentShot.BallData.BackSpin_RPM / 60f;
                vRPS.y = k_fTwoPi * _currentShot.BallData.SideSpin_RPM / 60f;

                float fTheta = 0;
                if (0f != vRPS.x || 0f != vRPS.y)
                {
                    vRPS.Normalize();
                    float fThetaRads = Mathf.Abs(Mathf.Acos(Mathf.Clamp(-vRPS.x, -1, 1)));
                    fTheta = Mathf.Sign(xShotData.BallData.SideSpin_RPM) *
                             (360f / (2f * Mathf.PI)) * fThetaRads;
                }
                
                // The tilt passed to the spin label is the factory's SpinAxis value for this shot.
                fTheta = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(xShotData, ShotParameter.SpinAxis).GetValue();
                // Path goes first: it saves m_fCurrBallPathAngle and lastBallInFlightPosition,
                // which the spin label's placement reads.
                SetBallPathAngle(_currentShot.BallData.Azimuth_DEG);

                SetBallSideSpinRPM(_currentShot.BallData.SideSpin_RPM, _useTiltAxis, fTheta);
                
                // A second pass from the stored fields, with the same inputs as the pass above.
                SetBallPathAngle(m_fCurrBallPathAngle);
                SetBallSideSpinRPM(m_fCurrBallSideSpin, _useTiltAxis, m_fCurrBallTiltAxis);

            }
            
            SetLeftHanded(_currentHandedness == ShotDirection.LeftHanded, _useTiltAxis);
        }

        /// <summary>
        /// Switches the club head and blanks the twelve text fields; lines, arcs, ball and arrow
        /// keep their state and active flags.
        /// </summary>
        public void ResetValuesForShot(bool isLeftHanded, ClubType clubType, string clubName)
        {
            SetClubType(clubType, clubName);

            m_BallSpinLabel.text = "";
            m_BallPathAngleLabel.text = "";
            m_ClubFaceAngleLabel.text = "";
            m_ClubPathAngleLabel.text = "";

            textPullAmount.text = "";
            textPullHeader.text = "";
            textClubPathAmount.text = "";
            textClubFaceAngleAmount.text = "";
            textBallSpinAmount.text = "";
            
            textBallSpinHeader.text = "";
            textClubPathHeader.text = "";
            textClubFaceAngleHeader.text = "";
        }

        /// <summary>
        /// Shows or hides the single-shot graphics and the four m_ labels together; the header and
        /// amount text fields and the club heads are not touched.
        /// </summary>
        private void SetObjectsToActive(bool active)
        {
            m_ClubFaceAngleRedLine.gameObject.SetActive(active);

            m_ClubFaceAngleSolidArc.gameObject.SetActive(active);
            m_ClubFaceAngleLineArc.gameObject.SetActive(active);

            m_ClubPathAngleRedLine.gameObject.SetActive(active);

            m_ClubPathAngleSolidArc.gameObject.SetActive(active);
            m_ClubPathAngleLineArc.gameObject.SetActive(active);

            m_BallPathWhiteLine.gameObject.SetActive(active);

            m_BallAtOrigin.gameObject.SetActive(active);
            m_Ball.gameObject.SetActive(active);

            m_BallPathAngleSolidArc.gameObject.SetActive(active);
            m_BallPathAngleLineArc.gameObject.SetActive(active);

            m_BallSpinArrow.gameObject.SetActive(active);

            m_ClubFaceAngleLabel.gameObject.SetActive(active);
            m_ClubPathAngleLabel.gameObject.SetActive(active);
            m_BallPathAngleLabel.gameObject.SetActive(active);
            m_BallSpinLabel.gameObject.SetActive(active);
        }

        /// <summary>
        /// Hides all six heads, then shows the one for the resolved type. A club named "dr" in any
        /// case shows the driver, e.g. type Hybrid named "DR" shows the driver head. clubName must
        /// not be null.
        /// </summary>
        public void SetClubType(ClubType clubType, string clubName)
        {
            // The check uses the type passed in, not the resolved head; m_eCurrClubType starts
            // empty, so the first call always activates a head.
            if (m_eCurrClubType == clubType) return;
            if (null == _clubsList) InitializeList();
            
            m_eCurrClubType = clubType;
            
            _clubsList.Values.ForEach(club => club.gameObject.SetActive(false));
            
            ClubType actualClubType = clubName.ToLower().Equals(DriverName) ? ClubType.Driver : clubType;
            
            _activeClub = _clubsList[actualClubType];
            
            _activeClub.gameObject.SetActive(true);
        }

        /// <summary>
        /// Stores the raw face angle and fills the scratch fields _fAngDegs, _fAbsAng,
        /// _iDisplayValueTimes10 and _xLabelPos, which UpdateView passes to the label methods.
        /// Input with |angle| ≥ 100 is drawn as 0 and labelled "-". The truncating cast decides
        /// zero: 0.04° gives 0 and shows "0°", while 2.37° gives 23.
        /// </summary>
        private void SetClubFaceAngleToTarget(float fAngDegs, bool setVal = true)
        {
            
            m_fCurrClubFaceAngle = fAngDegs;
            
            var displayNullPlaceholder = fAngDegs <= -100 || fAngDegs >= 100;
            
            _fAngDegs = fAngDegs; //Useful for displaying 0 when we receive bad data.

            if (displayNullPlaceholder)
            {
                _fAngDegs = 0f;
            }
            
            _fAngDegs = Mathf.Clamp(_fAngDegs, -100f, 100f);

            _fAbsAng = Mathf.Abs(_fAngDegs);

            _iDisplayValueTimes10 = (int)(_fAngDegs * 10);

            if (m_bFaceToTarget)
            {
                RotateClubHead(_fAngDegs);
                _xLabelPos = ArcSolidAndLine.HelperSetArcAndLine(m_ClubFaceAngleSolidArc, m_ClubFaceAngleLineArc, _fAngDegs, m_ClubFaceAngleArcExtraDegs, true);
                // In target mode the arcs get fixed rotations of 90° and 180°.
                m_ClubFaceAngleSolidArc.rectTransform.eulerAngles = Vector3.forward * 90;
                m_ClubFaceAngleLineArc.rectTransform.eulerAngles = Vector3.forward * 180;

                // The x scale is multiplied, not assigned, so with a scalar of −1 each call flips
                // the arc's side again.
                var scale = m_ClubFaceAngleSolidArc.transform.localScale;
                scale.x *= m_fLeftHandScalar;

                m_ClubFaceAngleSolidArc.transform.localScale = scale;
            }
            else
            {
                RotateClubHead(_fAngDegs);
                // Face-to-path is face minus path: face 3° and path −2° give an arc of 5°.
                fAngDegs -= m_fCurrClubPathAngle;
                
                // Either stored angle out of range shows "-" and zeroes the scratch angle.
                displayNullPlaceholder = m_fCurrClubFaceAngle <= -100 || m_fCurrClubFaceAngle >= 100 ||
                                         m_fCurrClubPathAngle >= 100 || m_fCurrClubPathAngle <= -100;
            
                if (displayNullPlaceholder)
                {
                    _fAngDegs = 0f;
                }
                
                _xLabelPos = ArcSolidAndLine.HelperSetArcAndLine(m_ClubFaceAngleSolidArc, m_ClubFaceAngleLineArc, m_fLeftHandScalar * fAngDegs, m_ClubFaceAngleArcExtraDegs, true);
                
                // The arcs turn by the path angle (0 when out of range), and the label point is
                // turned by the same amount around the solid arc's local position, so the face arc
                // starts from the path line.
                var clubpathAngle = (m_fCurrClubPathAngle <= -100 || m_fCurrClubPathAngle >= 100) ? 0 : m_fCurrClubPathAngle;
                
                m_ClubFaceAngleSolidArc.rectTransform.eulerAngles = new Vector3(0, 0, -clubpathAngle);
                m_ClubFaceAngleLineArc.rectTransform.eulerAngles = m_ClubFaceAngleSolidArc.rectTransform.eulerAngles;

                Vector2 dir = _xLabelPos - (Vector2)m_ClubFaceAngleSolidArc.rectTransform.localPosition;
                dir = Vector2DUtils.RotateVector2D(dir, clubpathAngle);
                _xLabelPos = (Vector2)m_ClubFaceAngleSolidArc.rectTransform.localPosition + dir;
            }
            
            UpdateView(displayNullPlaceholder, _useTiltAxis, setVal);
        }

        /// <summary>
        /// Scratch values handed from SetClubFaceAngleToTarget to UpdateView; they hold the last
        /// face angle prepared, after range handling.
        /// </summary>
        private float _fAbsAng;
        private float _fAngDegs;
        private Vector2 _xLabelPos;
        private int _iDisplayValueTimes10;

        /// <summary>
        /// Redraws every label and graphic from stored state. The club path is read again from the
        /// current shot, or taken as 10000 (shown as "-") when there is none. In face-to-path mode
        /// the face amount ends as the factory's face-to-path text. setVal false blanks a non-zero
        /// path amount.
        /// </summary>
        private void UpdateView(bool isBadData, bool useTiltAxis, bool setVal = true)
        {
            SetClubFaceLabel(_fAngDegs, _fAbsAng, _iDisplayValueTimes10, isBadData);
            PositionClubFaceAngleLabel(_fAngDegs, _xLabelPos);

            SetClubPathAngle(_currentShot?.ClubData?.ClubPath_DEG ?? 10000, setVal);
            SetBallPathAngle(m_fCurrBallPathAngle);
            SetBallSideSpinRPM(m_fCurrBallSideSpin, useTiltAxis, m_fCurrBallTiltAxis);

            if (!m_bFaceToTarget)
            {
                SetFaceToPath();
            }
        }


        /// <summary>
        /// A zero argument leaves the head untouched; otherwise the head turns by the stored face
        /// angle.
        /// </summary>
        private void RotateClubHead(float fAngDegs)
        {
            if (fAngDegs == 0) return; // Could cause us to overwrite club rototation with 0.
            
            if (null != _activeClub)
            {
                Vector3 rot = _activeClub.eulerAngles;
                // For right-handed players the face angle's sign is flipped, as the shot lines
                // drawn beside the head flip it; other handedness uses the stored signed value. The
                // stored m_fCurrClubFaceAngle is used, not the argument.
                rot.z = _currentHandedness == ShotDirection.RightHanded ? m_fCurrClubFaceAngle * (-1) : m_fCurrClubFaceAngle;
                rot = rot.NormalizeEulerAngles();
                _activeClub.eulerAngles = rot;
                
                // The red face line copies the head's final angles, so both turn together.
                m_ClubFaceAngleRedLine.eulerAngles = rot;
            }
        }

        /// <summary>
        /// TextAlignmentOptions keeps vertical alignment in the high byte and horizontal alignment
        /// in the low byte, so masking with 0xff00 keeps the vertical part and ORs in the new
        /// horizontal one. Face labels align Left for left-handed players and Right otherwise, the
        /// reverse of the path, pull and spin labels.
        /// </summary>
        private void PositionClubFaceAngleLabel(float fAngDegs, Vector2 xLabelPos)
        {
            HorizontalAlignmentOptions horizontalAlignment = m_bLeftHanded ? HorizontalAlignmentOptions.Left : HorizontalAlignmentOptions.Right;
            textClubFaceAngleHeader.alignment = (TextAlignmentOptions)(((int)textClubFaceAngleHeader.alignment & 0xff00) | (int)horizontalAlignment);
            textClubFaceAngleAmount.alignment = (TextAlignmentOptions)(((int)textClubFaceAngleAmount.alignment & 0xff00) | (int)horizontalAlignment);
            
            xLabelPos.x = -80;
            SetMirrored(m_bLeftHanded, m_ClubFaceAngleLabel.transform);
        }

        /// <summary>
        /// Under L/R polarity, a non-zero angle adds a second header line: "square" when the tenths
        /// value truncates to 0, otherwise "closed" when negative and "open" when positive. The
        /// amount is "-" for bad data and "0°" for zero tenths. Otherwise L/R shows the absolute
        /// value to one decimal, and other polarities show it signed: 2.37 gives "+2.4°", −2.37
        /// gives "-2.4°".
        /// </summary>
        private void SetClubFaceLabel(float fAngDegs, float fAbsAng, int iDisplayValueTimes10, bool isBadData)
        {
            bool polarityIsLR = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;

            string header = m_bFaceToTarget ? LanguageProcessor.GetString("face to target") : LanguageProcessor.GetString("face to path");

            if (polarityIsLR && !Precision.AlmostEqual(fAngDegs, 0, 2))
            {
                header += "\n";
                if (iDisplayValueTimes10 == 0)
                {
                    header += LanguageProcessor.GetString("square");
                }
                else
                {
                    header += (fAngDegs < 0) ? LanguageProcessor.GetString("closed") : LanguageProcessor.GetString("open");
                }
            }

            textClubFaceAngleHeader.text = header;
            
            if (!isBadData)
            {

                if (iDisplayValueTimes10 == 0)
                {
                    textClubFaceAngleAmount.text = "0°";
                }
                else
                {
                    if (polarityIsLR)
                    {
                        textClubFaceAngleAmount.text = fAbsAng.ToString("F1") + "°";
                    }
                    else
                    {
                        string sign = "";
                        if (fAngDegs > 0)
                        {
                            sign = "+";
                        }

                        textClubFaceAngleAmount.text = sign + fAngDegs.ToString("F1") + "°";
                    }
                }
            }
            else
            {
                textClubFaceAngleAmount.text = "-";
            }
        }

        /// <summary>
        /// Stores the raw path for face-to-path use, draws the red path line and writes the path
        /// labels. The line's z ends as −angle for either handedness: right-handed sets z = angle
        /// and negates the vector, while left-handed sets z = −angle and multiplies by 1. Path 4°
        /// gives z = −4°. Under L/R polarity the header adds "out to in" when negative and "in to
        /// out" when positive.
        /// </summary>
        private void SetClubPathAngle(float fAngDegs, bool setAngle = true)
        {
            var displayNullPlaceholder = fAngDegs <= -100 || fAngDegs >= 100;
            
            m_fCurrClubPathAngle = fAngDegs; //Storage for use with face angle
                                             
            if (displayNullPlaceholder)
            {
                fAngDegs = 0;
            }
            
            float fAbsAng = Mathf.Abs(fAngDegs);
            int iDisplayValueTimes10 = (int)(fAngDegs * 10); //For verifying if its zero.

            var rot = m_ClubPathAngleRedLine.eulerAngles;
            rot.z = m_fLeftHandScalar * fAngDegs;
            m_ClubPathAngleRedLine.eulerAngles = m_fLeftHandScalar * -1 * rot;

            bool polarityIsLR = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;

            string header = LanguageProcessor.GetString("path");
            
            if (polarityIsLR && !Precision.AlmostEqual(fAngDegs, 0, 2))
            {
                header += "\n";
                header += (fAngDegs < 0) ? LanguageProcessor.GetString("out to in") : LanguageProcessor.GetString("in to out");
            }
            
            textClubPathHeader.text = header;

            if (!displayNullPlaceholder)
            {
                if (iDisplayValueTimes10 == 0)
                {
                    textClubPathAmount.text = "0°";
                }
                else
                {
                    if (polarityIsLR)
                    {
                        // setAngle false blanks a non-zero amount while the header and line still
                        // update.
                        if (setAngle)
                            textClubPathAmount.text = fAbsAng.ToString("F1") + "°";
                        else
                            textClubPathAmount.text = "";
                    }
                    else
                    {
                        string sign = "";
                        if (fAngDegs > 0)
                        {
                            sign = "+";
                        }

                        if (setAngle)
                            textClubPathAmount.text = sign + fAngDegs.ToString("F1") + "°";
                        else
                            textClubPathAmount.text = "";
                    }
                }
            }
            else
            {
                textClubPathAmount.text = "-";
            }
            
            // Path labels align Right for left-handed players and Left otherwise.
            var horizontalAlignment = m_bLeftHanded ? HorizontalAlignmentOptions.Right : HorizontalAlignmentOptions.Left;
            
            textClubPathHeader.alignment = (TextAlignmentOptions)(((int)textClubPathHeader.alignment & 0xff00) | (int)horizontalAlignment);
            textClubPathAmount.alignment = (TextAlignmentOptions)(((int)textClubPathAmount.alignment & 0xff00) | (int)horizontalAlignment);

            SetMirrored(m_bLeftHanded, m_ClubPathAngleLabel.transform);
        }

        /// <summary>
        /// Writes the factory's FaceToPath display text for the active shot into the face amount,
        /// replacing the number SetClubFaceLabel wrote; with no active shot the amount stays as it
        /// was.
        /// </summary>
        private void SetFaceToPath()
        {
            PerformanceShot shot = _dataSystemFacade.GetActiveShot();
            if (shot != null)
            {
                string faceToPathValue = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.FaceToPath).DisplayValue();
                textClubFaceAngleAmount.text = faceToPathValue;
            }
        }

        /// <summary>
        /// Stores the raw launch angle, then draws it clamped to ±60°, so 70° draws as 60°. The
        /// ball sits at the origin ball's center plus the vector (1, 0), rotated by scalar·angle
        /// and scaled by the white line's width. The line turns to −angle. The arc helper's
        /// returned point is saved for the spin label.
        /// </summary>
        private void SetBallPathAngle(float fAngDegs)
        {
            m_fCurrBallPathAngle = fAngDegs;
            fAngDegs = Mathf.Clamp(fAngDegs, -60f, 60f);
            float fAbsAng = Mathf.Abs(fAngDegs);
            int iDisplayValueTimes10 = (int)(fAngDegs * 10);

            Vector2 vBallPos = new Vector2(m_BallAtOrigin.localPosition.x, m_BallAtOrigin.localPosition.y) + m_BallAtOrigin.rect.center;
            Vector2 vOffset = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (0)), Mathf.Sin(Mathf.Deg2Rad * (0)));

            vOffset = Vector2DUtils.RotateVector2D(vOffset, m_fLeftHandScalar * fAngDegs);

            float vScale = m_BallPathWhiteLine.GetComponent<RectTransform>().sizeDelta.x;
            
            Vector2 vFinalLocation = vBallPos + vScale * vOffset;

            m_Ball.localPosition = vFinalLocation;
            Vector3 rot = m_BallPathWhiteLine.eulerAngles;
            rot.z = -fAngDegs;
            m_BallPathWhiteLine.eulerAngles = rot;

            m_BallPathAngleSolidArc.rectTransform.localPosition = vBallPos;
            Vector2 returnedPosition = ArcSolidAndLine.HelperSetArcAndLine(m_BallPathAngleSolidArc, m_BallPathAngleLineArc, m_fLeftHandScalar * fAngDegs, m_BallPathAngleArcExtraDegs, false);
            lastBallInFlightPosition = returnedPosition;

            bool polarityIsLR = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;
            string pullString;
            // Push and pull swap with handedness: a negative angle is a pull for right-handed
            // players and a push for left-handed ones; zero tenths reads "square".
            if (iDisplayValueTimes10 == 0)
            {
                pullString = LanguageProcessor.GetString("square").ToLower();
            }
            else
            {
                if(ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded())
                    pullString = (fAngDegs < 0.0) ? LanguageProcessor.GetString("Pull") : LanguageProcessor.GetString("Push");
                else
                    pullString = (fAngDegs < 0.0) ? LanguageProcessor.GetString("Push") : LanguageProcessor.GetString("Pull");
                
            }

            textPullHeader.text = pullString;

            if (iDisplayValueTimes10 == 0)
            {
                textPullAmount.text = "0°";
            }
            else
            {
                // Under L/R polarity −3.2 shows "3.2° L"; otherwise −3.2 shows "-3.2°" and 3.2
                // shows "+3.2°".
                if (polarityIsLR)
                {
                    string dirString = (fAngDegs < 0.0) ? LanguageProcessor.GetString("L") : LanguageProcessor.GetString("R");
                    textPullAmount.text = fAbsAng.ToString("F1") + "° " + dirString;
                }
                else
                {
                    string sign = "";
                    if (fAngDegs > 0)
                    {
                        sign = "+";
                    }
                    textPullAmount.text = sign + fAngDegs.ToString("F1") + "°";
                }
            }
            
            // The sign of scalar·angle picks the label side. Non-negative gives BottomLeft text,
            // pivot y 1 and offset y + 30; negative gives TopLeft, pivot y 0 and −y − 30.
            m_BallPathAngleLabel.alignment = ((m_fLeftHandScalar * fAngDegs) >= 0f) ? TextAlignmentOptions.BottomLeft : TextAlignmentOptions.TopLeft;

            var horizontalAlignment = m_bLeftHanded ? HorizontalAlignmentOptions.Right : HorizontalAlignmentOptions.Left;
            
            textPullHeader.alignment = (TextAlignmentOptions)(((int)textPullHeader.alignment & 0xff00) | (int)horizontalAlignment);
            textPullAmount.alignment = (TextAlignmentOptions)(((int)textPullAmount.alignment & 0xff00) | (int)horizontalAlignment);

            Vector2 ballPathPivot = m_BallPathAngleLabel.rectTransform.pivot;
            ballPathPivot.y = m_fLeftHandScalar * fAngDegs >= 0f ? 1f : 0f;
            m_BallPathAngleLabel.rectTransform.pivot = ballPathPivot;

            var xOffset = parentPullOffset.x;
            var yOffset = ((m_fLeftHandScalar * fAngDegs) >= 0f) ? parentPullOffset.y + 30 : -parentPullOffset.y - 30f;
            
            var offset = new Vector2(xOffset, yOffset);
            
            // ResizeOffset adjusts the offset for the aspect-ratio fitter's starting and current
            // sizes.
            var finalOffset = ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, offset);

            // Only the arc point's x is kept, so the label's height comes from the offset alone.
            returnedPosition.y = 0f;
            m_BallPathAngleLabel.rectTransform.localPosition = returnedPosition + finalOffset;
            
            SetMirrored(m_bLeftHanded, m_BallPathAngleLabel.transform);
        }

        /// <summary>
        /// Stores spin and tilt, then writes the spin label. iDisplayValueTimes10 is the RPM
        /// truncated to an integer, e.g. −412.7 gives −412, and it decides zero in both modes. In
        /// tilt mode a zero side spin therefore shows "0°" whatever the tilt. Side-spin mode shows
        /// "412 L" under L/R polarity and "-412" otherwise. A tilt of −6.5 shows "6.5° L" or
        /// "-6.5", with no degree sign in the signed form.
        /// </summary>
        private void SetBallSideSpinRPM(float fSideSpin, bool useTiltAxis, float tiltAxis)
        {
            m_fCurrBallSideSpin = fSideSpin;
            m_fCurrBallTiltAxis = tiltAxis;
            
            var iDisplayValueTimes10 = (int)fSideSpin;
            
            float fAbsAng = Mathf.Abs(fSideSpin);
            int iAbsValueTimes10 = (int)fAbsAng;

            float absTiltAxis = Mathf.Abs(tiltAxis);
            
            // The arrow's x scale is the scalar for non-negative spin and minus the scalar for
            // negative spin, so its direction follows both spin sign and handedness.
            m_BallSpinArrow.rectTransform.localScale = (fSideSpin >= 0) ? new Vector3(1f * m_fLeftHandScalar, m_BallSpinArrow.rectTransform.localScale.y, m_BallSpinArrow.rectTransform.localScale.z) : new Vector3(-1f * m_fLeftHandScalar, m_BallSpinArrow.rectTransform.localScale.y, m_BallSpinArrow.rectTransform.localScale.z);
            
            if (!useTiltAxis)
            {
                
                bool polarityIsLR = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;
                
                string dir = (fSideSpin < 0) ? LanguageProcessor.GetString("L") : LanguageProcessor.GetString("R");
                
                var sideSpinTitle = LanguageProcessor.GetString("side spin");
                
                // The <uppercase> rich-text tag makes TextMeshPro draw the localized RPM unit in
                // capitals.
                string rpm = "(<uppercase>" + LanguageProcessor.GetString("RPM") + "</uppercase>)";
                
                textBallSpinHeader.text = sideSpinTitle+" "+rpm;
            
                if (iDisplayValueTimes10 == 0)
                {
                    textBallSpinAmount.text = "0°";
                }
                else
                {
                    if (polarityIsLR)
                    {
                        textBallSpinAmount.text = iAbsValueTimes10.ToString() + " " + dir;
                    }
                    else
                    {
                        string sign = "";
                        if (iDisplayValueTimes10 > 0)
                        {
                            sign = "+";
                        }
                        textBallSpinAmount.text = sign + iDisplayValueTimes10.ToString();
                    }
                }
            }
            else
            {
                textBallSpinHeader.text = LanguageProcessor.GetString("spin axis");
                
                bool polarityIsLR = ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR;
            
                if (iDisplayValueTimes10 == 0)
                {
                    textBallSpinAmount.text = "0°";
                }
                else
                {
                    if (polarityIsLR)
                    {
                        string dir = (tiltAxis < 0) ? LanguageProcessor.GetString("L") : LanguageProcessor.GetString("R");
                        textBallSpinAmount.text = absTiltAxis.ToString("F1") + "° " + dir;
                    }
                    else
                    {
                        string sign = "";
                        if (tiltAxis > 0)
                        {
                            sign = "+";
                        }
                        textBallSpinAmount.text = sign + tiltAxis.ToString("F1");
                    }
                }
            }

            // Placement reads m_fCurrBallPathAngle and lastBallInFlightPosition, both saved by
            // SetBallPathAngle, so that method must run first.
            var ballSpinLabelCurentPivot = m_BallSpinLabel.rectTransform.pivot;

            ballSpinLabelCurentPivot.x = m_bLeftHanded ? 1f : 0f;
            ballSpinLabelCurentPivot.y = (m_fLeftHandScalar * m_fCurrBallPathAngle) >= 0f ? 1f : 0f;
            m_BallSpinLabel.rectTransform.pivot = ballSpinLabelCurentPivot;

            m_BallSpinLabel.alignment = m_bLeftHanded ? TextAlignmentOptions.Right : TextAlignmentOptions.Left;

            var horizontalAlignment = m_bLeftHanded ? HorizontalAlignmentOptions.Right : HorizontalAlignmentOptions.Left;
  
            textBallSpinHeader.alignment = (TextAlignmentOptions)(((int)textBallSpinHeader.alignment & 0xff00) | (int)horizontalAlignment);
            textBallSpinAmount.alignment = (TextAlignmentOptions)(((int)textBallSpinAmount.alignment & 0xff00) | (int)horizontalAlignment);

            // Vertically the spin label goes opposite the pull label: a negative scalar·path gives
            // y + 30, otherwise −y − 30. x is mirrored for left-handed players.
            var xOffset = m_bLeftHanded ? -parentBallSpinOffset.x : parentBallSpinOffset.x;
            
            var yOffset = (m_fLeftHandScalar * m_fCurrBallPathAngle) < 0f ? parentBallSpinOffset.y + 30 : -parentBallSpinOffset.y - 30f;

            // At 15° or more in either direction the label moves to a fixed offset of (200, 0).
            if (Mathf.Abs(m_fCurrBallPathAngle) >= 15)
            {
                xOffset = 200;
                yOffset = 0;
            }
            
            
            var offset = new Vector2(xOffset, yOffset);
            
            var finalOffset = ResizeOffset(aspectRatioFitterController.StartingSize, aspectRatioFitterController.Size, offset);
                                               
            m_BallSpinLabel.rectTransform.localPosition = lastBallInFlightPosition + finalOffset;
            
            SetMirrored(m_bLeftHanded, m_BallSpinLabel.transform);
        }

        /// <summary>
        /// Sets the handedness flag and the scalar (−1 left, 1 right) that the drawing methods
        /// multiply angles by, mirrors m_Root and redraws.
        /// </summary>
        public void SetLeftHanded(bool bLefty, bool useTiltAxis = false)
        {
            m_bLeftHanded = bLefty;
            m_fLeftHandScalar = (bLefty) ? -1 : 1;

            
            SetMirrored(bLefty, m_Root);

            // Redraws all labels, so callers must set handedness before expecting mirrored text
            // positions. A stored face angle past the placeholder bounds still shows "-".
            UpdateView(m_fCurrClubFaceAngle <= -100 || m_fCurrClubFaceAngle >= 100, useTiltAxis);
        }

        /// <summary>
        /// Gives the transform a negative x scale for left-handed and a positive one otherwise,
        /// flipping only on a mismatch. Repeated calls keep the same result: x 1 with lefty becomes
        /// −1 and stays −1.
        /// </summary>
        private void SetMirrored(bool lefty, Transform rt)
        {
            Vector3 scale = rt.localScale;

            float xVal = scale.x;

            if ((lefty && scale.x > 0) ||
                (!lefty && scale.x < 0))
            {
                xVal = -scale.x;

                rt.localScale = new Vector3(xVal, scale.y, scale.z);
            }
        }

        /// <summary>
        /// Switches the static face mode and redraws the face from the stored angle; setValue false
        /// blanks a non-zero path amount.
        /// </summary>
        public void HandleFaceAngleChanged(FaceAngleDisplay faceAngle, bool setValue = true)
        {
            m_bFaceToTarget = faceAngle == FaceAngleDisplay.FaceToTarget;

            SetClubFaceAngleToTarget(m_fCurrClubFaceAngle, setValue);
        }

        /// <summary>
        /// Applies the four text visibilities through SetTextAlpha, then redraws with the current
        /// handedness and the spin display read again from settings.
        /// </summary>
        public void HandleToggleSettings(bool isPathVisible, bool isSpinAxisVisible, bool isFaceVisible,
            bool isPushPullVisible)
        {
            HandlePathVisibility(isPathVisible);
            HandleBallSpinVisibility(isSpinAxisVisible);
            HandleFaceVisibility(isFaceVisible);
            HandlePushPullVisibility(isPushPullVisible);

            var isAxis = ServiceLocator.Instance.UnitDisplaySettings.SelectedSpinDisplay == SpinDisplay.Total;

            SetLeftHanded(m_bLeftHanded, isAxis);
            
        }

        /// <summary>
        /// Each visibility method sets the header and amount of one value together.
        /// </summary>
        public void HandlePathVisibility(bool isPathVisible)
        {
            SetTextAlpha(textClubPathHeader, textClubPathAmount, isPathVisible);
        }

        public void HandleBallSpinVisibility(bool isSideSpinVisible)
        {
            SetTextAlpha(textBallSpinHeader, textBallSpinAmount, isSideSpinVisible);
        }

        public void HandleFaceVisibility(bool isFaceVisible)
        {
            SetTextAlpha(textClubFaceAngleHeader, textClubFaceAngleAmount, isFaceVisible);
        }

        public void HandlePushPullVisibility(bool isPushPullVisible)
        {
            SetTextAlpha(textPullHeader, textPullAmount, isPushPullVisible);
        }

        /// <summary>
        /// Runs only while an active player exists. Zeroes the stored values and blanks the texts.
        /// The "Dr" name lowercases to DriverName, so the driver head is chosen unless Driver is
        /// already current. Graphics keep their active state.
        /// </summary>
        public override void ClearData()
        {
            if (_dataSystemFacade?.ActiveManager?.ActivePlayer != null)
            {
                m_fCurrClubFaceAngle = 0;
                m_fCurrClubPathAngle = 0;
                m_fCurrBallPathAngle = 0;
                m_fCurrBallSideSpin = 0;
                m_fCurrBallTiltAxis = 0;

                ResetValuesForShot(!ServiceLocator.Instance.UnitDisplaySettings.IsPlayerRightHanded(), ClubType.Driver,
                    "Dr");
            }
        }
    }
}
