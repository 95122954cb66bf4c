/*
 * Sealed RenneToException subtype for an email that already exists; it carries only the message
 * and optional inner exception.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class EmailAlreadyExistsException : RenneToException
    {
        public EmailAlreadyExistsException()
        {
        }

        public EmailAlreadyExistsException(string message)
            : base(message)
        {
        }

        public EmailAlreadyExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
