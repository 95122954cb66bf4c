using System;
using System.Net;
using System.Net.Http.Headers;

namespace SytaTra.Models.Errors
{
    /// <summary>
    /// Has a server response.
    /// </summary>
    public class ServerResponse
    {
        /// <summary>
        /// The status code
        /// </summary>
        public readonly HttpStatusCode StatusCode;
        /// <summary>
        /// The headers
        /// </summary>
        public readonly HttpResponseHeaders Headers;
        /// <summary>
        /// The content
        /// </summary>
        public readonly string Content;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerResponse"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="headers">The headers.</param>
        /// <param name="content">The content.</param>
        public ServerResponse(HttpStatusCode statusCode, HttpResponseHeaders headers, string content)
        {
            // The fields are readonly, so the status, headers and content are fixed once the
            // constructor finishes. A null content or null headers is stored as it is, without any
            // check.
            this.StatusCode = statusCode;
            // The headers object is the one passed in and is kept as a reference, not a copy.
            this.Headers = headers;
            this.Content = content;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // The text gives the status name, a dash and then the body, for example "NotFound -
            // {...}". A null content leaves the part after the dash empty.
            return string.Format(@"{0} - {1}", this.StatusCode, this.Content);
        }
    }
}
