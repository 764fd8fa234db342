/*
 * Creates a new IHttpClient on every call, backed by a ModernHttpClient NativeMessageHandler with
 * caching disabled, so responses are not served from a local cache.
 */
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using ModernHttpClient;
using System.Net.Http;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public IHttpClient CreateHttpClient()
        {
           var httpClient = new HttpClient(new NativeMessageHandler()
            {
                DisableCaching = true
            });

            return new HttpClientWrapper(httpClient);
        }
    }
}
