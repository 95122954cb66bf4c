/*
 * Sealed RenneToException subtype that carries a LicenseActivationExceptionResult and uses that
 * result's Message as its own message.
 */
using SytaTra.Exceptions.Licensing;

namespace SytaTra.Exceptions
{
    public sealed class LicenseException : RenneToException
    {
        public LicenseActivationExceptionResult ActivationExceptionResult { get; }

        public LicenseException()
        {
        }

        /// <summary>
        /// A null result passes a null message, so the base supplies its default message and
        /// ActivationExceptionResult stays null.
        /// </summary>
        public LicenseException(LicenseActivationExceptionResult activationExceptionResult)
            : base(activationExceptionResult?.Message)
        {
            ActivationExceptionResult = activationExceptionResult;
        }
    }
}
