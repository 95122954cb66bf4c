/*
 * Serializable enum of nine strike positions, ordered high to low and, within each row, toe to
 * heel; Center is 4.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum StrikePositionType
    {
        HighToe = 0,

        HighCenter = 1,

        HighHeel = 2,

        CenterToe = 3,

        Center = 4,

        CenterHeel = 5,

        LowToe = 6,

        LowCenter = 7,

        LowHeel = 8,
    }
}
