/*
 * Serializable enum of club image views and parts, with zero meaning none.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ClubImageType
    {
        None = 0,

        Thumbnail = 1,

        Side = 2,

        Top = 3,

        ClubHead = 4,

        ClubShaft = 5,

        ClubGrip = 6,
    }
}
