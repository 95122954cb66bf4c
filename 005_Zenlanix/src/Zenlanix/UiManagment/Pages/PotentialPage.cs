/*
 * Shows a four-panel comparison between a player's averaged shot and a computed optimum for ball
 * speed, launch angle, spin and distance, each panel with a green, yellow or red indicator.
 * SetActive passes a ShortShotAverageData to SetData. SetData caches the average shot's values in
 * the current display units, derives optimal ranges from club speed and the optimal model, and
 * raises SimulatePerformanceFittingShot with those optimums. HandleShot then handles the first
 * processed shot once: it fills the distance panel and republishes the completed OptimalUiData. A
 * unit-system change redraws every panel from the cached average data and the cached simulated
 * shot.
 */
using System;
using System.Linq;
using System.Globalization;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.ShotProcessing;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class PotentialPage : BasePage
    {
        /// <summary>
        /// Current values of the average shot, read in SetPanelsData in the selected display units;
        /// the indicator methods compare them against the optimal ranges.
        /// </summary>
        private float _ballSpeedCache;
        private float _launchAngleCache;
        private float _spinCache;
        private float _distanceCache;

        /// <summary>
        /// Club speed of the average shot, plus the average and standard deviation of club speed
        /// across its shot group. SetOptimalValuesLocal derives optimal ball speed from _headSpeed,
        /// so SetPanelsData has to run first.
        /// </summary>
        private float _headSpeed;
        private float _averageSpeed;
        private float _stdSpeed;
        
        /// <summary>
        /// Stays null until the page is first activated with data, and HandleOnUnitSystemChange
        /// returns early while it is null.
        /// </summary>
        private ShortShotAverageData _shortShotAverageData;
        private PotentialPageComponent _pageComponent;
        
        /// <summary>
        /// Built by SetOptimalValuesLocal, then given its distance and shot in HandleShot before it
        /// is broadcast.
        /// </summary>
        private OptimalUiData _optimalDataCache;
        private ViewDataFactory _dataFactory;

        /// <summary>
        /// Last shot of the active group at the time HandleShot ran; SetDistance reads its distance
        /// again after a unit change.
        /// </summary>
        private PerformanceShot _cachedDistanceShot;

        /// <summary>
        /// Cast to int to index _indicatorColors, so the order of its members has to match that
        /// array.
        /// </summary>
        public enum IndicatorColorTypes : int
        {
            GoodResult,
            AverageResult,
            PoorResult
        }
        
        /// <summary>
        /// Cast to int to choose the panel passed to GetDataPanel.
        /// </summary>
        public enum PanelsTypes : int
        {
            BallSpeed,
            LaunchAngle,
            Spin,
            Distance
        }


        /// <summary>
        /// Optimal ball speed is club speed times this factor; a club speed of 100 gives 148 as the
        /// top of the range.
        /// </summary>
        private const float HeadSpeedMultiplier = 1.48f;
        /// <summary>
        /// Sets the width of the ball speed yellow band beyond each bound, and the size of the
        /// distance green band below the optimum, as a percentage.
        /// </summary>
        private const float ColorIndicatorGapPercentage = 25f;
        private const float OptimalGapPercentage = 5f;
        /// <summary>
        /// Launch-angle range ends are snapped to multiples of this step.
        /// </summary>
        private const float RoundModificator = 0.5f;
        /// <summary>
        /// Launch-angle bands are absolute offsets from the optimum, while the spin bands below are
        /// percentages of the optimal spin.
        /// </summary>
        private const int LaunchAngleGreenGap = 1;
        private const int LaunchAngleYellowGap = 3;
        private const int SpinGreenGap = 7;
        private const int SpinYellowGap = 20;
        /// <summary>
        /// Used as the width of the optimal ball speed range below its top value, e.g. a top of 148
        /// gives a bottom of 138.
        /// </summary>
        private const int DistanceOptimalGap = 10;

        /// <summary>
        /// Rich-text size tag wrapped around the upper-cased unit label in every panel string.
        /// </summary>
        private const string SizeStart = "<size=30> ";
        private const string SizeEnd = "</size>";

        /// <summary>
        /// Indexed by IndicatorColorTypes: green for good, yellow for average, red for poor.
        /// </summary>
        private Color[] _indicatorColors = new Color[]
        {
            Color.green,
            Color.yellow,
            Color.red
        };

        public PotentialPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }

        /// <summary>
        /// Wires the component button to MoveToNextState and subscribes to unit changes and
        /// optimal-shot removal. The shot-processed handler is subscribed later, in SetData, so
        /// only a shot that follows a simulation request is handled.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            _pageComponent = GetPageComponent<PotentialPageComponent>();
            _pageComponent.SetButtonCallback(MoveToNextState);

            _optimalDataCache = new OptimalUiData();

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleOnUnitSystemChange;
            EventManager.Instance.GetEvent<RemoveOptimalShotEvent>().simpleEvent += RemoveOptimalShot;

            _dataFactory = ServiceLocator.Instance.ViewDataFactory;
        }

        public override void Dispose()
        {
            // HandleShot is removed here as well, for the case where the simulated shot never
            // arrived and the handler is still subscribed.
            base.Dispose();

            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleOnUnitSystemChange;
            EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= HandleShot;
            
            EventManager.Instance.GetEvent<RemoveOptimalShotEvent>().simpleEvent -= RemoveOptimalShot;
        }

        public override void SetActive(bool state, IUiData data)
        {
            // Only activation with data triggers recalculation; deactivation or a null payload
            // just toggles visibility. The payload has to be a ShortShotAverageData, because the
            // direct cast throws on any other type.
            if (state && data != null)
            {
                ShortShotAverageData shortShotAverageData = (ShortShotAverageData)data;
                if (shortShotAverageData != null)
                {
                    SetData(shortShotAverageData);
                }
            }
            page.SetActive(state);
        }

        /// <summary>
        /// Order matters. SetPanelsData fills the caches and _headSpeed that SetOptimalValuesLocal
        /// reads. HandleShot is subscribed before SimulatePerformanceFittingShot is raised, so the
        /// resulting shot is caught.
        /// </summary>
        private void SetData(ShortShotAverageData data)
        {
            _shortShotAverageData = data;
            SetPanelsData(_shortShotAverageData);
            _optimalDataCache = SetOptimalValuesLocal();
            EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent += HandleShot;
            EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>().shotEvent(data, _optimalDataCache);
        }

        /// <summary>
        /// Derives the optimal ranges, writes them to the ball speed, launch angle and spin panels,
        /// and colours those indicators against the cached current values. Returns the optimums,
        /// with ball speed converted to mph.
        /// </summary>
        private OptimalUiData SetOptimalValuesLocal()
        {
            DataInfo ballSpeedInfo = _dataFactory.GetDataInfoFromShot(_shortShotAverageData.averageShot, ShotParameter.BallSpeed);
            DataInfo spinInfo = _dataFactory.GetDataInfoFromShot(_shortShotAverageData.averageShot, ShotParameter.TotalSpin);
            DataInfo launchAngleInfo = _dataFactory.GetDataInfoFromShot(_shortShotAverageData.averageShot, ShotParameter.LaunchAngle);

            float optimalLaunchAngle = (float)_shortShotAverageData.optimalModel.LaunchAngleDeg.Value;
            // For example, an optimum of 12.3 gives 11.3 and 13.3 here, before the half-step snap
            // below.
            float minLaunchAngle = (float)Math.Round(optimalLaunchAngle - LaunchAngleGreenGap, digits: 1);
            float maxLaunchAngle = (float)Math.Round(optimalLaunchAngle + LaunchAngleGreenGap, digits: 1);
            
            // Dividing by 0.5, rounding and multiplying back snaps each end to a half step: 11.3
            // goes to 22.6, then 23, then 11.5, and 13.3 goes to 26.6, then 27, then 13.5.
            minLaunchAngle = RoundModificator * (float)Math.Round(minLaunchAngle / RoundModificator);
            maxLaunchAngle = RoundModificator * (float)Math.Round(maxLaunchAngle / RoundModificator);
            
            // The ball speed optimum comes from the average shot's club speed, not from the model.
            // The int cast truncates, so 100.5 × 1.48 = 148.74 gives a range of 138-148.
            float ballSpeed = _headSpeed * HeadSpeedMultiplier;
            int optimalMaxBallSpeed = (int)ballSpeed;
            int optimalMinBallSpeed = optimalMaxBallSpeed - DistanceOptimalGap;

            float optimalSpin = (float)_shortShotAverageData.optimalModel.SpinRpm.Value;
            // The green spin band is ±7% of the optimum, truncated to int; 2500 rpm gives
            // 2325-2675.
            int minSpin = (int)(optimalSpin - (optimalSpin * SpinGreenGap / 100));
            int maxSpin = (int)(optimalSpin + (optimalSpin * SpinGreenGap / 100));
            
            _pageComponent.GetDataPanel((int)PanelsTypes.BallSpeed).SetOptimalData(optimalMinBallSpeed + "-" + optimalMaxBallSpeed + SizeStart + ballSpeedInfo.GetUnit().ToUpper() + SizeEnd);
            _pageComponent.GetDataPanel((int)PanelsTypes.LaunchAngle).SetOptimalData(minLaunchAngle + "-" + maxLaunchAngle + SizeStart + launchAngleInfo.GetUnit().ToUpper() + SizeEnd);
            _pageComponent.GetDataPanel((int)PanelsTypes.Spin).SetOptimalData(minSpin + "-" + maxSpin + SizeStart + spinInfo.GetUnit().ToUpper() + SizeEnd);

            // Only these three panels are coloured here; the distance indicator waits for the
            // simulated shot in HandleShot.
            SetIndicatorColors(_ballSpeedCache, optimalMinBallSpeed, optimalMaxBallSpeed, _launchAngleCache, optimalLaunchAngle, _spinCache, optimalSpin);
            // Ball speed here is the unrounded club-speed product converted to mph, while launch
            // angle and spin are the model's raw optimums.
            return new OptimalUiData() {
                OptimalBallSpeed = GetOptimalBallSpeedMPH(ballSpeed),
                OptimalLaunchAngle = optimalLaunchAngle,
                OptimalSpin = optimalSpin,
            };
        }

        private float GetOptimalBallSpeedMPH(float actualBallSpeed)
        {
            // Uses MPS2MPH under MetricAsia and KPH2MPH under Metric; any other unit system
            // returns the value unchanged.
            switch (ServiceLocator.Instance.UnitDisplaySettings.SelectedSpeedUnits)
            {
                case UnitSystem.MetricAsia:
                {
                    return FSXMath.UnitConversion.MPS2MPH(actualBallSpeed);
                }
                case UnitSystem.Metric:
                {
                    return FSXMath.UnitConversion.KPH2MPH(actualBallSpeed);
                }
                default:
                {
                    return actualBallSpeed;
                }
            }
        }

        /// <summary>
        /// Acts on the first IShot after SetData and then unsubscribes itself. The distance comes
        /// from the last shot of the active group, not from the event payload. The event payload is
        /// stored as OptimalShot, and the completed data is published.
        /// </summary>
        private void HandleShot(object data)
        {
            if (data is IShot shot)
            {
                _cachedDistanceShot = _dataSystemFacade.GetActiveShotGroup().Shots.LastOrDefault();
                DataInfo distanceInfo = _dataFactory.GetDataInfoFromShot(_cachedDistanceShot, ShotParameter.TotalDistance);
                // Distance is rounded to a whole number before it is displayed, compared for
                // colour and stored as OptimalDistance.
                float distance = (float)Math.Round(distanceInfo.GetValue());
                
                EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().objectEvent -= HandleShot;
                _pageComponent.GetDataPanel((int)PanelsTypes.Distance).SetOptimalData
                        (((int)distance).ToString(CultureInfo.InvariantCulture) + 
                         SizeStart + 
                         distanceInfo.GetUnit().ToUpper() + 
                         SizeEnd
                        );
                // Compares the average shot's cached distance against the simulated distance.
                _pageComponent.GetDataPanel((int)PanelsTypes.Distance).SetIndicator(GetDistanceColor(_distanceCache, distance));
                
                _optimalDataCache.OptimalDistance = distance;
                _optimalDataCache.OptimalShot = shot;
                EventManager.Instance.InvokeObject<OnSetOptimalPerformanceFittingData>(_optimalDataCache);
            }
        }

        private void SetIndicatorColors(float currentBallSpeed, float minBallSpeed, float maxBallSpeed,
                                        float currentLaunchAngle, float optimalLaunchAngle, 
                                        float currentSpin, float optimalSpin)
        {
            _pageComponent.GetDataPanel((int)PanelsTypes.BallSpeed).SetIndicator(GetBallSpeedColor(currentBallSpeed, minBallSpeed, maxBallSpeed));
            _pageComponent.GetDataPanel((int)PanelsTypes.LaunchAngle).SetIndicator(GetLaunchAngleColor(currentLaunchAngle, optimalLaunchAngle));
            _pageComponent.GetDataPanel((int)PanelsTypes.Spin).SetIndicator(GetSpinColor(currentSpin, optimalSpin));
        }

        private void MoveToNextState()
        {
            // Raises the workflow advance first, then makes the average shot the active shot
            // again.
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
            _dataSystemFacade.SetActiveShot(_shortShotAverageData.averageShot);
        }

        private void RemoveOptimalShot()
        {
            // Triggered by RemoveOptimalShotEvent. Deletes the last shot of the active group,
            // which is where HandleShot took the simulated shot from, then restores the average
            // shot as active.
            ShotGroup activeGroup = _dataSystemFacade.GetActiveShotGroup();
            _dataSystemFacade.DeleteShot(activeGroup.Shots.LastOrDefault());
            _dataSystemFacade.SetActiveShot(_shortShotAverageData.averageShot);
        }

        /// <summary>
        /// Green inside [min, max] inclusive. Yellow within 25% beyond the nearer bound, measured
        /// from that bound. Red otherwise. With 138-148, 160 is yellow (upper limit 185) and 100 is
        /// red (lower limit 103.5).
        /// </summary>
        private Color GetBallSpeedColor(float currentSpeed, float minOptimal, float maxOptimal)
        {
            if (currentSpeed >= minOptimal && currentSpeed <= maxOptimal)
            {
                return _indicatorColors[(int)IndicatorColorTypes.GoodResult];
            }

            if (currentSpeed > maxOptimal && currentSpeed <= maxOptimal + ColorIndicatorGapPercentage * maxOptimal / 100f ||
                currentSpeed < minOptimal && currentSpeed > minOptimal - ColorIndicatorGapPercentage * minOptimal / 100f)
            {
                return _indicatorColors[(int) IndicatorColorTypes.AverageResult];
            }
            
            return _indicatorColors[(int)IndicatorColorTypes.PoorResult];
        }

        /// <summary>
        /// Green strictly within 1 of the optimum. Yellow up to 3 away, inclusive above and
        /// exclusive below. Red beyond that. With an optimum of 12, 12.5 is green, 14.5 is yellow
        /// and 15.5 is red.
        /// </summary>
        private Color GetLaunchAngleColor(float currentAngle, float optimalAngle)
        {            
            if (currentAngle > optimalAngle - LaunchAngleGreenGap && currentAngle < optimalAngle + LaunchAngleGreenGap)
            {
                return _indicatorColors[(int)IndicatorColorTypes.GoodResult];
            }
            
            if (currentAngle > optimalAngle + LaunchAngleGreenGap && currentAngle <= optimalAngle + LaunchAngleYellowGap ||
                currentAngle < optimalAngle - LaunchAngleGreenGap && currentAngle > optimalAngle - LaunchAngleYellowGap)
            {
                return _indicatorColors[(int)IndicatorColorTypes.AverageResult];
            }
            
            return _indicatorColors[(int)IndicatorColorTypes.PoorResult];
        }
        
        private Color GetSpinColor(float currentSpin, float optimalSpin)
        {
            // Bands scale with the optimum: at 2500 rpm, green is ±175 and yellow is ±500. So
            // 2325-2675 is green, values up to 3000 or down to just above 2000 are yellow, and the
            // rest are red.
            float spinGreenGap = optimalSpin * SpinGreenGap / 100;
            float spinYellowGap = optimalSpin * SpinYellowGap / 100;
            
            if (currentSpin >= optimalSpin - spinGreenGap && currentSpin <= optimalSpin + spinGreenGap)
            {
                return _indicatorColors[(int)IndicatorColorTypes.GoodResult];
            }

            if (currentSpin > optimalSpin + spinGreenGap && currentSpin <= optimalSpin + spinYellowGap ||
                currentSpin < optimalSpin - spinGreenGap && currentSpin > optimalSpin - spinYellowGap)
            {
                return _indicatorColors[(int)IndicatorColorTypes.AverageResult];
            }
            
            return _indicatorColors[(int)IndicatorColorTypes.PoorResult];
        }

        /// <summary>
        /// Only falling short is penalised. Green at 75% of the optimum or above, yellow at half or
        /// above, red below; an optimum of 200 gives thresholds of 150 and 100.
        /// </summary>
        private Color GetDistanceColor(float currentDistance, float distanceOptimal)
        {
            if (currentDistance >= distanceOptimal - ColorIndicatorGapPercentage * distanceOptimal / 100f)
            {
                return _indicatorColors[(int)IndicatorColorTypes.GoodResult];
            }

            if (currentDistance >= distanceOptimal / 2f)
            {
                return _indicatorColors[(int)IndicatorColorTypes.AverageResult];
            }

            return _indicatorColors[(int)IndicatorColorTypes.PoorResult];
        }
        
        private double CalculateParameterGap(float baseValue, bool isLower, float percent, int decimalStep = 0)
        {
            int operation = isLower ? -1 : 1;
            return Math.Round(baseValue + operation * (baseValue * percent / 100), decimalStep);
        }

        /// <summary>
        /// Rebuilds everything in the new units: current panels, optimal ranges and the distance
        /// panel from the cached simulated shot. The OptimalUiData returned by
        /// SetOptimalValuesLocal is not stored, so _optimalDataCache keeps its earlier values.
        /// </summary>
        private void HandleOnUnitSystemChange(UnitSystem system)
        {
            if (_shortShotAverageData == null)
            {
                return;
            }
            SetPanelsData(_shortShotAverageData);
            SetOptimalValuesLocal();
            SetDistance();
        }

        /// <summary>
        /// Reads each current value of the average shot into the caches and fills the club speed
        /// summary. Writes each rounded value with its upper-cased unit into the four panels.
        /// </summary>
        private void SetPanelsData(ShortShotAverageData data)
        {
            DataInfo ballSpeedInfo = _dataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.BallSpeed);
            _ballSpeedCache = ballSpeedInfo.GetValue();
            
            DataInfo launchAngleInfo = _dataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.LaunchAngle);
            _launchAngleCache = launchAngleInfo.GetValue();
            
            DataInfo spinInfo = _dataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.TotalSpin);
            _spinCache = spinInfo.GetValue();
            
            DataInfo distanceInfo = _dataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.TotalDistance); 
            _distanceCache = distanceInfo.GetValue();
            
            DataInfo headSpeedInfo = _dataFactory.GetDataInfoFromShot(data.averageShot, ShotParameter.ClubSpeed);
            _headSpeed = headSpeedInfo.GetValue();
            
            // Average and standard deviation are taken over the whole shot group that contains the
            // average shot.
            DataInfo averageSpeedInfo = _dataFactory.GetDataInfoFromGroup(data.averageShot.ShotGroup, ShotParameter.ClubSpeed, CalculationType.Average);
            _averageSpeed = averageSpeedInfo.GetValue();
            
            DataInfo stdSpeedInfo = _dataFactory.GetDataInfoFromGroup(data.averageShot.ShotGroup, ShotParameter.ClubSpeed, CalculationType.StdDev);
            _stdSpeed = stdSpeedInfo.GetValue();
            
            _pageComponent.SetClubSpeedData(Mathf.Round(_headSpeed).ToString(), headSpeedInfo.GetUnit(), Math.Round(_averageSpeed).ToString(), Math.Round(_stdSpeed).ToString());
            
            _pageComponent.GetDataPanel((int)PanelsTypes.BallSpeed).SetPlayerCurrentData
            (
                Mathf.Round(_ballSpeedCache).ToString() + 
                SizeStart + 
                ballSpeedInfo.GetUnit().ToUpper() + 
                SizeEnd
            );
            
            _pageComponent.GetDataPanel((int)PanelsTypes.LaunchAngle).SetPlayerCurrentData
            (
                Mathf.Round(_launchAngleCache).ToString() + 
                SizeStart + 
                launchAngleInfo.GetUnit().ToUpper() + 
                SizeEnd
            );
            
            _pageComponent.GetDataPanel((int)PanelsTypes.Spin).SetPlayerCurrentData(
                Mathf.Round(_spinCache).ToString() + 
                SizeStart + 
                spinInfo.GetUnit().ToUpper() + 
                SizeEnd
            );
            
            _pageComponent.GetDataPanel((int)PanelsTypes.Distance).SetPlayerCurrentData(
                Mathf.Round(_distanceCache).ToString() + 
                SizeStart + 
                distanceInfo.GetUnit().ToUpper() + 
                SizeEnd
            );
        }

        /// <summary>
        /// Distance here is truncated by the int cast, while HandleShot rounds it first; the colour
        /// compares the average shot's distance against the cached shot's distance.
        /// </summary>
        private void SetDistance()
        {
            DataInfo distanceInfo = _dataFactory.GetDataInfoFromShot(_cachedDistanceShot, ShotParameter.TotalDistance);
            DataInfo averageInfo = _dataFactory.GetDataInfoFromShot(_shortShotAverageData.averageShot, ShotParameter.TotalDistance);
            _pageComponent.GetDataPanel((int)PanelsTypes.Distance).SetOptimalData(((int)distanceInfo.GetValue()) + SizeStart + distanceInfo.GetUnit().ToUpper() + SizeEnd);
            _pageComponent.GetDataPanel((int)PanelsTypes.Distance).SetIndicator(GetDistanceColor(averageInfo.GetValue(), distanceInfo.GetValue()));
        }
    }
}
