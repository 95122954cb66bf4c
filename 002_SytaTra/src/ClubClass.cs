/*
 * Serializable enum classifying clubs, with zero as the none value.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ClubClass
    {
        None = 0,

        Recommendable = 1,

        Control = 2,

        Library = 3,
    }
}
