/*
 * Sends licensing requests to the core licensing API and, for dongles, to the classic API, and
 * returns the parsed server replies. Activation and validation encrypt the client license through
 * the crypto service, wrap it with the crypto service's request id, post it, check the response,
 * and decrypt the encrypted license in the reply with the same authorization token. Deactivate and
 * Redeem post plain JSON, and GetUserLicenses issues a GET with query parameters. The HTTP clients
 * come from the shared _selmeDex object, so most methods first reset the core client's headers and
 * then put the authorization on the individual request or content.
 */
using SytaTra.Clients;
using SytaTra.Exceptions;
using SytaTra.Extensions;
using SytaTra.Helpers;
using SytaTra.Models.Licensing;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    public class LicensingService : BaseService, ILicensingService
    {
        /// <summary>
        /// Supplies the core and classic HTTP clients, which are shared between calls, which is why
        /// headers left by an earlier call are reset before use.
        /// </summary>
        private readonly SelmeDex _selmeDex;
        /// <summary>
        /// Encrypts outgoing licenses and decrypts replies, and also provides the RequestId sent
        /// beside each encrypted license.
        /// </summary>
        private readonly ICryptoService _cryptoService;
        /// <summary>
        /// This route is concatenated onto the BaseAddress text, so it has no leading slash; for
        /// example, a base ending in /core/ gives .../core/api/user/licenses.
        /// </summary>
        private const string _getUserLicensesRoute = "api/user/licenses";
        /// <summary>
        /// Routes starting with a slash are resolved by the client against BaseAddress under
        /// standard URI rules, which keep the base's scheme and host and drop any base path.
        /// </summary>
        private const string _licenseActivateRoute = "/api/license/activate";
        private const string _licenseDeactivateRoute = "/api/license/deactivate";
        private const string _licenseValidateRoute = "/api/license/validate";
        private const string _licenseRedeemRoute = "/api/license/redeem";
        private const string _dongleRoute = "/api/licensing/activate/dongle";
        public LicensingService(SelmeDex selmeDex, ICryptoService cryptoService)
        {
            _selmeDex = selmeDex;
            _cryptoService = cryptoService;
        }

        /// <summary>
        /// Gets the user licenses.
        /// </summary>
        public async Task<List<UserLicensesResponse>> GetUserLicenses(UserLicensesParams licensesParams)
        {
            // The reset has to come first, because doing it after the JSON header is added would
            // remove that header again.
            _selmeDex.CoreApiClient.ResetRequestHeaders();
            _selmeDex.CoreApiClient.AddJsonRequestHeader();

            var builder = new UriBuilder($"{_selmeDex.CoreApiClient.BaseAddress?.ToString()}{_getUserLicensesRoute}");
            var queryString = QueryParamBuilder.Create()
                .Add("licenseStatus", licensesParams.LicenseStatus)
                .Add("softwareType", licensesParams.SoftwareType)
                .Build();
            // Assigning Query replaces any query text that was already present on the base
            // address.
            builder.Query = queryString;

            using var request = new HttpRequestMessage { RequestUri = builder.Uri, Method = HttpMethod.Get };
            // The token is set on this request only, not on the shared client.
            request.AddCoreAuthorizationRequestHeader(licensesParams.AuthorizationToken);
            using var response = await _selmeDex.CoreApiClient.SendAsync(request).ConfigureAwait(false);
            // The status is checked before the body is deserialized into the list.
            await ValidateServerResponseAsync(response).ConfigureAwait(false);
            return await DeserializeData<List<UserLicensesResponse>>(response);
        }

        /// <summary>
        /// Acctivate a license.
        /// </summary>
        public async Task<LicenseResult> ActivateLicense(ClientLicense clientLicense, Guid authorizationToken)
        {

            // The check runs before any crypto or network work, so a null, empty or
            // whitespace-only version fails without sending a request.
            if (string.IsNullOrWhiteSpace(clientLicense.SoftwareVersion))
            {
                throw new SoftwareVersionIsRequiredException();
            }

            _selmeDex.CoreApiClient.ResetRequestHeaders();
            // The same token is passed again below to decrypt the reply.
            var encryptedMessage = await _cryptoService.EncryptObject(clientLicense, authorizationToken);
            // RequestId is read only after EncryptObject has completed.
            var request = new LicenseRequest { License = encryptedMessage, RequestID = _cryptoService.RequestId.ToString() };

            using var requestContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            // The authorization goes on the content object rather than on the shared client.
            requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
            using var response = await _selmeDex.CoreApiClient.PostAsync(_licenseActivateRoute, requestContent).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            // Only the reply's License field is encrypted, and it is decrypted into the returned
            // result.
            var encryptedResult = await DeserializeData<LicenseEncryptedResult>(response);
            var decrypedResult = await _cryptoService.DecryptJsonToObject<LicenseResult>(encryptedResult.License, authorizationToken).ConfigureAwait(false);
            return decrypedResult;
        }

        public async Task<string> ActivateDongle(Guid requestId, string license, Guid authorizationToken)
        {
            // Unlike the other methods, this sets the header on the classic client itself and does
            // no header reset first.
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);
            var request = new LicenseRequest { License = license, RequestID = requestId.ToString() };
            using var requestContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            using var response = await _selmeDex.ClassicApiClient.PostAsync(_dongleRoute, requestContent).ConfigureAwait(false);
            // The status is not checked, and the body is parsed as a JSON string literal: a body
            // of "ok" in quotes yields ok, and a body of null yields null.
            var result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            return result;
        }

        /// <summary>
        /// Deactivate license for the current account/device.
        /// </summary>
        public async Task<DeactivateLicenseResponse> Deactivate(DeactivateLicenseRequest deactivateLicense, Guid authorizationToken)
        {
            _selmeDex.CoreApiClient.ResetRequestHeaders();

            // The request object is serialized as it is, with no encryption, unlike activation.
            using var requestContent = new StringContent(JsonConvert.SerializeObject(deactivateLicense), Encoding.UTF8, "application/json");
            requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
            using var response = await _selmeDex.CoreApiClient.PostAsync(_licenseDeactivateRoute, requestContent).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<DeactivateLicenseResponse>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Redeem license to users account.
        /// </summary>
        public async Task<RedeemLicenseResponse> Redeem(RedeemLicenseRequest redeemLicense, Guid authorizationToken)
        {
            _selmeDex.CoreApiClient.ResetRequestHeaders();

            using var requestContent = new StringContent(JsonConvert.SerializeObject(redeemLicense), Encoding.UTF8, "application/json");
            requestContent.AddCoreAuthorizationRequestHeader(authorizationToken);
            using var response = await _selmeDex.CoreApiClient.PostAsync(_licenseRedeemRoute, requestContent).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            return await DeserializeData<RedeemLicenseResponse>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// Validate license.
        /// </summary>
        public async Task<LicenseResult> ValidateLicense(ClientLicense clientLicense, Guid authorizationToken)
        {
            // This is the same precondition as for activation, also checked before any request is
            // made.
            if (string.IsNullOrWhiteSpace(clientLicense.SoftwareVersion))
            {
                throw new SoftwareVersionIsRequiredException();
            }

            _selmeDex.CoreApiClient.ResetRequestHeaders();
            var encryptedMessage = await _cryptoService.EncryptObject(clientLicense, authorizationToken);
            var request = new LicenseRequest { License = encryptedMessage, RequestID = _cryptoService.RequestId.ToString() };

            using var httpContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            httpContent.AddCoreAuthorizationRequestHeader(authorizationToken);
            using var response = await _selmeDex.CoreApiClient.PostAsync(_licenseValidateRoute, httpContent).ConfigureAwait(false);
            await ValidateServerResponseAsync(response).ConfigureAwait(false);

            // This follows the same decrypt flow as ActivateLicense; only the route differs.
            var encryptedResult = await DeserializeData<LicenseEncryptedResult>(response).ConfigureAwait(false);
            var decrypedResult = await _cryptoService.DecryptJsonToObject<LicenseResult>(encryptedResult.License, authorizationToken).ConfigureAwait(false);
            return decrypedResult;
        }
    }
}
