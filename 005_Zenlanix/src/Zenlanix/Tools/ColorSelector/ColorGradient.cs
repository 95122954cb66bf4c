/*
 * A UI mesh effect that tints every vertex of a graphic with a two-color gradient whose direction
 * comes from Angle. Each vertex color is multiplied by a blend of Color2 and Color1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tools.ColorSelector
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class ColorGradient : BaseMeshEffect
    {
        public Color Color1 = Color.white;
        public Color Color2 = Color.white;
        [Range(-180f, 180f)]
        public float Angle;
        public bool IgnoreRatio = true;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!enabled)
                return;

            Rect rect = graphic.rectTransform.rect;
            Vector2 dir = UIGradientUtils.RotationDir(Angle);

            if (!IgnoreRatio)
                dir = UIGradientUtils.CompensateAspectRatio(rect, dir);

            // The matrix maps a vertex position into gradient space for this rect and direction;
            // only its y is used below.
            UIGradientUtils.Matrix2x3 localPositionMatrix = UIGradientUtils.LocalPositionMatrix(rect, dir);

            UIVertex vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                Vector2 position = localPositionMatrix * vertex.position;
                // Color.Lerp clamps y to 0–1, so y at or below 0 gives Color2, y at or above 1
                // gives Color1, and 0.5 gives an even mix. Multiplying keeps the graphic's own
                // vertex color underneath.
                vertex.color *= Color.Lerp(Color2, Color1, position.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
