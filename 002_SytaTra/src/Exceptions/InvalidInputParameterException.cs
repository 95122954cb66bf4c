using System;

namespace SytaTra.Exceptions
{
    /// <summary>
    /// Raised when an input parameter is invalid; shares the common library base type,
    /// RenneToException.
    /// </summary>
    public sealed class InvalidInputParameterException : RenneToException
    {
        public InvalidInputParameterException()
        {
        }

        public InvalidInputParameterException(string message)
            : base(message)
        {
        }

        public InvalidInputParameterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
