/*
 * Sealed RenneToException subtype signalling a missing avatar; it only forwards the message and
 * inner exception to the base constructors.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class AvatarNotFoundException : RenneToException
    {
        public AvatarNotFoundException()
        {
        }

        public AvatarNotFoundException(string message)
            : base(message)
        {
        }

        public AvatarNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
