using System;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// An interface to describe the headers of a HttpRequest.
    /// </summary>
    public interface IHttpRequestHeaders
    {
        /// <summary>
        /// The If-Modified-Since header value or NULL if no header present.
        /// </summary>
        DateTimeOffset? IfModifiedSince { get; set; }

        /// <summary>
        /// Adds a specific header and its values to the header collection.
        /// </summary>
        /// <param name="name">The header to add to the collection.</param>
        /// <param name="value">The content of the header.</param>
        void Add(string name, string value);
    }
}
