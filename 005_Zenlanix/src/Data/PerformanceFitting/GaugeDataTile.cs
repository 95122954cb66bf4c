/*
 * Base gauge tile that writes rounded min, max and active values to its labels and turns the arrow
 * image around z to show where the active value falls between min and max. Subclasses can override
 * SetupStandardIndicator to place the arrow another way.
 */
using System;
using System.Globalization;
using UnityEngine.UI;

namespace Data.PerformanceFitting
{
    public class GaugeDataTile : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] protected TMPro.TMP_Text _titleText;
        [UnityEngine.SerializeField] protected TMPro.TMP_Text _minText;
        [UnityEngine.SerializeField] protected TMPro.TMP_Text _maxText;
        [UnityEngine.SerializeField] protected TMPro.TMP_Text _activeValueText;
        [UnityEngine.SerializeField] protected Image _arrow;

        private const float HalfCircleOffset = -180f;
        private const float AccuracyOffset = 270f;
        private const string Accuracy = "Accuracy";

        public virtual void SetupStandardIndicator(string paramName, float min, float mid, float max, float activeValue)
        {
            _arrow.gameObject.SetActive(true);
            _minText.text = Math.Round(min, 0).ToString(CultureInfo.InvariantCulture);
            _maxText.text = Math.Round(max, 0).ToString(CultureInfo.InvariantCulture);
            _activeValueText.text = Math.Round(activeValue, 0).ToString(CultureInfo.InvariantCulture);

            // For the Accuracy parameter, the same rounded value is formatted with the "0" pattern
            // instead of the invariant culture.
            if (paramName == Accuracy)
            {
                _activeValueText.text = Math.Round(activeValue, 0).ToString("0");
            }

            float angle = 0f;
            // Clamping comes after the labels, so only the arrow is limited to the range.
            if (activeValue > max)
            {
                activeValue = max;
            }
            if (activeValue < min)
            {
                activeValue = min;
            }

            // A linear map onto a half turn: min 0, max 10 and value 5 give 0.5 * -180 = -90
            // degrees. When min equals max, the ratio would divide by zero, so the angle becomes
            // the value plus AccuracyOffset instead.
            if ((max - min) != 0)
            {
                angle = ((activeValue - min) / (max - min)) * HalfCircleOffset;
            }
            else
            {
                angle = activeValue + AccuracyOffset;
            }

            // localEulerAngles returns a copy, so it is changed on z only and then assigned back.
            UnityEngine.Transform tr = _arrow.transform;
            UnityEngine.Vector3 eulerRot = tr.localEulerAngles;
            eulerRot.z = angle;
            tr.localEulerAngles = eulerRot;
        }
    }
}
