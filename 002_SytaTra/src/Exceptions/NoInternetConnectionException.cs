/*
 * Sealed RenneToException subtype for a missing internet connection; it holds only the message and
 * optional inner exception it is given.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class NoInternetConnectionException : RenneToException
    {
        public NoInternetConnectionException()
        {
        }

        public NoInternetConnectionException(string message)
            : base(message)
        {
        }

        public NoInternetConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
