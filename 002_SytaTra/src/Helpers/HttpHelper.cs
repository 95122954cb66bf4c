/*
 * Reads a response body as text and strips double quotes from both ends, so a quoted ok becomes
 * ok. It then wraps the text with the status code and headers in a ServerResponse.
 */
using SytaTra.Models.Errors;
using System.Net.Http;
using System.Threading.Tasks;

namespace SytaTra.Helpers
{
    public static class HttpHelper
    {
        public static async Task<ServerResponse> ParseResponseMessageAsync(HttpResponseMessage httpResponseMessage)
        {
            var content = (await httpResponseMessage.Content.ReadAsStringAsync()).Trim('"');
            return new ServerResponse(httpResponseMessage.StatusCode, httpResponseMessage.Headers, content);
        }
    }
}
