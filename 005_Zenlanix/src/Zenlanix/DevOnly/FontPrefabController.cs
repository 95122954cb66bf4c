/*
 * Fills one font-sample cell: the label, small value and value texts share one color and font
 * asset, both value texts get the same string, and the frame and background images each get their
 * own color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.DevOnly
{
    public class FontPrefabController : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private TextMeshProUGUI _smallValue;
        [SerializeField] private TextMeshProUGUI _value;
        [SerializeField] private Image _frameImage;
        [SerializeField] private Image _backgroundImage;

        /// <summary>
        /// Every serialized reference must be assigned in the prefab, because each one is used
        /// without a null check.
        /// </summary>
        public void Setup(string label, string value, Color color, TMP_FontAsset fontAsset, Color frameColor, Color backgroundColor)
        {
            _label.color = color;
            _smallValue.color = color;
            _value.color = color;

            _label.text = label;
            _smallValue.text = value;
            _value.text = value;

            _label.font = fontAsset;
            _smallValue.font = fontAsset;
            _value.font = fontAsset;

            _frameImage.color = frameColor;
            _backgroundImage.color = backgroundColor;
        }
    }
}
