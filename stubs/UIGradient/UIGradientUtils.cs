// Stand-in for the helpers that come with the community UIGradient script, written from
// 005_Zenlanix's calls (ColorGradient): a direction from an angle, the direction corrected for a
// non-square rect, and the matrix that maps a local position into gradient space, where y runs
// from 0 to 1 across the rect along the direction.
using UnityEngine;

public static class UIGradientUtils
{
    /// <summary>
    /// An affine 2D map: x' = m00 x + m01 y + m02, y' = m10 x + m11 y + m12.
    /// </summary>
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(
                m.m00 * v.x + m.m01 * v.y + m.m02,
                m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    /// <summary>
    /// Unit direction for an angle in degrees; 0 points along +x, 90 along +y.
    /// </summary>
    public static Vector2 RotationDir(float angle)
    {
        float radians = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
    }

    /// <summary>
    /// Stretches the direction by the rect's proportions so the angle is kept on screen for a
    /// rect that is not square.
    /// </summary>
    public static Vector2 CompensateAspectRatio(Rect rect, Vector2 dir)
    {
        if (rect.width <= 0f || rect.height <= 0f)
            return dir;

        var compensated = new Vector2(dir.x * rect.height, dir.y * rect.width);
        float length = Mathf.Sqrt(compensated.x * compensated.x + compensated.y * compensated.y);
        return length > 0f ? new Vector2(compensated.x / length, compensated.y / length) : dir;
    }

    /// <summary>
    /// y' is the position along dir, 0 at the rect's trailing edge and 1 at its leading edge; x' is
    /// the position across dir, from 0 to 1 the same way.
    /// </summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        Vector2 center = rect.center;
        var across = new Vector2(-dir.y, dir.x);

        // Length of the rect measured along each axis of gradient space.
        float alongLength = Mathf.Abs(dir.x) * rect.width + Mathf.Abs(dir.y) * rect.height;
        float acrossLength = Mathf.Abs(across.x) * rect.width + Mathf.Abs(across.y) * rect.height;
        float alongScale = alongLength > 0f ? 1f / alongLength : 0f;
        float acrossScale = acrossLength > 0f ? 1f / acrossLength : 0f;

        return new Matrix2x3(
            across.x * acrossScale, across.y * acrossScale, 0.5f - (across.x * center.x + across.y * center.y) * acrossScale,
            dir.x * alongScale, dir.y * alongScale, 0.5f - (dir.x * center.x + dir.y * center.y) * alongScale);
    }
}
