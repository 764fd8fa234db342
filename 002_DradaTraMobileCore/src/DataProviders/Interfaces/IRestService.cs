/*
 * Typed GET and POST calls that wrap results in a RestServiceResponse; Get also takes an
 * external-request flag.
 */
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    public interface IRestService
    {
        Task<RestServiceResponse<T>> Get<T>(string requestUrl, bool externalRequest);
        Task<RestServiceResponse<TResponse>> Post<TResponse>(PostHttpRequestOptions options);
    }
}
