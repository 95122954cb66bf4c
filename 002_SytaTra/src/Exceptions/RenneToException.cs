/*
 * Common base exception for this library; it is not sealed, and catching it also catches every
 * sealed exception here that derives from it.
 */
using System;

namespace SytaTra.Exceptions
{
    public class RenneToException : Exception
    {
        public RenneToException()
        {
        }

        public RenneToException(string message)
            : base(message)
        {
        }

        public RenneToException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
