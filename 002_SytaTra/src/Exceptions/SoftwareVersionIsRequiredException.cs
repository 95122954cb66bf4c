/*
 * Sealed RenneToException subtype for when a software version is required; it carries only the
 * message and optional inner exception.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class SoftwareVersionIsRequiredException : RenneToException
    {
        public SoftwareVersionIsRequiredException()
        {
        }

        public SoftwareVersionIsRequiredException(string message)
            : base(message)
        {
        }

        public SoftwareVersionIsRequiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
