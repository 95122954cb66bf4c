/*
 * Adds the core authorization token as a content header, written in the Guid's default hyphenated
 * string form.
 */
using System;
using System.Net.Http;

namespace SytaTra.Extensions
{
    public static class HttpContentExtensions
    {
        public static void AddCoreAuthorizationRequestHeader(this HttpContent httpContent, Guid authorizationToken)
        {
            httpContent.Headers.Add("PRIBEVIO-Authorization-Token", authorizationToken.ToString());
        }
    }
}
