using System;

namespace SytaTra.Exceptions
{
    /// <summary>
    /// Raised for authentication token failures; all library exceptions derive from
    /// RenneToException.
    /// </summary>
    public sealed class AuthenticationTokenException : RenneToException
    {
        public AuthenticationTokenException()
        {
        }

        public AuthenticationTokenException(string message)
            : base(message)
        {
        }

        public AuthenticationTokenException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
