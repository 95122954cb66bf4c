/*
 * Maps license-server response codes to short English messages for display. GetResponse compares
 * the input with each constant in turn using exact, case-sensitive equality and returns the text
 * of the first match; an input matching none gives "Unknown Error".
 */
using System;

namespace Zenlanix.Licensing
{
    public static class WebResponses
    {
        public const string BAD_CONNECTION_RESPONSE = "BadConnection";

        /// <summary>
        /// The user-not-found and password-not-matching strings are the same as codes handled in
        /// ProductActivationProcessor, but here they map to fixed English text rather than
        /// localized text.
        /// </summary>
        public const string NO_USER_RESPONSE = "UserNotFound";
        public const string INVALID_USER_RESPONSE = "InvalidUsername";
        public const string INVALID_PASSWORD_RESPONSE = "InvalidPassword";
        public const string PASSWORD_NOT_MATCHING_RESPONSE = "PasswordNotMatching";

        public const string MACHINE_UNKNOWN_RESPONSE = "MachineUnknown";
        public const string APPID_UNKNOWN_RESPONSE = "ApplicationIDUnknown";

        public const string MAX_TOKEN_RESPONSE = "MaxNumberOfTokensReached";
        public const string INVALID_TOKEN_RESPONSE = "InvalidLicenseToken";
        public const string NO_TOKEN_RESPONSE = "NoLicenseFound";
        public const string MACHINE_UNRECOGNIZED_RESPONSE = "MachineUnrecognized";


        /// <summary>
        /// For example, "InvalidPassword" returns "Invalid Password", while "invalidpassword"
        /// differs in case and yields "Unknown Error"; a null argument throws at the first Equals
        /// call because the method is invoked on it.
        /// </summary>
        public static string GetResponse(string response)
        {
            if (response.Equals(BAD_CONNECTION_RESPONSE))
            {
                return "Bad Connection";
            }

            if (response.Equals(NO_USER_RESPONSE))
            {
                return "User Not Found";
            }
            if (response.Equals(INVALID_USER_RESPONSE))
            {
                return "Invalid Username";
            }
            if (response.Equals(INVALID_PASSWORD_RESPONSE))
            {
                return "Invalid Password";
            }
            if (response.Equals(PASSWORD_NOT_MATCHING_RESPONSE))
            {
                return "Incorrect Password";
            }

            // The machine-unknown and machine-unrecognized codes are separate strings with
            // separate messages, so each must be checked on its own.
            if (response.Equals(MACHINE_UNKNOWN_RESPONSE))
            {
                return "Validation failed. This machine is unknown.";
            }
            if (response.Equals(APPID_UNKNOWN_RESPONSE))
            {
                return "Invalid Application ID";
            }

            if (response.Equals(MAX_TOKEN_RESPONSE))
            {
                return "Maximum number of installations reached.";
            }
            if (response.Equals(INVALID_TOKEN_RESPONSE))
            {
                return "Invalid License Token";
            }
            if (response.Equals(NO_TOKEN_RESPONSE))
            {
                return "No License Found";
            }
            if (response.Equals(MACHINE_UNRECOGNIZED_RESPONSE))
            {
                return "Validation failed. This machine is unrecognized.";
            }
            return "Unknown Error";
        }
    }
}
