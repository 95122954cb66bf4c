// Stand-in for RestSharp.Extensions.MonoHttp.HttpUtility, the URL helpers that older RestSharp
// releases carried; the served RestSharp 106.x no longer has them. Written from 005_Zenlanix's
// calls and handed on to .NET's System.Web.HttpUtility.
namespace RestSharp.Extensions.MonoHttp
{
    public static class HttpUtility
    {
        /// <summary>Escapes spaces and non-ASCII characters in the path part of a URL; the query
        /// part is left as it is.</summary>
        public static string UrlPathEncode(string s)
        {
            return System.Web.HttpUtility.UrlPathEncode(s);
        }
    }
}
