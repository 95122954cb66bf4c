/*
 * Sends JSON requests over HTTP to the endpoint given by the configuration and turns each reply
 * into a typed result or an ApiException. The protected Get, Post and Put helpers all funnel into
 * CallApi. CallApi builds the request, writes any body, waits for the response and reads the body
 * into a string. It then deserializes the body for success codes and throws for everything else.
 * WebExceptions that carry an HTTP response are not thrown straight away; they go through the same
 * status check as normal replies, so the server's error body ends up in ApiDetails.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CydeRel.Services
{
    public class BaseApiService
    {
        private const string MethodGet = "GET";
        private const string MethodPost = "POST";
        private const string MethodPut = "PUT";
        private readonly string _baseUrl;

        public BaseApiService(IHttpServiceConfiguration configuration)
        {
            _baseUrl = configuration.ServiceBaseUrl.TrimEnd('/');
        }

        /// <summary>
        /// Get passes a null body, which makes CallApi set ContentLength to 0 instead of opening
        /// the request stream.
        /// </summary>
        protected async Task<T> Get<T>(string url) where T : new() => await CallApi<T>(url, MethodGet, null);
        protected async Task<T> Post<T>(string url, object data) where T : new() => await CallApi<T>(url, MethodPost, data);
        protected async Task<T> Put<T>(string url, object data) where T : new() => await CallApi<T>(url, MethodPut, data);

        /// <summary>
        /// Concatenates every IPv4 address of the local host, each wrapped in dashes; two addresses
        /// give "-a (InterNetwork)--b (InterNetwork)-", and none gives an empty string. CallApi
        /// only uses it for its log line.
        /// </summary>
        public string GetLocalIPAddresses()
        {
            var ipAdresses = "";
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    ipAdresses += $"-{ip} ({ip.AddressFamily})-";
                }
            }
            return ipAdresses;
        }

        private async Task<T> CallApi<T>(string url, string method, object data) where T : new()
        {
            var req = (HttpWebRequest)WebRequest.Create(_baseUrl + "/" + url);
            req.ContentType = req.Expect = "application/json";
            req.Method = method.ToString();
            // With KeepAlive off, each call opens and closes its own connection.
            req.KeepAlive = false;

            LogProcessor.Log($"{nameof(BaseApiService)}", $"IP = " + $"" + $"{GetLocalIPAddresses()};; " +
                                                         $"URL = " + $"" + $"{_baseUrl + "/" + url};; " +
                                                         $"method = " + $"" + $"{method} ",
                isError: false);

            HttpWebResponse resp;

            try
            {
                if (data != null)
                {
                    var json = JsonConvert.SerializeObject(data);
                    // Disposing the writer closes the request stream before GetResponseAsync is
                    // awaited, so the whole JSON body is sent first.
                    using (var sw = new StreamWriter(await req.GetRequestStreamAsync()))
                    {
                        await sw.WriteAsync(json);
                    }
                }
                else
                {
                    req.ContentLength = 0;
                }

                LogProcessor.Log(LogProcessor.DebugLevel.Verbose, $"{nameof(BaseApiService)}",
                    $"awaiting http response...", isError: false);
                resp = (HttpWebResponse)await req.GetResponseAsync();
                
            }
            catch (WebException e)
            {
                // An HTTP error status such as 404 arrives as a WebException with a response
                // attached; that response is kept and goes through the status check below instead
                // of being rethrown here.
                if (e.Response is HttpWebResponse response)
                {
                    LogProcessor.Log(LogProcessor.DebugLevel.Verbose, $"{nameof(BaseApiService)}",
                        $"Caught WebException => converting to HttpWebResponse",
                        isError: false);
                    resp = response;
                }
                else
                {
                    // With no response at all, the status code falls back to the enum default of
                    // 0.
                    var apiException = new ApiException("An unexpected error occurred within the Data-Manager service.",
                        $"{e.Message}", ((HttpWebResponse)e.Response)?.StatusCode ?? default);

                    LogProcessor.Log(LogProcessor.DebugLevel.Verbose, nameof(BaseApiService),
                        $"{apiException.Message};; {apiException.ApiDetails};; code = {apiException.HttpStatusCode}",
                        isError: false);

                    throw apiException;
                }
            }
            catch (Exception e)
            {
                var apiException = new ApiException("An unexpected error occurred within the Data-Manager service.",
                    $"{e.Message}", HttpStatusCode.InternalServerError);

                LogProcessor.Log(LogProcessor.DebugLevel.Error, nameof(BaseApiService),
                    $"{apiException.Message};; {apiException.ApiDetails};; code = {apiException.HttpStatusCode}",
                    isError: false);

                throw apiException;
            }

            // Stays null when the response has no stream; otherwise it holds the whole body as
            // text.
            string result;
            using (var stream = resp.GetResponseStream())
            {
                if (stream == null)
                {
                    LogProcessor.Log(LogProcessor.DebugLevel.Verbose, nameof(BaseApiService),
                        "Null Response from Stream", isError: false);

                    result = null;
                }
                else using (var sr = new StreamReader(stream))
                {
                    LogProcessor.Log(LogProcessor.DebugLevel.Verbose, nameof(BaseApiService),
                        "Attempting to read file...", isError: false);

                    result = sr.ReadToEnd();
                }
            }

            // Only 200, 201, 202 and 204 count as success and are deserialized into T.
            if (resp.StatusCode == HttpStatusCode.OK || resp.StatusCode == HttpStatusCode.NoContent ||
                resp.StatusCode == HttpStatusCode.Created || resp.StatusCode == HttpStatusCode.Accepted)
            {
                var jsonSettings = new JsonSerializerSettings
                {
                };

                try
                {
                    LogProcessor.Log(LogProcessor.DebugLevel.Error, $"{nameof(BaseApiService)}",
                        $"Converting Repsonse to Json;; code = {resp.StatusCode}",
                        isError: false);

                    return JsonConvert.DeserializeObject<T>(result, jsonSettings);
                }
                catch (Exception e)
                {
                    // A body that cannot be turned into T is reported as an API version mismatch,
                    // still with InternalServerError.
                    var apiException = new ApiException("Bay Manager is using an outdated version of the Data-Manager APIs",
                        e.Message, HttpStatusCode.InternalServerError);

                    LogProcessor.Log(LogProcessor.DebugLevel.Error, nameof(BaseApiService),
                        $"{apiException.Message};; {apiException.ApiDetails};; code = {apiException.HttpStatusCode}",
                        isError: false);

                    throw apiException;
                }
            }

            // Any other status, e.g. 400 or 503, becomes an ApiException that always reports
            // InternalServerError whatever the real code was; the body becomes ApiDetails, or the
            // literal "errorMessage" when the body is null.
            var errorMessage = result ?? "errorMessage";
            var returnApiException = new ApiException("An unexpected error occurred within the Data-Manager service.",
                errorMessage, HttpStatusCode.InternalServerError);


            LogProcessor.Log(LogProcessor.DebugLevel.Verbose, nameof(BaseApiService),
                $"{returnApiException.Message};; {returnApiException.ApiDetails};; code = {returnApiException.HttpStatusCode}",
                isError: false);
            throw returnApiException;
        }
    }
}
