/*
 * Sealed RenneToException subtype for accounts still awaiting activation; it forwards its
 * arguments to the base and holds no extra state.
 */
using System;

namespace SytaTra.Exceptions
{
    public sealed class UserAccountWaitingActivationException : RenneToException
    {
        public UserAccountWaitingActivationException()
        {
        }

        public UserAccountWaitingActivationException(string message)
            : base(message)
        {
        }

        public UserAccountWaitingActivationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
