/*
 * Holds fixed names for failure events tracked while sending reports and uploading video.
 */
namespace DradaTra.Mobile.Core.Utility
{
    public static class TrackedEvents
    {
        /// <summary>
        /// The first five cover video stages, from creating the upload to adding it to report
        /// media; the last covers the report request.
        /// </summary>
        public const string CreateVideoUploadFailed = "Create video upload failed";
        public const string VideoSegmentUploadFailed = "Video segment upload failed";
        public const string ResumeCompleteVideoFailed = "Resume complete video failed";
        public const string FinalCompleteVideoFailed = "Final complete video failed";
        public const string AddVideoToReportMediaFailed = "Add video to report media failed";
        public const string SendReportRequestFailed = "Send report request failed";
    }
}
