/*
 * Sealed RenneToException subtype for when username and email are both taken; it is a separate
 * type, so catching the username-only or email-only exception misses it.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class BothUsernameAndEmailAlreadyExistsException : RenneToException
    {
        public BothUsernameAndEmailAlreadyExistsException()
        {
        }

        public BothUsernameAndEmailAlreadyExistsException(string message)
            : base(message)
        {
        }

        public BothUsernameAndEmailAlreadyExistsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
