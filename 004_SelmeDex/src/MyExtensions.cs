/*
 * Counts a response as successful only when the request completed and the status code is between
 * 200 and 299. A 302, or a transport failure, both give false.
 */
using RestSharp;

namespace SelmeDex
{
    public static class MyExtensions
    {
        public static bool IsSuccessful(this IRestResponse response)
        {
            return ((int)response.StatusCode >= 200) && ((int)response.StatusCode <= 299) && response.ResponseStatus == ResponseStatus.Completed;
        }
    }
}
