/*
 * Sealed RenneToException subtype for authorization token failures; a catch of the base type also
 * catches it, and it adds no members.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class AuthorizationTokenException : RenneToException
    {
        public AuthorizationTokenException()
        {
        }

        public AuthorizationTokenException(string message)
            : base(message)
        {
        }

        public AuthorizationTokenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
