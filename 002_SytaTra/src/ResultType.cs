/*
 * Serializable enum of result types; its default value, zero, is Top.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ResultType
    {
        Top = 0,

        Bottom = 1,

        PlayerCentric = 2,
    }
}
