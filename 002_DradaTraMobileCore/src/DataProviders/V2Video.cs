/*
 * Describes a video by its id, storage endpoint and MIME type.
 */
using System;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class V2Video
    {
        public Guid Id { get; set; }

        public string BlobEndpoint { get; set; }

        public string MimeType { get; set; }
    }
}
