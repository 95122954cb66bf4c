/*
 * Sealed RenneToException subtype for unusable image data; it adds no members beyond the three
 * constructors that forward to the base.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class InvalidImageDataException : RenneToException
    {
        public InvalidImageDataException()
        {
        }

        public InvalidImageDataException(string message)
            : base(message)
        {
        }

        public InvalidImageDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
