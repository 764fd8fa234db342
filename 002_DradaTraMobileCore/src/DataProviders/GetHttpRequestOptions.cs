/*
 * Options for a GET request: a URL plus an external-request flag, both handed to the base class.
 */
namespace DradaTra.Mobile.Core.DataProviders
{
    public class GetHttpRequestOptions : LcsHttpRequestOptions
    {
        /// <summary>
        /// Uses false for the external-request flag.
        /// </summary>
        public GetHttpRequestOptions(string url)
            : base(url, false)
        {
        }

        public GetHttpRequestOptions(string url, bool externalRequest)
            : base(url, externalRequest)
        {
        }
    }
}
