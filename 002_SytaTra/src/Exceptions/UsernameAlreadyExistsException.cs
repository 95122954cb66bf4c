/*
 * Sealed RenneToException subtype for a username that already exists; it is distinct from the
 * email-only and combined exceptions.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UsernameAlreadyExistsException : RenneToException
    {
        public UsernameAlreadyExistsException()
        {
        }

        public UsernameAlreadyExistsException(string message)
            : base(message)
        {
        }

        public UsernameAlreadyExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
