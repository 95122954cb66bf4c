/*
 * Sealed RenneToException subtype for blocked users; catching the base type also catches it, and
 * it adds no members.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UserBlockedException : RenneToException
    {
        public UserBlockedException()
        {
        }

        public UserBlockedException(string message)
            : base(message)
        {
        }

        public UserBlockedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
