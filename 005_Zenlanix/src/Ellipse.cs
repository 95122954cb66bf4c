using UnityEngine;
/// <summary>
/// Used to visualize dynamic loft and face lines
/// </summary>
public class Ellipse
{
    public Vector2 Center;

    public Vector2 PrimaryAxisDirection;
    public float RotationAngleDegrees;
    public float RadiusPrimary;
    public float RadiusPerp;

    public Ellipse(Vector2 center, float rotationAngleDegrees)
    {
        Center = center;
        SetRotationAngleDegrees(rotationAngleDegrees);
    }

    public void SetRotationDir(Vector2 rotationDir)
    {
        //primary axis is +x axis rotated by angle

        PrimaryAxisDirection = rotationDir;
        // Signed angle measured clockwise from +x, matching SetRotationAngleDegrees, so (0,-1) gives 90 and (0,1) gives -90.
        RotationAngleDegrees = -Vector2.SignedAngle(Vector2.right, rotationDir);
    }
    private void SetRotationAngleDegrees(float rotationAngleDegrees)
    {
        RotationAngleDegrees = rotationAngleDegrees;

        // Rotating about Vector3.back turns +x clockwise in the x-y plane, e.g. 90 degrees gives
        // (0,-1).
        PrimaryAxisDirection = Quaternion.AngleAxis(rotationAngleDegrees, Vector3.back) * Vector3.right;
    }

}
