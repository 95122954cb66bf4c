// The licence calls of the cloud web API, through 002's account and licensing services for the environment the app
// routes to, and the description of this machine that a licence is bound to. Validation takes the server's word only:
// offline, no licence is valid.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using SytaTra;
using SytaTra.Models.Account;
using SytaTra.Models.Licensing;
using SytaTra.Services;
using UnityEngine;

namespace Zenlanix.FSXProLicensing
{
    public class LicensingFacade
    {
        private readonly AccountService _accountService;
        private readonly LicensingService _licensingService;

        public LicensingFacade(FSXLiveEnvironment environment)
        {
            var selmeDex = new SytaTra.Clients.SelmeDex(environment);
            _accountService = new AccountService(selmeDex);
            _licensingService = new LicensingService(selmeDex, new CryptoService(new SecureService(selmeDex)));
        }

        public string GetMachineInfoXML()
        {
            return new XElement("MachineInfo",
                new XElement("MachineName", System.Environment.MachineName),
                new XElement("OperatingSystem", System.Environment.OSVersion.ToString()),
                new XElement("ProcessorCount", System.Environment.ProcessorCount),
                new XElement("DeviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier)).ToString(SaveOptions.DisableFormatting);
        }

        public async Task<Guid> GetUserTokenAsync(string username, string password)
        {
            LoginResult result = await _accountService.LoginAsync(new LoginParams
            {
                Login = username,
                Password = password,
                CallerApplication = Application.productName,
                SoftwareVersion = Application.version
            });
            return result.AuthorizationToken;
        }

        /// <summary>
        /// Valid when the server validates the licence and it has not expired by the server's clock.
        /// Offline there is nothing to validate against, so the licence is not valid.
        /// </summary>
        public async Task<(bool, LicenseResult)> ValidateLicenseAsync(Guid authToken, ClientLicense clientLicense, bool isOnline,
            DateTime? expiration, DateTime? lastOnline, int daysOfflineAllowed)
        {
            if (!isOnline)
            {
                return (false, null);
            }

            LicenseResult result = await _licensingService.ValidateLicense(clientLicense, authToken);
            bool valid = result != null && (result.Expiration == null || result.Expiration.Value > result.ServerUTC);
            return (valid, result);
        }

        public Task<LicenseResult> ActivateLicenseAsync(Guid authToken, ClientLicense clientLicense)
        {
            return _licensingService.ActivateLicense(clientLicense, authToken);
        }

        public Task<DeactivateLicenseResponse> DeactivateLicenseAsync(Guid authToken, DeactivateLicenseRequest deactivateLicenseRequest)
        {
            return _licensingService.Deactivate(deactivateLicenseRequest, authToken);
        }

        public Task<List<UserLicensesResponse>> GetUserLicensesAsync(Guid authToken, string status, string softwareType)
        {
            return _licensingService.GetUserLicenses(new UserLicensesParams
            {
                AuthorizationToken = authToken,
                LicenseStatus = status,
                SoftwareType = softwareType
            });
        }
    }
}
