/*
 * Sends an unsent report to the server, and also fetches report lists and sends nudges. SendReport
 * first uploads any video in 64000-byte chunks. It registers the upload once and stores the
 * server's id on the video; on a later call it asks the server which chunks are missing and
 * resends only those. It then posts the report itself once and stores the returned id, so a
 * repeated call skips the steps that already succeeded. Progress runs from 5 to 95 during the
 * video and reaches 100 at the end. Each failure is tracked as an analytics event and returns
 * false.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Enums;

namespace DradaTra.Mobile.Core.Services
{
    public class ReportService : IReportService
    {
        private readonly IRestService _restService;
        private readonly IVerionOneApiRestService _verionOneApiRestService;
        private readonly ICategoryService _categoryService;
        private readonly IPhotoService _photoService;
        private readonly IConfiguration _configuration;

        public ReportService(IRestService restService, IVerionOneApiRestService verionOneApiRestService, ICategoryService categoryService, IPhotoService photoService, IConfiguration configuration)
        {
            _restService = restService;
            _verionOneApiRestService = verionOneApiRestService;
            _categoryService = categoryService;
            _photoService = photoService; 
            _configuration = configuration;
        }

        /// <summary>
        /// Scales the chunk fraction into 0 to 90, which SendReport offsets by 5 to give 5 to 95.
        /// For example, 3 of 10 chunks gives 30 * 0.9 = 27, reported as 32.
        /// </summary>
        private int CalculateChuckPercentage(double completedChunks, double totalChunks)
        {
            return (int) (((completedChunks / totalChunks) * 100) * 0.9);
        }

        /// <summary>
        /// Mutates the report, setting Video.ApiId and ApiId, so a caller that keeps it can retry.
        /// Cancellation throws OperationCanceledException instead of returning false.
        /// </summary>
        public async Task<bool> SendReport(UnsentReport report, IProgress<int> progress, CancellationToken token)
        {
            CreateVideoFeedback feedback = null;
            // Check for video first
            if (report.Video != null)
            {
                var videoBytes = _photoService.GetByteArray(report.Video);

                var chunks = new List<byte[]>();
                // A video that already has an ApiId from an earlier attempt takes the resume path.
                var firstTry = !report.Video.ApiId.HasValue;
                // Float division keeps a partial last chunk. For example, 150000 bytes gives 2.34,
                // so i runs 0, 1 and 2, making three chunks with a last one of 22000 bytes.
                for (var i = 0; i < videoBytes.Length / 64000f; i++)
                {
                    chunks.Add(videoBytes.Skip(i * 64000).Take(64000).ToArray());
                }
                if (firstTry)
                {
                    // BlobLength must match the 64000 used to cut the chunks, since the server
                    // learns the chunk size only from this value.
                    var videoInfo = new VideoUpload()
                    {
                        BlobLength = 64000,
                        Size = videoBytes.Length,
                        TotalBlobs = chunks.Count,
                        Filename = report.Video.Filename
                    };

                    token.ThrowIfCancellationRequested();
                    var videoCreateRequest = await _restService.Post<VideoUpload>(new PostJsonHttpRequestOptions<VideoUpload>(Constants.BuildVideoUrl_Create(), videoInfo));
                    if (!videoCreateRequest.Success)
                    {
                        TrackEvent(TrackedEvents.CreateVideoUploadFailed);
                        return false;
                    }
                    // The id is stored before any chunk is sent, so a failure from here on resumes
                    // on the next call instead of registering again.
                    report.Video.ApiId = videoCreateRequest.Content.Id;
                }

                progress.Report(5);

                int[] missingBlobs = null;
                if (!firstTry)
                {
                    token.ThrowIfCancellationRequested();
                    // On resume, the complete endpoint either reports success, meaning every chunk
                    // is present, or lists the missing chunk indexes.
                    var currentProgress = await _restService.Post<CreateVideoFeedback>(new PostNullHttpRequestOptions(Constants.BuildVideoUrl_Complete(report.Video.ApiId.Value)));
                    if (!currentProgress.Success)
                    {
                        TrackEvent(TrackedEvents.ResumeCompleteVideoFailed, report.Video.ApiId);
                        return false;
                    }
                    if (!currentProgress.Content.Success)
                    {
                        // A failure with no missing list is taken to mean the server has no record
                        // of this video.
                        if (currentProgress.Content.MissingBlobs == null || !currentProgress.Content.MissingBlobs.Any())
                        {
                            // Backend does not know of this video
                            TrackEvent(TrackedEvents.ResumeCompleteVideoFailed, report.Video.ApiId);
                            return false;
                        }
                        missingBlobs = currentProgress.Content.MissingBlobs;
                    }
                    else
                    {
                        // The server already has every chunk, so the loop is skipped and only the
                        // final complete call runs.
                        missingBlobs = new int[] { };
                    }
                }
                else
                {
                    // On a first try, every index from 0 to Count-1 is missing.
                    missingBlobs = chunks.Select((blob, index) => index).ToArray();
                }

                // Counting starts from chunks already on the server so progress resumes in place.
                // For example, 10 chunks with 4 missing starts at 6, or 59 after the first upload.
                var completedChunks = chunks.Count - missingBlobs.Length;
                foreach (var blobIndex in missingBlobs)
                {
                    var uploadSucessful = true;
                    var retryCount = 0;
                    // The loop exits once retryCount exceeds 10, so each chunk gets up to 11
                    // attempts, sent back to back with no delay.
                    do
                    {
                        token.ThrowIfCancellationRequested();
                        uploadSucessful = (await _restService.Post<object>(new PostMultiplePartHttpRequestOptions(Constants.BuildVideoUrl_UploadSegment(report.Video.ApiId.Value, blobIndex), chunks[blobIndex]))).Success;
                        if (uploadSucessful)
                        {
                            break;
                        }
                        retryCount++;
                    }
                    while (retryCount <= 10);

                    if (uploadSucessful)
                    {
                        progress.Report(5 + CalculateChuckPercentage(++completedChunks, chunks.Count));
                    }
                    else
                    {
                        // One chunk that fails every attempt aborts the send, but the stored ApiId
                        // lets the next call resume.
                        TrackEvent(TrackedEvents.VideoSegmentUploadFailed, report.Video.ApiId);
                        return false;
                    }
                }

                // The final complete call also runs after a resume, and its feedback supplies the
                // blob endpoint and MIME type for the report's video entry.
                var completeVideo = await _restService.Post<CreateVideoFeedback>(new PostNullHttpRequestOptions(Constants.BuildVideoUrl_Complete(report.Video.ApiId.Value)));
                if (!completeVideo.Success || !completeVideo.Content.Success)
                {
                    TrackEvent(TrackedEvents.FinalCompleteVideoFailed, report.Video.ApiId);
                    return false;
                }
                feedback = completeVideo.Content;
                progress.Report(95);
            }

            // A report with an ApiId was already posted on an earlier call, so it is not posted
            // twice.
            if (!report.ApiId.HasValue)
            {
                // NotifyEmail and ResponseRequired are always true, and the tags string is split
                // on commas without trimming.
                var postReport = new V2Report()
                {
                    DateTimeRecorded = report.DateTimeSaved,
                    Description = report.Description,
                    Latitude = report.Latitude,
                    Longitude = report.Longitude,
                    NotifyEmail = true,
                    Id = report.NearbyReportGuid,
                    ResponseRequired = true,
                    Tags = String.IsNullOrWhiteSpace(report.Tags) ? new List<string>(0) : report.Tags.Split(',').ToList(),
                    CategoryId = report.Category.Id,
                    StatusId = (int)EStatus.NEW,
                    Completed = false,
                    AssignedTo = report.AssignTo,
                    Email = report.Email,
                    AssetId = report.AssetId
                };

                if (report.Video != null)
                {
                    // feedback is set here, because the video block either assigned it or returned
                    // early.
                    postReport.Videos.Add(new V2Video()
                    {
                        Id = report.Video.ApiId.Value,
                        BlobEndpoint = feedback.EncodedBlobEndpoint,
                        MimeType = feedback.EncodedMimeType
                    });
                }

                if (report.Images != null && report.Images.Any())
                {
                    foreach (var imageBytes in report.Images)
                    {
                        // Images travel inside the JSON body as base64 strings.
                        postReport.Images.Add(new V2Image()
                        {
                            Data = Convert.ToBase64String(imageBytes)
                        });
                    }
                }
                if (report.Answers != null && report.Answers.Any())
                {
                    foreach (var answer in report.Answers)
                    {
                        postReport.Answers.Add(new V2Answer()
                        {
                            ChoiceId = answer.ChoiceId,
                            Text = answer.Text,
                            QuestionId = answer.QuestionId
                        });
                    }
                }

                if (report.Completed)
                {
                    postReport.Completed = true;
                    postReport.CompletedDate = report.DateTimeSaved;
                }

                if (report.Unjustified)
                {
                    // Unjustified replaces the NEW status, while Completed is set on its own.
                    postReport.StatusId = (int)ReportStatus.Justification;
                }

                // Configured tags are added after the report's own tags, and duplicates are kept.
                // The list built for a blank tags string is still a mutable list, so Add works.
                if (!string.IsNullOrEmpty(_configuration.ReportTags))
                {
                    var tags = _configuration.ReportTags.Split(',');
                    for (int i = 0; i < tags.Length; i++)
                    {
                        postReport.Tags.Add(tags[i]);
                    }
                }

                token.ThrowIfCancellationRequested();
                var response = await _restService.Post<ReportReference>(new PostJsonHttpRequestOptions<V2Report>(Constants.SendReport(), postReport));
                if (!response.Success)
                {
                    TrackEvent(TrackedEvents.SendReportRequestFailed);
                    return false;
                }
                // Storing the id lets a retry after a later failure skip reposting.
                report.ApiId = response.Content.Id;
            }

            // Runs only after everything above succeeded; an early failure keeps the temp video
            // for a resume. A report without a video has none to delete.
            if (report.Video != null)
            {
                _photoService.DeleteTempVideo(report.Video);
            }

            progress.Report(100);
            return true;
        }

        /// <summary>
        /// Retrieve reports from the API. The lat and long are optional, and are used to calculate distance from the target onto result and order the list appropriately.
        /// If not specified then no distance is calculated and the result is ordered by the reported date.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public async Task<IList<ApiReport>> RetrieveApiReports(string url, double lat = 0, double lng = 0)
        {
            var response = await _restService.Get<IList<ApiReport>>(url, false);

            if (!response.Success)
            {
                // A failed request gives null rather than an empty list, so callers must check for
                // null.
                return null;
            }
            IList<ApiReport> results;
            // A zero in either coordinate counts as not given. A target on the equator (lat 0) is
            // therefore ordered by date.
            if (lat != 0 && lng != 0)
            {
                foreach (var r in response.Content)
                {
                    r.DistanceFromTarget = GeoHelper.CalcDistance(lat, lng, r.Latitude, r.Longitude);
                }
                // Nearest first.
                results = response.Content.OrderBy(r => r.DistanceFromTarget).ToList();
            }
            else
            {
                // Newest first.
                results = response.Content.OrderByDescending(r => r.DateTimeRecorded).ToList();
            }

            // Pins are 1-based and follow the sorted order, so pin 1 is the nearest or newest
            // report.
            for (var index = 0; index < results.Count; index++)
            {
                results[index].Pin = index + 1;
            }

            return results;
        }

        public async Task<bool> SendNudge(Guid guid, string comment)
        {
            var url = Constants.NudgeUrl(guid, comment);

            var response = await _verionOneApiRestService.Get<bool>(url, false);
            // A failed request reads as false, just like a server that returns false.
            return response.Success ? response.Content : false;
        }

        /// <summary>
        /// A video id is added as the "Video Id" property when given; otherwise no properties are
        /// sent.
        /// </summary>
        private void TrackEvent(string name, Guid? videoId = null)
        {
            Dictionary<string, string> properties = null;
            if (videoId.HasValue)
            {
                properties = new Dictionary<string, string>()
                {
                    {"Video Id", videoId.Value.ToString()}
                };
            }
            Analytics.TrackEvent(name, properties);
        }
    }
}
