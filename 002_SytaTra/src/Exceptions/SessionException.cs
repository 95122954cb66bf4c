/*
 * Sealed RenneToException subtype for session errors; it forwards the message and inner exception
 * and adds nothing else.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class SessionException : RenneToException
    {
        public SessionException()
        {
        }

        public SessionException(string message)
            : base(message)
        {
        }

        public SessionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
