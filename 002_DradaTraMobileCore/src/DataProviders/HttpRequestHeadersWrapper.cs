/*
 * Exposes the .NET HttpRequestHeaders through IHttpRequestHeaders, passing If-Modified-Since and
 * Add straight to the wrapped collection.
 */
using System;
using System.Net.Http.Headers;
using DradaTra.Mobile.Core.DataProviders.Interfaces;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class HttpRequestHeadersWrapper : IHttpRequestHeaders
    {
        private HttpRequestHeaders _requestHeaders;

        public HttpRequestHeadersWrapper(HttpRequestHeaders requestHeaders)
        {
            _requestHeaders = requestHeaders;
        }

        public DateTimeOffset? IfModifiedSince
        {
            get { return _requestHeaders.IfModifiedSince; }
            set { _requestHeaders.IfModifiedSince = value; }
        }

        /// <summary>
        /// The framework's Add validates the value and throws FormatException for a malformed one.
        /// </summary>
        public void Add(string name, string value)
        {
            _requestHeaders.Add(name, value);
        }
    }
}
