/*
 * Report video: local file details, duration, thumbnail bytes and a nullable API id.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class Video
    {
        public Guid? ApiId { get; set; }
        public int Duration { get; set; }
        public string Filename { get; set; }
        public string FilePath { get; set; }
        public byte[] Thumbnail { get; set; }
    }
}
