/*
 * POST options that send a string as a text/plain body; the constructors without the flag mark the
 * request as internal.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class PostStringHttpRequestOptions : PostHttpRequestOptions
    {
        public PostStringHttpRequestOptions(string url) : base(url, false)
        {
            Content = null;
        }

        public PostStringHttpRequestOptions(string url, string content) : base(url, false)
        {
            Content = content;
        }

        public PostStringHttpRequestOptions(string url, string content, bool externalRequest) : base(url, externalRequest)
        {
            Content = content;
        }

        public string Content { get; private set; }

        public override string ContentType
        {
            get { return "text/plain"; }
        }

        public override HttpContent CreateHttpContent()
        {
            // Only null means no body; an empty string is still sent as an empty text/plain body.
            if (Content == null)
            {
                return null;
            }
            
            var httpContent = new StringContent(Content);
            // Replaces the default header with plain text/plain, which drops the UTF-8 charset
            // that StringContent adds; the bytes are still UTF-8.
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("text/plain");

            return httpContent;
        }
    }
}
