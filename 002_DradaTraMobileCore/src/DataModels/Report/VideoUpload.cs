/*
 * Data shapes for uploading a video in blobs. VideoUpload describes the file, its size and its
 * blob count, and CreateVideoFeedback carries the result, including any missing blob numbers.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class VideoUpload
    {
        public Guid? Id { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public int BlobLength { get; set; }
        public int TotalBlobs { get; set; }
        public int Size { get; set; }
    }

    public class CreateVideoFeedback
    {
        public Guid VideoId { get; set; }
        public bool Success { get; set; }
        public int[] MissingBlobs { get; set; }
        public string EncodedBlobEndpoint { get; set; }
        public string EncodedMimeType { get; set; }
    }
}
