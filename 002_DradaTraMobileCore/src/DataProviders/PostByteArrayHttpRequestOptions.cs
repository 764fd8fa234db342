/*
 * POST options that send a byte array as an application/octet-stream body. The constructors
 * without the flag mark the request as internal, and null content means no body.
 */
using System.Net.Http;
using System.Net.Http.Headers;
namespace DradaTra.Mobile.Core.DataProviders
{
	public class PostByteArrayHttpRequestOptions : PostHttpRequestOptions
	{
		public PostByteArrayHttpRequestOptions(string url) : base(url, false)
		{
			Content = null;
		}

		public PostByteArrayHttpRequestOptions(string url, byte[] content) : base(url, false)
		{
			Content = content;
		}

		public PostByteArrayHttpRequestOptions(string url, byte[] content, bool externalRequest)
			: base(url, externalRequest)
		{
			Content = content;
		}

		public byte[] Content { get; private set; }

		public override string ContentType
		{
			get { return "application/octet-stream"; }
		}

		/// <summary>
		/// Returns null only when Content is null; an empty array still yields an empty body with
		/// the octet-stream type.
		/// </summary>
		public override HttpContent CreateHttpContent()
		{
			if (Content == null)
			{
				return null;
			}

			var httpContent = new ByteArrayContent(Content);
			httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

			return httpContent;
		}
}
}
