/*
 * Collects key-value pairs through chained Add calls and renders them as a URL-encoded query
 * string that starts with a question mark, or as an empty string when no pair was added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace SytaTra.Helpers
{
    public class QueryParamBuilder
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        /// <summary>
        /// Object values are always kept through ToString, so a null value throws; a repeated key
        /// in either overload throws from Dictionary.Add.
        /// </summary>
        public QueryParamBuilder Add(string key, object value)
        {
            _fields.Add(key, value.ToString());
            return this;
        }

        /// <summary>
        /// Null, empty or whitespace strings are skipped, so the key is left out rather than sent
        /// with an empty value.
        /// </summary>
        public QueryParamBuilder Add(string key, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                _fields.Add(key, value);
            }

            return this;
        }

        public string Build()
        {
            var queryParams = string.Empty;

            if (_fields.Any())
            {
                // For example, a=1 and b="x y" render as ?a=1&b=x+y, because UrlEncode writes
                // spaces as plus signs.
                queryParams = "?" + string.Join("&", _fields.Select(pair => HttpUtility.UrlEncode(pair.Key) + "=" + HttpUtility.UrlEncode(pair.Value)));
            }

            return queryParams;
        }

        public static QueryParamBuilder Create() => new QueryParamBuilder();
    }
}
