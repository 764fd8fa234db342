/*
 * Abstract base for POST request options, where each subclass supplies both the request body and
 * its content type.
 */
using System.Net.Http;

namespace DradaTra.Mobile.Core.DataProviders
{
    public abstract class PostHttpRequestOptions : LcsHttpRequestOptions
    {
        public abstract HttpContent CreateHttpContent();
        public abstract string ContentType { get; }

		protected PostHttpRequestOptions(string url, bool externalRequest)
			: base(url, externalRequest)
        {
        }
    }
}
