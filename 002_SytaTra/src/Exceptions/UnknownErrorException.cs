/*
 * Sealed RenneToException subtype for errors with no more specific type; it adds no members to the
 * base.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UnknownErrorException : RenneToException
    {
        public UnknownErrorException()
        {
        }

        public UnknownErrorException(string message)
            : base(message)
        {
        }

        public UnknownErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
