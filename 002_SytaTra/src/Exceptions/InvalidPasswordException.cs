/*
 * Sealed RenneToException subtype for password failures; it only forwards the message and inner
 * exception to the base constructors.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class InvalidPasswordException : RenneToException
    {
        public InvalidPasswordException()
        {
        }

        public InvalidPasswordException(string message)
            : base(message)
        {
        }

        public InvalidPasswordException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
