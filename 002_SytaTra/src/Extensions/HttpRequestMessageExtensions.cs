/*
 * Adds the same token header as the content variant, but to the request headers instead of the
 * content headers.
 */
using System;
using System.Net.Http;

namespace SytaTra.Extensions
{
    public static class HttpRequestMessageExtensions
    {
        public static void AddCoreAuthorizationRequestHeader(this HttpRequestMessage request, Guid authorizationToken)
        {
            request.Headers.Add("PRIBEVIO-Authorization-Token", authorizationToken.ToString());
        }
    }
}
