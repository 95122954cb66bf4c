/*
 * Serializable enum of club brand image kinds, with zero meaning none.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ClubBrandImageType
    {
        None = 0,

        PrimaryLogo = 1,
    }
}
