/*
 * Serializable enum of kickpoints, whose default value, zero, is Mid.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum Kickpoint
    {
        Mid = 0,
        High = 1,
        Low = 2
    }
}
