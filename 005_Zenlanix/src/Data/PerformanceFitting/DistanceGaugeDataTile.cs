/*
 * Places a distance gauge's arrow by moving it horizontally rather than rotating it as the base
 * GaugeDataTile does, after writing the rounded min, max and active values as invariant-culture
 * text.
 */
using System;
using System.Globalization;

namespace Data.PerformanceFitting
{
    public class DistanceGaugeDataTile : GaugeDataTile
    {
        private const float MaxChartValue = 183f;
        private UnityEngine.RectTransform _arrowRectTransform;
        private const float MinMaxGap = 30f;

        private void Awake()
        {
            _arrowRectTransform = _arrow.GetComponent<UnityEngine.RectTransform>();
        }

        public override void SetupStandardIndicator(string paramName, float min, float mid, float max, float activeValue)
        {
            // Fetched again here in case this runs before Awake has cached the RectTransform.
            if (_arrowRectTransform == null)
            {
                _arrowRectTransform = _arrow.GetComponent<UnityEngine.RectTransform>();
            }

            _minText.text = Math.Round(min, 0).ToString(CultureInfo.InvariantCulture);
            _maxText.text = Math.Round(max, 0).ToString(CultureInfo.InvariantCulture);
            _activeValueText.text = Math.Round(activeValue, 0).ToString(CultureInfo.InvariantCulture);

            // Clamping comes after the text is set, so the label keeps the unclamped value while
            // the arrow stops at either end.
            if (activeValue > max)
            {
                activeValue = max;
            }
            else if (activeValue < min)
            {
                activeValue = min;
            }

            // The clamped value is offset from min and scaled by MaxChartValue / MinMaxGap,
            // without using max. For min 100 and value 115, x = 15 * 183 / 30 = 91.5.
            float arrowReposition = (activeValue - min) * MaxChartValue / MinMaxGap;
            _arrowRectTransform.anchoredPosition =
                new UnityEngine.Vector2(arrowReposition, _arrowRectTransform.anchoredPosition.y);
        }
    }
}
