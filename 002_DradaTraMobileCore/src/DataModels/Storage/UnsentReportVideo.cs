/*
 * Storage shapes for a report's video. UnsentReportVideo is tied by SqlLiteId to a saved report
 * row and keeps the video's ApiId. ProgressReportVideo keeps only the file details and thumbnail,
 * so a Video rebuilt from it has no ApiId.
 */
using System;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class UnsentReportVideo
    {
        public UnsentReportVideo()
        {
        }

        public UnsentReportVideo(int sqlLiteId, Video video)
        {
            // The row id links this video to its saved report.
            SqlLiteId = sqlLiteId;
            Filename = video.Filename;
            FilePath = video.FilePath;
            Thumbnail = video.Thumbnail;
            Duration = video.Duration;
            ApiId = video.ApiId;
        }

        public int SqlLiteId { get; set; }
        public string Filename { get; set; }
        public string FilePath { get; set; }
        public byte[] Thumbnail { get; set; }
        public int Duration { get; set; }
        public Guid? ApiId { get; set; }

        internal Video ToDataModel()
        {
            // Copies each stored field back, including ApiId, so a video that already has an API
            // id keeps it after reload.
            return new Video
            {
                Filename = Filename,
                FilePath = FilePath,
                Thumbnail = Thumbnail,
                Duration = Duration,
                ApiId = ApiId
            };
        }
    }

    public class ProgressReportVideo
    {
        public ProgressReportVideo()
        {
        }

        /// <summary>
        /// ApiId is not copied, so it is lost in this shape.
        /// </summary>
        public ProgressReportVideo(Video video)
        {
            Filename = video.Filename;
            FilePath = video.FilePath;
            Thumbnail = video.Thumbnail;
            Duration = video.Duration;
        }

        public string Filename { get; set; }
        public string FilePath { get; set; }
        public byte[] Thumbnail { get; set; }
        public int Duration { get; set; }

        internal Video ToDataModel()
        {
            // ApiId is left unset on the returned Video.
            return new Video
            {
                Filename = Filename,
                FilePath = FilePath,
                Thumbnail = Thumbnail,
                Duration = Duration
            };
        }
    }
}
