using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// A HttpClient interface that enables testing by allowing the mocking of this class
    /// the HttpClient has limitations in it method declarations that prevent it
    /// from being used in unit tests.
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Gets the headers which should be sent with each request.
        /// </summary>
        IHttpRequestHeaders DefaultRequestHeaders { get; }

        /// <summary>
        /// Sends a POST request to the specified Uri.
        /// </summary>
        /// <param name="requestUri">The Uri the request is sent to.</param>
        /// <param name="content">The HTTP request content sent to the server.</param>
        Task<HttpResponseMessage> PostAsync(Uri requestUri, HttpContent content);

        /// <summary>
        /// Sends a GET request to the given Uri; awaits the whole response.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(Uri requestUri);
    }
}
