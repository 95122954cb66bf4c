/*
 * Shot data field keys with explicit values 0 to 13, so adding a member at the end leaves existing
 * numbers unchanged.
 */
namespace Zenlanix.Components.Popups
{
    public enum ShotFieldType
    {
        BallSpeed = 0,
        HorizontalPath = 1,
        LaunchAngle = 2,
        FaceAngle = 3,
        LaunchDirection = 4,
        Lie = 5,
        BackSpin = 6,
        Loft = 7,
        SideSpin = 8,
        HorizontalImpact = 9,
        ClubSpeed = 10,
        VerticalImpact = 11,
        VerticalPath = 12,
        ClosingRate = 13
    }
}
