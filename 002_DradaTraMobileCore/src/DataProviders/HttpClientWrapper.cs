/*
 * Adapts a supplied HttpClient to IHttpClient by forwarding GET and POST calls unchanged and
 * exposing its default headers through a wrapper.
 */
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataProviders
{
	public class HttpClientWrapper : IHttpClient
    {
        HttpClient _httpClient;
        public HttpClientWrapper(HttpClient httpClient)
        {
            // The client is stored as given; this class never disposes it.
            _httpClient = httpClient;
        }

        public IHttpRequestHeaders DefaultRequestHeaders
        {
            get
            {
                // A new wrapper is built on every read, each around the client's own
                // DefaultRequestHeaders collection.
                return new HttpRequestHeadersWrapper(_httpClient.DefaultRequestHeaders);
            }
        }

        public async Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content)
        {
            return await _httpClient.PostAsync(requestUri, content);
        }

        public async Task<HttpResponseMessage> GetAsync(Uri requestUri)
        {
            return await _httpClient.GetAsync(requestUri);
        }
    }
}
