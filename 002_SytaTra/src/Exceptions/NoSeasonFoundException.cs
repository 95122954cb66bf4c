/*
 * Sealed RenneToException subtype for when no season is found; it adds no members and forwards its
 * arguments to the base.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class NoSeasonFoundException : RenneToException
    {
        public NoSeasonFoundException()
        {
        }

        public NoSeasonFoundException(string message)
            : base(message)
        {
        }

        public NoSeasonFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
