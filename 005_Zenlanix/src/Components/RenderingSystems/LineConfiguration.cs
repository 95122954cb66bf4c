/*
 * Holds the settings for one drawn line: points, colour, fade keys, thickness and draw order.
 * ApplyPositionsToConfiguration sorts the incoming points and derives the landing point and layer
 * order from them. Thickness changes go through SetLineThickness so the width curve stays flat at
 * the new value.
 */
using System.Linq;
using UnityEngine;

namespace Components.RenderingSystems
{
    public class LineConfiguration
    {
        public Vector3[] LineToDisplay;
        public Vector3[] LineToDisplayNormalized;
        public Color32 Color;
        public GradientAlphaKey[] GradientAlphaKeys;
        public int LayerOrder;
        public int Index;
        public float LineThickness = 0.4f;
        public AnimationCurve LineAnimationCurve;
        public Vector3 LandingPosition;

        private const int TargetLinePosition = 430;

        public LineConfiguration()
        {
            LineAnimationCurve = AnimationCurve.Linear(0, LineThickness, 1, LineThickness);
        }

        public void ApplyPositionsToConfiguration(Vector3[] positions)
        {
            if (positions == null) {
                return;
            }

            // Points are sorted by ascending z, so the last one, taken as LandingPosition, has the
            // greatest z; a null array leaves the configuration unchanged.
            positions = positions.ToList().OrderBy(v => v.z).ToArray();
            LineToDisplay = positions;
            LandingPosition = positions[positions.Length - 1];
            // A landing x of 430 or more gives layer order 2, so a landing x of 450 gives 2 and
            // 429.5 gives 1.
            LayerOrder = LandingPosition.x >= TargetLinePosition ? 2 : 1;
        }

        public void SetLineThickness(float lineThickness)
        {
            LineThickness = lineThickness;
            // Assigning LineThickness directly leaves the curve at the old width, so this method
            // rebuilds both.
            LineAnimationCurve = AnimationCurve.Linear(0, LineThickness, 1, LineThickness);
        }
    }
}
