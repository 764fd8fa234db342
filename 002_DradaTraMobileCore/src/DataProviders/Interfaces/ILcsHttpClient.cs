using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// Sends requests described by LcsHttpRequestOptions and reports the outcome as an
    /// ILcsHttpResponseMessage.
    /// </summary>
    public interface ILcsHttpClient
    {
        /// <summary>
        /// Sends the specified http request and returns a http response once the
        /// server has responded.
        /// </summary>
        /// <param name="options">Including the Url and timeout.</param>
        /// <returns>
        /// A http response containing the http status code and the content of the 
        /// response from the server.
        /// </returns>
        Task<ILcsHttpResponseMessage> Send(LcsHttpRequestOptions options);
    }
}
