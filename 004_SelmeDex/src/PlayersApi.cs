/*
 * Wraps account and licensing calls against a REST server through one shared RestClient. Login
 * sends credentials and returns the token found in a response header. The other calls put that
 * token into an Authorization header as "FS-Authorization-Token <token>", so a successful Login
 * has to come first. Request bodies are written by NewtonsoftJsonSerializer.Default, so null
 * fields are left out. Failures surface as exceptions, some of them after an error callback runs.
 */
using System;
using SQLiteNetExtensions.Attributes;
using SQLite;
using System.Threading.Tasks;
using System.Collections.Generic;
using SelmeDex;
using System.Linq;

namespace SelmeDex
{
    public class PlayersApi<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Supplied by the caller; every method sends on it, so its base URL decides which server
        /// the relative paths go to.
        /// </summary>
        RestSharp.RestClient client;

        public PlayersApi(RestSharp.RestClient client)
        {
            this.client = client;
        }

        public async Task<LoginResponse> Login(string login, string password, string callerApplication, string connectionChannel, string softwareVersion)
        {
            // The three app-identity values are checked up front, so a missing one fails before
            // any network call; login and password are not checked.
            if (callerApplication == null)
            {
                throw new CallerApplicationMissingException("");
            }
            if (connectionChannel == null)
            {
                throw new ConnectionChannelMissingException("");
            }
            if (softwareVersion == null)
            {
                throw new SoftwareVersionMissingException("");
            }
            var request = new RestSharp.RestRequest("api/account/login", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;
            var jsonBody = new LoginBody()
            {
                Login = login,
                Password = password,
                CallerApplication = callerApplication,
                ConnectionChannel = connectionChannel,
                SoftwareVersion = softwareVersion

            };
            request.AddJsonBody(jsonBody);
            var response = await this.client.ExecuteTaskAsync(request).ConfigureAwait(false);
            // Logged whatever the outcome.
            Console.WriteLine("Login2 success = {0}", response.IsSuccessful());
            if (response.IsSuccessful())
            {


                // The token comes back in a response header rather than in the body, and the name
                // comparison is case-sensitive.
                var authHeader = response.Headers.FirstOrDefault(t => t.Name == "FS-Authorization-Token");
                var authToken = authHeader.Value.ToString();

                // The body is the username as a JSON string, so stripping the double quotes turns
                // "\"abc\"" into abc.
                return new LoginResponse()
                {
                    AuthToken = authToken,
                    Username = response.Content.Replace("\"", ""),

                };
            }
            else
            {
                var apiMessage = response.Content;

                // A body from the server takes priority over the transport error, so the
                // ErrorMessage branches below run only when Content is null.
                if (apiMessage != null)
                {
                    throw new Exception(apiMessage);
                }

                var message = response.ErrorMessage;
                if (message != null)
                {
                    // Known validation texts map to the same typed exceptions the pre-checks
                    // throw, so callers can catch one type whether the value was missing locally
                    // or rejected by the server.
                    if (message.Contains("The CallerApplication field is required."))
                    {
                        throw new CallerApplicationMissingException(message);
                    }
                    else if (message.Contains("The ConnectionChannel field is required."))
                    {
                        throw new ConnectionChannelMissingException(message);
                    }
                    else
                    {
                        throw new Exception(response.ErrorMessage.ToString());
                    }
                }

                // Reached only when both Content and ErrorMessage are null.
                throw new Exception();
            }
        }

        /// <summary>
        /// Fetches the user record for the player's stored username, authenticated with the
        /// player's token, and RestSharp deserializes the reply into GetInfoResponse.
        /// </summary>
        public async Task<GetInfoResponse> GetInfo(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            var request = new RestSharp.RestRequest("api/account/getuserinfo", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + player.authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;

            var jsonBody = new GetInfoRequest()
            {
                username = player.FSXLiveUsername
            };
            request.AddJsonBody(jsonBody);
            var response = await this.client.ExecuteTaskAsync<GetInfoResponse>(request).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                return response.Data;
            }
            else
            {

                throw new Exception(response.ErrorMessage.ToString());
            }
        }


        /// <summary>
        /// OnError is called here without a null check, so callers of this overload must pass one;
        /// the public overload below accepts null.
        /// </summary>
        internal async Task<List<string>> CheckFSXLicense(FsxLivePlayer<TSessionModel, TShotModel> player,Action<RestSharp.IRestResponse> OnError)
        {
            var request = new RestSharp.RestRequest("api/licensing/checklicenses", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + player.authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;


            // No body is added; the token header alone identifies the user whose licenses are
            // listed.
            var response = await this.client.ExecuteTaskAsync<List<string>>(request).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                return response.Data;
            }
            else
            {
                OnError(response);
                throw new Exception(response.Content);
            }
        }

        public async Task<List<string>> CheckFSXLicense(string authToken, Action<RestSharp.IRestResponse> OnError=null)
        {
            var request = new RestSharp.RestRequest("api/licensing/checklicenses", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;


            var response = await this.client.ExecuteTaskAsync<List<string>>(request).ConfigureAwait(false);

            if (response.IsSuccessful())
            {
                return response.Data;
            }
            else
            {
                // The callback sees the raw response before the exception carrying its body is
                // thrown.
                OnError?.Invoke(response);
                throw new Exception(response.Content);
            }
        }

        /// <summary>
        /// On failure a non-null body is returned just like a success, so callers get the server
        /// text either way and see an exception only when there is no body.
        /// </summary>
        internal async Task<string> Logout(string authToken)
        {
            if (authToken == null)
            {
                throw new Exception("auth token is not null");
            }
            var request = new RestSharp.RestRequest("api/account/logout", RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", "FS-Authorization-Token " + authToken);
            request.JsonSerializer = NewtonsoftJsonSerializer.Default;


            // Although the request is typed as string, the result is read from Content rather than
            // Data.
            var respsonse = await this.client.ExecuteTaskAsync<string>(request).ConfigureAwait(false);

            if (respsonse.IsSuccessful())
            {
                return respsonse.Content;
            }
            else
            {
                if (respsonse.Content != null)
                {
                    return respsonse.Content;
                }

                throw new Exception(respsonse.ErrorMessage);

            }

        }

        /// <summary>
        /// Result of Login: the token used in later Authorization headers and the username read
        /// from the body.
        /// </summary>
        public class LoginResponse
        {
            public string AuthToken;

            public string Username;

        }

        /// <summary>
        /// Serialized as the login JSON body, with the field names used as the JSON keys.
        /// </summary>
        public class LoginBody
        {
            public string Login;

            public string Password;

            public string CallerApplication;

            public string ConnectionChannel;

            public string SoftwareVersion;


        }

        public class GetInfoRequest
        {
            public string username;
        }

    }
}
