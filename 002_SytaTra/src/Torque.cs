/*
 * Serializable torque enum whose default value, zero, is Mid.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum Torque
    {
        Mid = 0,

        High = 1,

        Low = 2,
    }
}
