/*
 * Sealed RenneToException subtype for operations that need a logged-in user; it adds nothing
 * beyond the standard constructors.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UserNotLoggedInException : RenneToException
    {
        public UserNotLoggedInException()
        {
        }

        public UserNotLoggedInException(string message)
            : base(message)
        {
        }

        public UserNotLoggedInException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
