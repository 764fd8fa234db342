/*
 * Holds either content or an error. The content constructor sets Success to true, the error
 * constructor sets it to false, and whichever property is not passed keeps its default.
 */
using DradaTra.Mobile.Core.DataProviders.Interfaces;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class RestServiceResponse<T>
    {
        public RestServiceResponse(T content)
        {
            Success = true;
            Content = content;
        }

        public RestServiceResponse(ILcsHttpRequestError error)
        {
            Success = false;
            Error = error;
        }

        public bool Success { get; private set;}

        public T Content { get; private set;}

        public ILcsHttpRequestError Error { get; private set;}
    }
}
