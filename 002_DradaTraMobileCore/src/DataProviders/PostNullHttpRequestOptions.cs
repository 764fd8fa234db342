/*
 * POST options without a body: CreateHttpContent returns null, while ContentType still reports
 * JSON.
 */
using System.Net.Http;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class PostNullHttpRequestOptions : PostHttpRequestOptions
    {
        /// <summary>
        /// Uses false for the external-request flag passed to the base.
        /// </summary>
        public PostNullHttpRequestOptions(string url)
            : base(url, false)
        {
        }

        public override string ContentType
        {
            get { return "application/json"; }
        }

        public override HttpContent CreateHttpContent()
        {
            return null;
        }
    }
}
