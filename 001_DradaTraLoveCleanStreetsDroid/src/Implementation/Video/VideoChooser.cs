/*
 * Gets a video from the gallery or the camera and turns it into a report Video. Each public
 * request starts an activity for result and returns a task that completes when MvvmCross delivers
 * the result to ProcessMvxIntentResult. One request may be pending at a time, and its callbacks
 * are held in _currentRequestParameters until the result is handled. The chosen content is copied
 * into a new file in the personal folder and its duration and thumbnail are read; the remaining
 * methods read, test or delete that file by its path.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;
using DradaTra.LoveCleanStreets.Droid.Infrastructure;
using DradaTra.Mobile.Core.Infrastructure;
using Debug = System.Diagnostics.Debug;
using Stream = System.IO.Stream;
using Uri = Android.Net.Uri;
using Path = System.IO.Path;
using DradaTra.Mobile.Core.DataModels.Report;
using System.Threading.Tasks;
using System.IO;
using System;

namespace DradaTra.LoveCleanStreets.Droid.Implementation.Video
{
    [Preserve(AllMembers = true)]
    public class VideoChooser : MvxAndroidTask, IVideoChooser
    {
        /// <summary>
        /// Holds the two ways a pending request can end: with a finished video or with
        /// cancellation.
        /// </summary>
        private class RequestParameters
        {
            public RequestParameters(Action<Mobile.Core.DataModels.Report.Video> videoAvailable, Action assumeCancelled)
            {
                AssumeCancelled = assumeCancelled;
                VideoAvailable = videoAvailable;
            }

            public Action<Mobile.Core.DataModels.Report.Video> VideoAvailable { get; private set; }

            public Action AssumeCancelled { get; private set; }
        }

        /// <summary>
        /// Non-null while a request waits for its result; it blocks a second request and is reset
        /// in ProcessVideoUri's finally block.
        /// </summary>
        private RequestParameters _currentRequestParameters;

        public Task<Mobile.Core.DataModels.Report.Video> ChooseVideoFromLibrary()
        {
            // Cancellation completes the task with null rather than faulting or cancelling it, so
            // callers must test the result for null.
            var tcs = new TaskCompletionSource<Mobile.Core.DataModels.Report.Video>();
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("video/*");
            ChooseVideoCommon(MvxIntentRequestCode.PickFromFile, intent, tcs.SetResult, () => tcs.SetResult(null));

            return tcs.Task;
        }

        public Task<Mobile.Core.DataModels.Report.Video> TakeVideo()
        {
            var tcs = new TaskCompletionSource<Mobile.Core.DataModels.Report.Video>();
            var intent = new Intent(Android.Provider.MediaStore.ActionVideoCapture);
            intent.PutExtra("return-data", true);
            ChooseVideoCommon(MvxIntentRequestCode.PickFromCamera, intent, tcs.SetResult, () => tcs.SetResult(null));

            return tcs.Task;
        }

        private void ChooseVideoCommon(MvxIntentRequestCode intentRequestCode, Intent intent, Action<Mobile.Core.DataModels.Report.Video> videoAvailable, Action assumeCancelled)
        {
            // A second request while one is pending throws straight out of the public method,
            // before any task is returned, and leaves the first request untouched.
            if (_currentRequestParameters != null)
            {
                throw new InvalidOperationException("Video request already pending.");
            }

            _currentRequestParameters = new RequestParameters(videoAvailable, assumeCancelled);

            // The request code is how ProcessMvxIntentResult later tells these results apart from
            // other activity results.
            StartActivityForResult((int)intentRequestCode, intent);
        }
        
        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            // A result with any other request code returns early and leaves a pending request in
            // place.
            var mvxRequestCode = (MvxIntentRequestCode)result.RequestCode;

            Uri uri;
            switch (mvxRequestCode)
            {
                case MvxIntentRequestCode.PickFromFile:
                case MvxIntentRequestCode.PickFromCamera:
                    // Data is null when the activity returns no intent, and ProcessVideoUri then
                    // ends the request as cancelled.
                    uri = result.Data?.Data;
                    break;
                default:
                    return;
            }

            ProcessVideoUri(result, uri);
        }

        private void ProcessVideoUri(MvxIntentResultEventArgs result, Uri uri)
        {
            // A result that arrives with no request pending is ignored.
            if (_currentRequestParameters == null)
            {
                return;
            }
            var success = false;

            // Every exit path below, including an early return or a caught exception, reaches the
            // finally block, so exactly one callback fires and the pending request is cleared.
            try
            {
                // Any result code other than Ok, such as Canceled, ends the request as cancelled.
                if (result.ResultCode != Result.Ok)
                {
                    return;
                }

                if (string.IsNullOrEmpty(uri?.Path))
                {
                    return;
                }
                var mvxAndroidGlobals = Mvx.Resolve<IMvxAndroidGlobals>();
                var contentResolver = mvxAndroidGlobals.ApplicationContext.ContentResolver;

                byte[] content = null;
                // The content is read through the content resolver and copied to a real file,
                // because MediaMetadataRetriever and ThumbnailUtils are given a file path below.
                using (var stream = contentResolver.OpenInputStream(uri))
                {
                    var ms = new MemoryStream();
                    stream.CopyTo(ms);
                    content = ms.ToArray();
                }

                // Each video gets a new GUID file name in the personal folder; the file stays
                // there until DeleteTemp is called with this video.
                var file = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), System.Guid.NewGuid().ToString());
                File.WriteAllBytes(file, content);

                var metaRetriever = new MediaMetadataRetriever();
                metaRetriever.SetDataSource(file);
                // The duration metadata is milliseconds as text; if it is missing, int.Parse
                // throws and the request ends as cancelled.
                var duration = int.Parse(metaRetriever.ExtractMetadata(MetadataKey.Duration));
                metaRetriever.Release();

                var thumbnailMemoryStream = new MemoryStream();
                // If no frame can be extracted, the null bitmap throws on Compress and the request
                // ends as cancelled.
                ThumbnailUtils.CreateVideoThumbnail(file, Android.Provider.ThumbnailKind.FullScreenKind).Compress(Bitmap.CompressFormat.Jpeg, 100, thumbnailMemoryStream);

                var video = new Mobile.Core.DataModels.Report.Video
                {
                    FilePath= file,
                    Filename = System.Guid.NewGuid().ToString(),
                    Thumbnail = thumbnailMemoryStream.ToArray(),
                    Duration = duration
                };

                _currentRequestParameters.VideoAvailable(video);

                // Set only after the callback has run, so the finally block knows not to report
                // cancellation.
                success = true;
            }
            catch (Exception)
            {
                // A video that can't be read (no duration, no stream, no thumbnail) is treated
                // as cancelled by the finally block below.
            }
            finally
            {
                if (!success)
                {
                    _currentRequestParameters.AssumeCancelled();
                }

                _currentRequestParameters = null;
            }
        }

        public void DeleteTemp(Mobile.Core.DataModels.Report.Video video)
        {
            // The existence check skips files that are already gone, so a second call does
            // nothing.
            if (File.Exists(video.FilePath))
                File.Delete(video.FilePath);
        }

        public byte[] GetByteArray(Mobile.Core.DataModels.Report.Video video)
        {
            // Reads the whole file into memory and throws if the file has already been deleted.
            return File.ReadAllBytes(video.FilePath);
        }

        public bool VideoExists(Mobile.Core.DataModels.Report.Video video)
        {
            // Lets callers confirm that the file is still there, for example after DeleteTemp,
            // before reading it.
            return File.Exists(video.FilePath);
        }
    }
}
