/*
 * Serializable shaft flex enum; zero is None, and the flex letters run one to six.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ShaftFlex
    {
        None = 0,

        XX = 1,

        X = 2,

        R = 3,

        S = 4,

        A = 5,

        L = 6,
    }
}
