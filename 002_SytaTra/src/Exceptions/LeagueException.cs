/*
 * Sealed RenneToException subtype for league errors; catching the base type also catches it, and
 * it adds no members.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class LeagueException : RenneToException
    {
        public LeagueException()
        {
        }

        public LeagueException(string message)
            : base(message)
        {
        }

        public LeagueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
