/*
 * Sends the key exchange parameters as a JSON POST to the core API and returns the server's reply,
 * read as a JSON string, inside a KeyExchangeResult.
 */
namespace SytaTra.Services
{
    using SytaTra.Clients;
    using SytaTra.Services.Interfaces;
    using Newtonsoft.Json;
    using System;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using SytaTra.Models.Secure;
    using HttpClientLibrary.Extensions;

    public class SecureService : BaseService, ISecureService
    {
        private readonly SelmeDex _selmeDex;

        private const string _keyExchangeRoute = "api/security/keyexchange";

        public SecureService(SelmeDex selmeDex)
        {
            _selmeDex = selmeDex;
        }

        public async Task<KeyExchangeResult> KeyExchange(KeyExchangeParams keyExchangeParams)
        {
            // The core API client is reached through SelmeDex, so its request headers are reset
            // first and only the JSON header is added before this request.
            _selmeDex.CoreApiClient.ResetRequestHeaders();
            _selmeDex.CoreApiClient.AddJsonRequestHeader();
            using (HttpContent content = new StringContent(JsonConvert.SerializeObject(keyExchangeParams), Encoding.UTF8, "application/json"))
            using (var response = await _selmeDex.CoreApiClient.PostAsync(_keyExchangeRoute, content).ConfigureAwait(false))
            {
                await ValidateServerResponseAsync(response).ConfigureAwait(false);

                var jsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The body is parsed as a JSON string value, which drops the surrounding quotes: a
                // body of "abc" gives the key abc.
                return new KeyExchangeResult { Key = JsonConvert.DeserializeObject<string>(jsonString) };
            }
        }
    }
}
