/*
 * Shows a shot group's accuracy on a gauge tile. It writes the value as text, moves a center line
 * and a heatmap image along x in proportion to accuracy, and stretches and rotates the heatmap to
 * follow the group's dispersion ellipse. The ellipse radii and pattern angle come from the
 * injected FlightViewRender. The spreads of the shots decide whether the radii are swapped before
 * the scale is worked out. The summary-page method skips all of the geometry and only sets the
 * text and a fixed good-shots sprite.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Components.FlightView;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Data.PerformanceFitting
{
    public class AccuracyGaugeDataTile : GaugeDataTile
    {
        [SerializeField] private HeatmapDataSO _heatmapData;
        [SerializeField] private Image _heatmapImage;
        [SerializeField] private RectTransform _centerLine;
        [SerializeField] private RectTransform _heatmapImageRect;
        private FlightViewRender _flightViewRender;

        private const float LabelStepValue = 30f;
        private const float LabelStepPosition = 45f;
        private const float ScaleModifier = 0.1f;
        private const float MaxPercentage = 100f;

        [Inject]
        private void Constructor(FlightViewRender flightViewRender)
        {
            _flightViewRender = flightViewRender;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        public void SetGoodHeatmapForRecommendedClubsSummaryPage(string accuracy)
        {
            _activeValueText.text = accuracy;
            // Always the middle quadrant of the good-shots heatmap, whatever the accuracy text
            // says.
            _heatmapImage.sprite = _heatmapData.GetQuadrantSprite(HeatmapType.GoodShots, HeatmapQuadrant.Middle);
        }

        public void SetHeatmap(List<PerformanceShot> shots, float accuracy)
        {
            // Aggregate without a seed throws on an empty sequence, so shots must hold at least
            // one shot. These four passes pick the shots with the smallest and largest offline
            // distance and the smallest and largest total distance.
            PerformanceShot leftMostDistance = shots.Aggregate((curMin, x) =>
                (curMin == null || (x.BallData.FlightTotalOfflineDistance_M < curMin.BallData.FlightTotalOfflineDistance_M)
                    ? x
                    : curMin));
            PerformanceShot rightMostDistance = shots.Aggregate((curMin, x) =>
                (curMin == null || (x.BallData.FlightTotalOfflineDistance_M > curMin.BallData.FlightTotalOfflineDistance_M)
                    ? x
                    : curMin));
            PerformanceShot longestDistance = shots.Aggregate((curMin, x) =>
                (curMin == null || (x.BallData.FlightTotalDistance_M > curMin.BallData.FlightTotalDistance_M) ? x : curMin));
            PerformanceShot shortestDistance = shots.Aggregate((curMin, x) =>
                (curMin == null || (x.BallData.FlightTotalDistance_M < curMin.BallData.FlightTotalDistance_M) ? x : curMin));

            // Spread across offline distance and spread across total distance. Only their
            // comparison below is used.
            float horizontalSpread = Mathf.Abs(rightMostDistance.BallData.FlightTotalOfflineDistance_M -
                                               leftMostDistance.BallData.FlightTotalOfflineDistance_M);
            float verticalSpread = (longestDistance.BallData.FlightTotalDistance_M -
                                    shortestDistance.BallData.FlightTotalDistance_M);
            float gaugeSpacingMultiplier = 1.5f;

            Vector2 shotRadius = _flightViewRender.CalculateRadiusesOfEllipse(shots.FirstOrDefault()?.ShotGroup);
            // Each radius is floored at ScaleModifier, which keeps the later division by
            // shotRadius.x away from zero.
            if (shotRadius.x < ScaleModifier)
            {
                shotRadius.x = ScaleModifier;
            }

            if (shotRadius.y < ScaleModifier)
            {
                shotRadius.y = ScaleModifier;
            }

            _activeValueText.text = accuracy.ToString("0.0");

            ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(shots.FirstOrDefault().ShotGroup,
                ShotParameter.Accuracy, CalculationType.StdDev);

            // An accuracy of 12 puts the line at x = 12 * 1.5 = 18. The heatmap at the end of the
            // method gets the same x.
            _centerLine.anchoredPosition = new Vector2((accuracy * gaugeSpacingMultiplier), _centerLine.anchoredPosition.y);

            // When the offline spread exceeds the distance spread, the radii swap, so x and y
            // trade places in the scale step below.
            if (horizontalSpread > verticalSpread)
            {
                shotRadius = new Vector2(shotRadius.y, shotRadius.x);
            }

            float maxRadius = MaxPercentage;
            // MaxPercentage is both factor and divisor, so the x scale is radius.y / radius.x +
            // 0.1 and the y scale is always 1.1. For radii (2, 5), x = 2.6, which exceeds 1.1.
            // Then y becomes 1.1 / 2.6 ≈ 0.42 and x becomes 1, which keeps the larger axis at 1.
            float heatMapXScale = maxRadius * shotRadius.y / shotRadius.x / MaxPercentage + ScaleModifier;
            float heatmapYScale = maxRadius / MaxPercentage + ScaleModifier;
            if (heatMapXScale > heatmapYScale)
            {
                heatmapYScale /= heatMapXScale;
                heatMapXScale = 1f;
            }

            _heatmapImageRect.localScale = new Vector3(heatMapXScale, heatmapYScale, 1);

            // Only z is replaced, with the negated pattern angle. The existing x and y rotations
            // are kept.
            float angle = _flightViewRender.GetPatternAngle(shots.FirstOrDefault()?.ShotGroup);
            _heatmapImageRect.localEulerAngles = new Vector3(_heatmapImageRect.localEulerAngles.x,
                _heatmapImageRect.localEulerAngles.y, -angle);

            _heatmapImageRect.anchoredPosition = new Vector2((accuracy * gaugeSpacingMultiplier),
                _heatmapImageRect.anchoredPosition.y);
        }
    }
}
