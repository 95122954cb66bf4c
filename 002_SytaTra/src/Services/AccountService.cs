/*
 * Account operations that each send one request over the ClassicApiClient shared through the
 * injected SelmeDex. BaseService.ValidateServerResponseAsync turns any non-200 reply into a typed
 * exception. Headers live on the client's DefaultRequestHeaders, so each method first wipes them
 * and re-adds the JSON Accept header, then adds the authorization header if the call needs a
 * token. Requests either POST the parameter object as UTF-8 JSON or GET with no body. Results are
 * read from a response header, from the raw body, or from the body deserialized as JSON.
 */
using SytaTra.Clients;
using SytaTra.Models.Account;
using SytaTra.Services.Interfaces;
using HttpClientLibrary.Extensions;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SytaTra.Services
{
    public class AccountService : BaseService, IAccountService
    {
        /// <summary>
        /// Supplies the HttpClient that every method shares; each call clears the header state left
        /// by the one before it.
        /// </summary>
        private readonly SelmeDex _selmeDex;

        /// <summary>
        /// Relative routes, resolved against the shared client's BaseAddress.
        /// </summary>
        private const string _registerRoute = "/api/account/register";
        private const string _accountLoginRoute = "/api/account/login";
        private const string _forgotPasswordRoute = "/api/account/forgotpassword";
        private const string _getUserInfoRoute = "/api/account/getuserinfo";
        private const string _updateUserRoute = "/api/account/updateuser";
        private const string _keepAliveRoute = "/api/account/keepalive/usertoken";
        private const string _getUserRolesRoute = "/api/account/getUserRoles";
        private const string _getUserAvatarRoute = "/api/account/getUserAvatar";
        private const string _updateUserAvatarRoute = "/api/account/updateuseravatar";

        public AccountService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        public async Task RegisterAsync(RegisterParams registerParams)
        {
            // Resets before adding, so headers from an earlier call, such as a previous
            // Authorization value, are not sent with the registration.
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(registerParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_registerRoute, content)
                .ConfigureAwait(false))
            {
                // Throws for any status other than 200; on success the body is ignored.
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);
            }
        }

        public async Task<LoginResult> LoginAsync(LoginParams loginParams)
        {
            _selmeDex.ClassicApiClient.ResetRequestHeaders();
            _selmeDex.ClassicApiClient.AddJsonRequestHeader();
            // Only login sends this User-Agent; every other method clears it again before its own
            // request.
            _selmeDex.ClassicApiClient.DefaultRequestHeaders.Add("User-Agent", "ZenlanixApp");

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(loginParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_accountLoginRoute, content)
                .ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);

                LoginResult loginResponse = new LoginResult();

                // The token comes from a response header, not from the body. GetValues throws if
                // the header is absent, and Guid.Parse throws if its first value is not a GUID.
                loginResponse.AuthorizationToken = Guid.Parse(response.Headers.GetValues("FS-Authorization-Token")
                    .FirstOrDefault());

                return loginResponse;
            }
        }

        public async Task<ForgotPasswordResult> ForgotPasswordAsync(ForgotPasswordParams forgetPasswordParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(forgetPasswordParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_forgotPasswordRoute, content)
                .ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);

                // Returns the body as plain text instead of deserializing it, so a message that is
                // not JSON comes back unchanged.
                return new ForgotPasswordResult() { Message = await response.Content.ReadAsStringAsync().ConfigureAwait(false) };
            }
        }

        public async Task<GetUserInfoResult> GetUserInfoAsync(GetUserInfoParams getUserInfoParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            // Adds the token after ClearRequest; doing these in the other order would erase it.
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(getUserInfoParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(getUserInfoParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_getUserInfoRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);

                // Reads the body only after validation has passed, so error bodies never reach
                // deserialization.
                return await DeserializeData<GetUserInfoResult>(response).ConfigureAwait(false);
            }
        }

        public async Task UpdateUserAsync(UpdateUserParams updateUserParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(updateUserParams.AuthorizationToken);

            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(updateUserParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_updateUserRoute, content)
                .ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);
            }
        }

        public async Task<string> KeepAliveAuthTokenAsync(Guid authorizationToken)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

            // Posts with no body; only the Authorization header identifies the token to keep
            // alive.
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_keepAliveRoute, null).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response)
                    .ConfigureAwait(false);

                // For a string result the body must be a JSON string literal: a body of "abc" with
                // its quotes yields abc.
                return await DeserializeData<string>(response).ConfigureAwait(false);
            }
        }

        public async Task<GetUserRolesResult> GetUserRoles(Guid authorizationToken)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

            // A GET, so nothing is serialized and the token is the only input.
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.GetAsync(_getUserRolesRoute).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<GetUserRolesResult>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Catches every exception, including authorization, validation and network failures, and
        /// returns an empty string. Callers therefore cannot tell a missing avatar from an error.
        /// </summary>
        public async Task<string> GetUserAvatarUrl(Guid authorizationToken)
        {
            try
            {
                _selmeDex.ClassicApiClient.ClearRequest();
                _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(authorizationToken);

                using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.GetAsync(_getUserAvatarRoute).ConfigureAwait(false))
                {
                    await ValidateServerResponseAsync(response).ConfigureAwait(false);
                    return await DeserializeData<string>(response).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the avatar parameters as JSON and returns the reply body deserialized as a string.
        /// A rejected image surfaces as InvalidImageDataException through validation.
        /// </summary>
        public async Task<string> UploadUserAvatarAsync(UpdateUserAvatarParams updateUserAvatarParams)
        {
            _selmeDex.ClassicApiClient.ClearRequest();
            _selmeDex.ClassicApiClient.AddAuthorizationRequestHeader(updateUserAvatarParams.AuthorizationToken);
            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(updateUserAvatarParams), Encoding.UTF8, "application/json"))
            using (HttpResponseMessage response = await _selmeDex.ClassicApiClient.PostAsync(_updateUserAvatarRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);
                return await DeserializeData<string>(response).ConfigureAwait(false);
            }
        }
    }
}
