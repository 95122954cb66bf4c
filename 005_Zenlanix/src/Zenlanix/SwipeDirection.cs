/*
 * Swipe directions with explicit values: Left 0, Right 1, Up 2, Down 3.
 */
namespace Zenlanix
{
    public enum SwipeDirection
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3
    }
}
