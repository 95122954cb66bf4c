/*
 * Sealed RenneToException subtype for a user that is not found; it only forwards the message and
 * inner exception.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UserNotFoundException : RenneToException
    {
        public UserNotFoundException()
        {
        }

        public UserNotFoundException(string message)
            : base(message)
        {
        }

        public UserNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
