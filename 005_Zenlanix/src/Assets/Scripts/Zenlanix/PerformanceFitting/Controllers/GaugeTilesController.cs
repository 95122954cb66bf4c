/*
 * Fills performance-fitting gauge tiles with optimal targets and the player's averages, and
 * switches which detailed tile is visible. It works in one of two modes: the summary setup drives
 * four overview tiles plus matching detailed tiles, and the club recommendation setup drives a
 * single distance tile. Optimal values come from OptimalUiData; distance, launch angle and spin
 * averages come from the stored average shot, and accuracy from the average of the gamer shots.
 * The constructor subscribes to three EventManager events that change the visible detailed tile,
 * so Dispose must be called to release them.
 */
using Data.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.PerformanceFitting;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.PerformanceFitting.Controllers
{
    public class GaugeTilesController : IDisposable
    {
        public enum GaugePanelTypes
        {
            Distance,
            Accuracy,
            LaunchAngle,
            SpinRate
        }

        /// <summary>
        /// Tiles are indexed 0 distance, 1 accuracy, 2 launch angle, 3 spin rate, matching
        /// _parameterNames and GaugePanelTypes.
        /// </summary>
        private List<GaugeDataTile> _detailedTile;
        private List<GaugeDataTile> _gaugeDataTile;
        private Data.Optimal.ShortShotAverageData _averageData;
        private OptimalUiData _optimalUiData;
        private List<PerformanceShot> _gamerShots;

        private float _playerAverageAccuracy;
        private float _playerAverageLaunchAngle;
        private float _playerAverageSpinRate;

        private const float SpinGapPercent = 20f;
        private const float LaunchAngleGap = 3f;
        private const float MinDistanceOffset = 30f;

        private const float MinLaunchAngle = 7f;
        private const float MaxLaunchAngle = 20f;
        private const float MinSpinRate = 1000f;
        private const float MaxSpinRate = 3500f;

        /// <summary>
        /// The distance defaults are replaced by both setup methods before any tile is set up.
        /// </summary>
        private float _optimalDistance = 100;
        private float _playerAverageDistance = 100;
        private float _optimalLaunchAngle = 20f;
        private float _optimalSpinRate = 20f;

        private int _currentDetailedTileIndex;

        private readonly string[] _parameterNames = { "Distance", "Accuracy", "Launch Angle", "Spin Rate" };


        public GaugeTilesController(Data.Optimal.ShortShotAverageData averageData, OptimalUiData optimalUiData, List<PerformanceShot> gamerShots)
        {
            _gamerShots = gamerShots;
            _averageData = averageData;
            _optimalUiData = optimalUiData;
            // Previous and next both call SetGaugeTile, which reapplies the current index, while
            // select stores a new index.
            EventManager.Instance.GetEvent<SetPreviousGaugeTileOnSummary>().simpleEvent += SetGaugeTile;
            EventManager.Instance.GetEvent<SetNextGaugeTileOnSummary>().simpleEvent += SetGaugeTile;
            EventManager.Instance.GetEvent<SelectGaugeTileOnSummary>().intEvent += SetDetailedTile;
        }

        /// <summary>
        /// Sets panel tiles on performance fitting summary panel.
        /// </summary>
        public void SetPerformanceFittingSummaryPanel(List<GaugeDataTile> detailedTile, List<GaugeDataTile> overviewTiles)
        {
            _detailedTile = detailedTile;
            _gaugeDataTile = new List<GaugeDataTile>();
            // The overview tiles are copied into a new list, whereas the detailed list is kept by
            // reference, so later changes to the caller's detailed list still reach this
            // controller.
            _gaugeDataTile.AddRange(overviewTiles);
            SetPlayerAndOptimalValues();
        }

        /// <summary>
        /// Sets panel tiles on performance fitting club recommendation panel.
        /// </summary>
        public void SetPerformanceFittingClubRecommendationPanel(GaugeDataTile gaugeTile)
        {
            _gaugeDataTile = new List<GaugeDataTile>();
            _gaugeDataTile.Add(gaugeTile);
            // Only distance is set in this mode, so the launch angle, spin and accuracy fields and
            // _detailedTile stay untouched.
            SetDistanceValues();
        }

        /// <summary>
        /// Removes the same handlers the constructor added; the events held by
        /// EventManager.Instance would otherwise keep calling this controller.
        /// </summary>
        public void Dispose()
        {
            EventManager.Instance.GetEvent<SetPreviousGaugeTileOnSummary>().simpleEvent -= SetGaugeTile;
            EventManager.Instance.GetEvent<SetNextGaugeTileOnSummary>().simpleEvent -= SetGaugeTile;
            EventManager.Instance.GetEvent<SelectGaugeTileOnSummary>().intEvent -= SetDetailedTile;
            _detailedTile = null;
            _gaugeDataTile.Clear();
        }

        private void SetDistanceValues()
        {
            var viewData = ServiceLocator.Instance.ViewDataFactory;
            _optimalDistance = _optimalUiData.OptimalDistance;
            _playerAverageDistance = viewData.GetDataInfoFromShot(_averageData.averageShot, ShotParameter.TotalDistance).GetValue();
            // The player value passed is the player's average distance.
            // Example: optimal 200 gives minimum 170 and mark 100.
            _gaugeDataTile[0].SetupStandardIndicator(_parameterNames[0], _optimalDistance - MinDistanceOffset, _optimalDistance / 2, _optimalDistance, _playerAverageDistance);
        }

        /// <summary>
        /// Set player and optimal values to performance fitting summary panel on the tiles.
        /// </summary>
        private void SetPlayerAndOptimalValues()
        {
            var viewData = ServiceLocator.Instance.ViewDataFactory;

            _optimalDistance = _optimalUiData.OptimalDistance;
            _optimalLaunchAngle = _optimalUiData.OptimalLaunchAngle;
            _optimalSpinRate = _optimalUiData.OptimalSpin;

            _playerAverageDistance = viewData.GetDataInfoFromShot(_averageData.averageShot, ShotParameter.TotalDistance).GetValue();

            // Accuracy is the Offline value of the average of the raw gamer shots, not of
            // _averageData.averageShot; the same shot list feeds the heatmap on tile 1.
            var averageGamerShot = viewData.GetAverageShot(_gamerShots);
            var offlineGamerInfo = viewData.GetDataInfoFromShot(averageGamerShot, ShotParameter.Offline);
            _playerAverageAccuracy = offlineGamerInfo.GetValue();

            _playerAverageLaunchAngle = viewData.GetDataInfoFromShot(_averageData.averageShot, ShotParameter.LaunchAngle).GetValue();

            _playerAverageSpinRate = viewData.GetDataInfoFromShot(_averageData.averageShot, ShotParameter.TotalSpin).GetValue();

            SetOptimalDataToTiles();
        }

        /// <summary>
        /// Set optimal data to tiles on the performance fitting summary panel.
        /// </summary>
        private void SetOptimalDataToTiles()
        {
            // Tile order is fixed, and tile 1 must be an AccuracyGaugeDataTile or the cast on the
            // next line throws InvalidCastException.
            _gaugeDataTile[0].SetupStandardIndicator(_parameterNames[0], _optimalDistance - MinDistanceOffset, _optimalDistance * 0.5f, _optimalDistance, _playerAverageDistance);
            ((AccuracyGaugeDataTile)_gaugeDataTile[1]).SetHeatmap(_gamerShots, _playerAverageAccuracy);
            // Launch angle uses a fixed 7 to 20 scale with its mark 3 below optimal, so optimal 14
            // puts the mark at 11.
            _gaugeDataTile[2].SetupStandardIndicator(_parameterNames[2], MinLaunchAngle, _optimalLaunchAngle - LaunchAngleGap, MaxLaunchAngle, _playerAverageLaunchAngle);
            // Spin uses a fixed 1000 to 3500 scale with its mark 20 percent below optimal: 2500 -
            // 2500 * 20 * 0.01 = 2000.
            _gaugeDataTile[3].SetupStandardIndicator(_parameterNames[3], MinSpinRate, _optimalSpinRate - (_optimalSpinRate * SpinGapPercent * 0.01f), MaxSpinRate, _playerAverageSpinRate);
            // The detailed tiles receive the same values as the overview tiles so both views
            // agree.
            SetDetailedValues();
        }

        private void SetDetailedTile(int tileIndex)
        {
            // The index is kept so later previous and next events can reapply it.
            _currentDetailedTileIndex = tileIndex;
            SetActiveDetailTiles(_currentDetailedTileIndex);
        }

        /// <summary>
        /// Set values to detailed tiles on the performance fitting summary panel.
        /// </summary>
        private void SetDetailedValues()
        {
            if (_gaugeDataTile != null)
            {
                _detailedTile[0].SetupStandardIndicator(_parameterNames[0], _optimalDistance - MinDistanceOffset, _optimalDistance * 0.5f, _optimalDistance, _playerAverageDistance);
                ((AccuracyGaugeDataTile)_detailedTile[1]).SetHeatmap(_gamerShots, _playerAverageAccuracy);
                _detailedTile[2].SetupStandardIndicator(_parameterNames[2], MinLaunchAngle, _optimalLaunchAngle - LaunchAngleGap, MaxLaunchAngle, _playerAverageLaunchAngle);
                _detailedTile[3].SetupStandardIndicator(_parameterNames[3], MinSpinRate, _optimalSpinRate - (_optimalSpinRate * SpinGapPercent * 0.01f), MaxSpinRate, _playerAverageSpinRate);
            }
            else
            {
                throw new NullReferenceException("Gauge tiles list is null");
            }
        }

        /// <summary>
        /// NOTE: Set active only _active GameObject.
        /// </summary>
        private void SetActiveDetailTiles(int activeIndex)
        {
            // Exactly one detailed tile stays active for an index in range; an out-of-range index
            // hides them all.
            for (var i = 0; i < _detailedTile.Count; i++)
            {
                _detailedTile[i].gameObject.SetActive(i == activeIndex);
            }
        }

        private void SetGaugeTile()
        {
            // Before any selection the index is 0, so the distance detail is shown; this relies on
            // the summary setup having assigned _detailedTile.
            SetDetailedTile(_currentDetailedTileIndex);
        }
    }
}
