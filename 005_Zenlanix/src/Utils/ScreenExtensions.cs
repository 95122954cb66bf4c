/*
 * Turns a Resolution's width and height into a Vector2, as ScreenCoordinator uses.
 */
using UnityEngine;

namespace Utils
{
    public static class ScreenExtensions
    {
        public static Vector2 Size(this Resolution resolution)
        {
            return new Vector2(resolution.width, resolution.height);
        }
    }
}
