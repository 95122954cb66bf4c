/*
 * Serializable license status enum; its default value, zero, is Activated rather than a none
 * state.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum CourseLicenseStatus
    {
        Activated = 0,
        Available = 1,
        Unavailable = 2
    }
}
