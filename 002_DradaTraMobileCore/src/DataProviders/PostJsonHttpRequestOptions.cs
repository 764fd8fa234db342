/*
 * POST options that serialise a value of any type to JSON with the MvvmCross JSON converter and
 * send it as application/json. The constructors without the flag mark the request as internal.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class PostJsonHttpRequestOptions<TContent> : PostHttpRequestOptions
    {
        public PostJsonHttpRequestOptions(string url) : base(url, false)
        {
            Content = default(TContent);
        }

        public PostJsonHttpRequestOptions(string url, TContent content) : base(url, false)
        {
            Content = content;
        }

        public PostJsonHttpRequestOptions(string url, TContent content, bool externalRequest)
            : base(url, externalRequest)
        {
            Content = content;
        }

        public TContent Content { get; private set; }

        public override string ContentType
        {
            get { return "application/json"; }
        }

        public override HttpContent CreateHttpContent()
        {
            // For a value-type TContent this test never succeeds, so a default value such as 0 is
            // still serialised and sent.
            if (Content == null)
            {
                return null;
            }

            // The converter is resolved from the Mvx container when the body is created, so it
            // must be registered by then.
            var jsonConverter = Mvx.Resolve<IMvxJsonConverter>();
            string bodyString = jsonConverter.SerializeObject(Content);
            var httpContent = new StringContent(bodyString ?? string.Empty);
            // Replaces the text/plain header with UTF-8 charset that StringContent sets by
            // default.
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return httpContent;
        }
    }
}
