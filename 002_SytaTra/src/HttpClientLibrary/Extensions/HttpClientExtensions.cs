/*
 * Fluent helpers that change an HttpClient's DefaultRequestHeaders, so every later request from
 * that client carries these headers until they are cleared. Callers clear the headers first, then
 * add the JSON Accept header, then any authorization or tracking header.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace HttpClientLibrary.Extensions
{
    public static class HttpClientExtensions
    {
        public static HttpClient ResetRequestHeaders(this HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Clear();
            return httpClient;
        }

        public static HttpClient AddJsonRequestHeader(this HttpClient httpClient)
        {
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return httpClient;
        }

        /// <summary>
        /// Leaves only Accept: application/json on the client. It returns void, so it ends a chain
        /// instead of continuing one.
        /// </summary>
        public static void ClearRequest(this HttpClient httpClient)
        {
            httpClient.ResetRequestHeaders();
            httpClient.AddJsonRequestHeader();
        }

        public static void AddAuthorizationRequestHeader(this HttpClient httpClient, Guid authorizationToken)
        {
            // Uses Add, so calling this twice without a clear in between gives the header two
            // values.
            httpClient.DefaultRequestHeaders.Add("Authorization", $"FS-Authorization-Token {authorizationToken}");
        }

        public static HttpClient AddFsTrackingRequestHeader(this HttpClient httpClient, string fsTracking)
        {
            httpClient.DefaultRequestHeaders.Add("FS-Tracking", fsTracking);
            return httpClient;
        }
    }
}
