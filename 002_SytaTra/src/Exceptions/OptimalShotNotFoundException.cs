/*
 * Sealed RenneToException subtype for when no optimal shot is found; catching the base type also
 * catches it, and it adds no members.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class OptimalShotNotFoundException : RenneToException
    {
        public OptimalShotNotFoundException()
        {
        }

        public OptimalShotNotFoundException(string message)
            : base(message)
        {
        }

        public OptimalShotNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
