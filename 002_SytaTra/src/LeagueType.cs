/*
 * Serializable league type enum; zero, and so the default, is Private.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum LeagueType
    {
        Private = 0,
        Public = 1,
        Paid = 2,
        NotPrivate = 3,
    }
}
