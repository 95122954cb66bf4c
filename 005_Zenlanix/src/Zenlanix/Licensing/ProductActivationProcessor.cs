/*
 * Validates a stored product license or activates a new one through an external license API, and
 * turns the API's string response into a success flag plus a message. Both methods compare the
 * response against the same set of codes: success gives (true, empty), a listed failure code gives
 * (false, text looked up in LanguageProcessor under that code), and anything else returns the raw
 * response. The key is read from and saved to ZenlanixConfigDataModel, so a successful activation
 * stores the key that later validation reads. An activation reporting the license as already
 * activated falls back to validation.
 */
namespace Zenlanix.Licensing
{
    public class ProductActivationProcessor
    {
        /// <summary>
        /// Shared by both methods and created on the first call of either.
        /// </summary>
        static PRIBEVIO.LicenseAPI licenseAPI = null;
        /// <summary>
        /// Sent as the application name in both validation and activation, while the version from
        /// the Unity build settings is sent only on activation.
        /// </summary>
        static readonly string applicationName = "Performance-Beta";
        static readonly string applicationVersion = UnityEngine.Application.version;

        #region Reponse Codes

        /// <summary>
        /// Each failure code also serves as the key passed to LanguageProcessor.GetString, so
        /// changing one of these strings changes which localized text is shown.
        /// </summary>
        const string success = "Success";

        const string licenseAlreadyActivated = "LicenseAlreadyActivated";
        const string licenseOwnedByDifferentUser = "LicenseOwnedByDifferentUser";
        const string licenseSoftwareTypeNotMatching = "LicenseSoftwareTypeNotMatching";
        const string licenseAlreadyRedeemed = "LicenseAlreadyRedeemed";
        const string licenseExpired = "LicenseExpired";
        const string LicenseNotFound = "LicenseNotFound";
        const string machineUnknown = "MachineUnknown";
        const string activationCodeError = "ActivationCodeError";

        const string userNotFound = "UserNotFound";
        const string passwordNotMatching = "PasswordNotMatching";

        #endregion

        public static (bool, string) HandleValidation()
        {
            if (licenseAPI == null)
            {
                licenseAPI = new PRIBEVIO.LicenseAPI();
            }

            // Cant complete validation if there is no license...
            string licenseKey = ZenlanixConfigDataModel.GetProductLicenseKey();


            // A missing or empty key returns failure with an empty message and makes no request,
            // so the caller gets no error text.
            if (licenseKey == string.Empty || licenseKey == null)
            {
                return (false, string.Empty);
            }

            string applicationKey = "";
            // The returned string alone decides the result below.
            string response = PRIBEVIO.LicenseAPI.ValidateLicense(applicationName, licenseKey, out applicationKey);

            if (response == success)
            {
                return (true, string.Empty);
            }
            else if (response == licenseAlreadyActivated)
            {
                return (false, LanguageProcessor.GetString(licenseAlreadyActivated));
            }
            else if (response == licenseOwnedByDifferentUser)
            {
                return (false, LanguageProcessor.GetString(licenseOwnedByDifferentUser));
            }
            else if (response == licenseSoftwareTypeNotMatching)
            {
                return (false, LanguageProcessor.GetString(licenseSoftwareTypeNotMatching));
            }
            else if (response == licenseAlreadyRedeemed)
            {
                return (false, LanguageProcessor.GetString(licenseAlreadyRedeemed));
            }
            else if (response == licenseExpired)
            {
                return (false, LanguageProcessor.GetString(licenseExpired));
            }
            else if (response == LicenseNotFound)
            {
                return (false, LanguageProcessor.GetString(LicenseNotFound));
            }
            else if (response == machineUnknown)
            {
                return (false, LanguageProcessor.GetString(machineUnknown));
            }
            else if (response == activationCodeError)
            {
                return (false, LanguageProcessor.GetString(activationCodeError));
            }
            else if (response == userNotFound)
            {
                return (false, LanguageProcessor.GetString(userNotFound));
            }
            else if (response == passwordNotMatching)
            {
                return (false, LanguageProcessor.GetString(passwordNotMatching));
            }

            // Codes not in the list fall through to here and are returned unlocalized; for
            // example, a response of "LicenseExpired" gives localized text above, but any unlisted
            // string comes back unchanged as the message.
            return (false, response);
        }

        /// <summary>
        /// Unlike HandleValidation, this method does not reject an empty key before sending
        /// credentials, name, version and key to the service.
        /// </summary>
        public static (bool, string) HandleActivation(string username, string password, string licenseKey)
        {
            if (licenseAPI == null)
            {
                licenseAPI = new PRIBEVIO.LicenseAPI();
            }

            string applicationKey = "";
            string response = PRIBEVIO.LicenseAPI.ActivateLicense(username,
                                                             password,
                                                             applicationName,
                                                             applicationVersion,
                                                             licenseKey,
                                                             out applicationKey);

            if (response == success)
            {
                // Saving the key before returning lets later HandleValidation calls find it.
                ZenlanixConfigDataModel.SetProductLicenseKey(licenseKey);
                return (true, string.Empty);
            }
            else if (response == licenseAlreadyActivated)
            {
                // The license has already been activated  somewhere
                // If we are trying to activate now, we probably have not
                // activated this license properly yet
                // Ensure that this license is saved to the config...
                ZenlanixConfigDataModel.SetProductLicenseKey(licenseKey);
                // The key was just saved, so this validation checks it, and its result becomes the
                // activation result; a validation response of Success turns this branch into
                // (true, empty).
                return HandleValidation();
            }
            else if (response == licenseOwnedByDifferentUser)
            {
                return (false, LanguageProcessor.GetString(licenseOwnedByDifferentUser));
            }
            else if (response == licenseSoftwareTypeNotMatching)
            {
                return (false, LanguageProcessor.GetString(licenseSoftwareTypeNotMatching));
            }
            else if (response == licenseAlreadyRedeemed)
            {
                return (false, LanguageProcessor.GetString(licenseAlreadyRedeemed));
            }
            else if (response == licenseExpired)
            {
                return (false, LanguageProcessor.GetString(licenseExpired));
            }
            else if (response == LicenseNotFound)
            {
                return (false, LanguageProcessor.GetString(LicenseNotFound));
            }
            else if (response == machineUnknown)
            {
                return (false, LanguageProcessor.GetString(machineUnknown));
            }
            else if (response == activationCodeError)
            {
                return (false, LanguageProcessor.GetString(activationCodeError));
            }
            else if (response == userNotFound)
            {
                return (false, LanguageProcessor.GetString(userNotFound));
            }
            else if (response == passwordNotMatching)
            {
                return (false, LanguageProcessor.GetString(passwordNotMatching));
            }

            // Unlisted responses are returned raw, the same as in HandleValidation.
            return (false, response);
        }
    }
}
