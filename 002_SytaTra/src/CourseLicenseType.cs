/*
 * Serializable enum of license kinds; the default value, zero, is Owned.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum CourseLicenseType
    {
        Owned = 0,
        Unlicensed = 1
    }
}
