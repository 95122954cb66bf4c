/*
 * Serializable enum of session states numbered one to six, with zero meaning none.
 */
using System;

namespace SytaTra
{
    [Serializable]
    public enum ClubRecommendationSessionStatus
    {
        None = 0,

        New = 1,

        Pending = 2,

        Completed = 3,

        Processed = 4,

        Paid = 5,

        Expired = 6,
    }
}
