/*
 * POST options that send one or more byte arrays as a multipart/form-data body, one part per array
 * in list order. Both shorter constructors lead to the three-argument one, which marks the request
 * internal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class PostMultiplePartHttpRequestOptions : PostHttpRequestOptions
    {
        /// <summary>
        /// A single array is wrapped in a one-item list, so it is sent as a one-part body.
        /// </summary>
        public PostMultiplePartHttpRequestOptions(string url, byte[] content)
            : this(url, new List<byte[]> { content })
        {
        }

        public PostMultiplePartHttpRequestOptions(string url, List<byte[]> contents) : this(url, contents, false)
        {
        }

        public PostMultiplePartHttpRequestOptions(string url, List<byte[]> contents, bool externalRequest)
            : base(url, externalRequest)
        {
            Contents = contents;
        }

        public List<byte[]> Contents { get; private set; }

        public override string ContentType
        {
            get { return "multipart/form-data"; }
        }

        public override HttpContent CreateHttpContent()
        {
            // A null or empty list produces no body at all rather than an empty multipart body.
            if (Contents == null || !Contents.Any())
            {
                return null;
            }

            var content = new MultipartFormDataContent();
            foreach (var item in Contents)
            {
                // Every part gets the same form-data disposition, with the file name written with
                // literal quotes and no name parameter, plus an application/octet-stream type.
                var fileContent = new ByteArrayContent(item)
                {
                    Headers =
                    {
                        ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            FileName =  "\"file\""
                        },
                        ContentType = new MediaTypeHeaderValue("application/octet-stream")
                    }
                };

                content.Add(fileContent);
            }

            return content;
        }
    }
}
