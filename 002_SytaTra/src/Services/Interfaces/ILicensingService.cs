using SytaTra.Models.Licensing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// LicensingService's public surface.
    /// </summary>
    public interface ILicensingService
    {
        Task<List<UserLicensesResponse>> GetUserLicenses(UserLicensesParams licensesParams);

        /// <summary>
        /// ActivateLicense and ValidateLicense take the same ClientLicense and return the same
        /// LicenseResult.
        /// </summary>
        Task<LicenseResult> ActivateLicense(ClientLicense clientLicense, Guid authorizationToken);

        /// <summary>
        /// This is the only member here that takes a request id; the licence and the result travel
        /// as strings.
        /// </summary>
        Task<string> ActivateDongle(Guid requestId, string license, Guid authorizationToken);

        Task<DeactivateLicenseResponse> Deactivate(DeactivateLicenseRequest deactivateLicense, Guid authorizationToken);

        Task<RedeemLicenseResponse> Redeem(RedeemLicenseRequest redeemLicense, Guid authorizationToken);

        Task<LicenseResult> ValidateLicense(ClientLicense clientLicense, Guid authorizationToken);
    }
}
