/*
 * POST options that send a stream as an application/octet-stream body; the constructors without
 * the flag mark the request as internal.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DradaTra.Mobile.Core.DataProviders
{
	public class PostStreamHttpRequestOptions : PostHttpRequestOptions
	{
		public PostStreamHttpRequestOptions(string url) : base(url, false)
		{
			Content = null;
		}

		public PostStreamHttpRequestOptions(string url, Stream content) : base(url, false)
		{
			Content = content;
		}

		public PostStreamHttpRequestOptions(string url, Stream content, bool externalRequest)
			: base(url, externalRequest)
		{
			Content = content;
		}

		public Stream Content { get; private set; }

		public override string ContentType
		{
			get { return "application/octet-stream"; }
		}
		
		public override HttpContent CreateHttpContent()
		{
			if (Content == null)
			{
				return null;
			}

			// StreamContent reads the stream when the request is sent, starting at its current
			// position, so the stream must stay open and positioned until then.
			var httpContent = new StreamContent(Content);
			httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

			return httpContent;
		}
}
}
