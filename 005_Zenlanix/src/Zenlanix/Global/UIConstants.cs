/*
 * Shared width of the left-hand menu, a float constant of 330.
 */
using UnityEngine;

namespace Zenlanix.Global
{
    public static class UIConstants
    {
        public const float LeftHandMenuWidth = 330;
    }
}
