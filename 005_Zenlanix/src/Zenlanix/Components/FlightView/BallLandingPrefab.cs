using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Components.FlightView
{
    public class BallLandingPrefab : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _outlineCircle;

        private const float ScaleDouble = 2f;

        /// <summary>
        /// Checks the outline sprite as soon as the marker loads.
        /// </summary>
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_outlineCircle);
        }

        /// <summary>
        /// Modifies the default appearance of the marker to allow for outlines.
        /// Default is a filled circle
        /// </summary>
        public void SetMarkerAppearance(Color color)
        {
            // Reset to unit scale first so repeated calls give 2x, not 2x, 4x, 8x and so on.
            _image.transform.localScale = Vector3.one;
            _image.color = color;
            _image.sprite = _outlineCircle;
            //Scale it up to compensate for Photoshop padding
            _image.transform.localScale *= ScaleDouble;
        }
    }
}
