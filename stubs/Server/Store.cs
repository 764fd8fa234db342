// Stand-in for the server's database: reports, profiles, videos, nudges and advert views and clicks, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace DradaTra.Server
{
    /// <summary>A report as the app sends it (V2Report).</summary>
    public class ReportIn
    {
        public int CategoryId { get; set; }
        public DateTime DateTimeRecorded { get; set; }
        public string Description { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool NotifyEmail { get; set; }
        public Guid Id { get; set; }
        public bool ResponseRequired { get; set; }
        public List<string> Tags { get; set; }
        public int StatusId { get; set; }
        public string AssignedTo { get; set; }
        public string Email { get; set; }
        public bool Completed { get; set; }
        public DateTime? CompletedDate { get; set; }
        public int? AssetId { get; set; }
        public List<ImageIn> Images { get; set; }
        public List<AnswerIn> Answers { get; set; }
        public List<VideoRef> Videos { get; set; }
    }

    public class ImageIn
    {
        public string Data { get; set; }
    }

    public class AnswerIn
    {
        public int QuestionId { get; set; }
        public string Text { get; set; }
        public int ChoiceId { get; set; }
    }

    public class VideoRef
    {
        public Guid Id { get; set; }
        public string BlobEndpoint { get; set; }
        public string MimeType { get; set; }
    }

    /// <summary>A kept report: what was first sent, its images, its updates and its current state.</summary>
    public class Report
    {
        public Guid Id;
        public ReportIn Sent;
        public int? AuthorityId;
        public string Address;
        public List<byte[]> Images = new List<byte[]>();
        public List<Guid> ImageIds = new List<Guid>();
        public List<int> ImageIndexes = new List<int>();
        public List<Update> History = new List<Update>();
        public bool Completed;
        public int StatusId;
        public string AssignedTo;
    }

    /// <summary>An update sent for a report (a V2Report with the report's Id).</summary>
    public class Update
    {
        public ReportIn Sent;
        public List<int> ImageIndexes = new List<int>();
    }

    public class Profile
    {
        public string Email;
        public bool Validated;
        public string Token;
        public bool EmailNotify;
        public bool SmsNotify;
        public string Mobile = string.Empty;
        public HashSet<string> Devices = new HashSet<string>();
    }

    public class Video
    {
        public Guid Id;
        public string Filename;
        public string ContentType;
        public int BlobLength;
        public int TotalBlobs;
        public int Size;
        public Dictionary<int, byte[]> Blobs = new Dictionary<int, byte[]>();
        public byte[] Content;
    }

    public class Nudge
    {
        public Guid ReportId;
        public string Comment;
        public DateTime When;
    }

    /// <summary>
    /// Everything the server is sent, behind one lock. A report counts as approved while its
    /// reporter's e-mail address is confirmed.
    /// </summary>
    public class Store
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Guid, Report> _reports = new Dictionary<Guid, Report>();
        private readonly Dictionary<string, Profile> _profiles = new Dictionary<string, Profile>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Guid, Video> _videos = new Dictionary<Guid, Video>();
        private readonly Data _data;

        public Store(Data data)
        {
            _data = data;
        }

        public List<Nudge> Nudges { get; } = new List<Nudge>();

        /// <summary>Advert id and "shown" or "clicked", in the order they came.</summary>
        public List<(int AdvertId, string Action)> AdvertEvents { get; } = new List<(int, string)>();

        #region Reports

        /// <summary>Keeps a new report (Guid.Empty) or adds an update to a kept one; null for an unknown id.</summary>
        public Report Save(ReportIn sent)
        {
            var images = (sent.Images ?? new List<ImageIn>()).Select(i => Convert.FromBase64String(i.Data ?? string.Empty)).ToList();
            lock (_lock)
            {
                Report report;
                if (sent.Id == Guid.Empty)
                {
                    report = new Report
                    {
                        Id = Guid.NewGuid(),
                        Sent = sent,
                        AuthorityId = (int?)_data.AuthorityAt(sent.Latitude, sent.Longitude)?["Id"],
                        Address = _data.AddressAt(sent.Latitude, sent.Longitude),
                        Completed = sent.Completed,
                        StatusId = sent.StatusId,
                        AssignedTo = string.IsNullOrEmpty(sent.AssignedTo) ? null : sent.AssignedTo
                    };
                    report.ImageIndexes.AddRange(Add(report, images));
                    _reports[report.Id] = report;
                    return report;
                }

                if (!_reports.TryGetValue(sent.Id, out report))
                {
                    return null;
                }

                var update = new Update { Sent = sent };
                update.ImageIndexes.AddRange(Add(report, images));
                report.History.Add(update);
                report.Completed |= sent.Completed;
                if (sent.StatusId == 6)
                {
                    report.StatusId = 6;
                }

                if (!string.IsNullOrEmpty(sent.AssignedTo))
                {
                    report.AssignedTo = sent.AssignedTo;
                }

                return report;
            }
        }

        public byte[] Image(Guid reportId, int index)
        {
            lock (_lock)
            {
                return _reports.TryGetValue(reportId, out var report) && index >= 0 && index < report.Images.Count ? report.Images[index] : null;
            }
        }

        public List<Report> Reports(Func<Report, bool> filter)
        {
            lock (_lock)
            {
                return _reports.Values.Where(filter).ToList();
            }
        }

        /// <summary>
        /// Keeps a nudge of a known, open report as an update from its reporter, shown with the
        /// report; false, and nothing kept, for an unknown or completed report or a blank comment.
        /// </summary>
        public bool AddNudge(Guid reportId, string comment)
        {
            lock (_lock)
            {
                if (!_reports.TryGetValue(reportId, out var report) || report.Completed || string.IsNullOrWhiteSpace(comment))
                {
                    return false;
                }

                var nudge = new Nudge { ReportId = reportId, Comment = comment, When = DateTime.UtcNow };
                Nudges.Add(nudge);
                report.History.Add(new Update
                {
                    Sent = new ReportIn
                    {
                        Description = comment,
                        DateTimeRecorded = nudge.When,
                        Email = report.Sent.Email,
                        Latitude = report.Sent.Latitude,
                        Longitude = report.Sent.Longitude
                    }
                });
                return true;
            }
        }

        private static IEnumerable<int> Add(Report report, List<byte[]> images)
        {
            var first = report.Images.Count;
            report.Images.AddRange(images);
            report.ImageIds.AddRange(images.Select(_ => Guid.NewGuid()));
            return Enumerable.Range(first, images.Count);
        }

        #endregion

        #region Profiles

        public Profile Profile(string email)
        {
            lock (_lock)
            {
                return _profiles.TryGetValue(email ?? string.Empty, out var profile) ? profile : null;
            }
        }

        public bool IsValidated(string email)
        {
            return Profile(email)?.Validated == true;
        }

        /// <summary>
        /// The profile for the e-mail, created when missing; an unconfirmed one gets a confirmation
        /// token (kept until it is used).
        /// </summary>
        public Profile RequestValidation(string email)
        {
            lock (_lock)
            {
                var profile = Profile(email) ?? (_profiles[email] = new Profile { Email = email });
                if (!profile.Validated && profile.Token == null)
                {
                    profile.Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                }

                return profile;
            }
        }

        /// <summary>Confirms the address when the token is the one issued for it.</summary>
        public bool Confirm(string email, string token)
        {
            lock (_lock)
            {
                var profile = Profile(email);
                if (profile == null || profile.Token == null || profile.Token != token)
                {
                    return false;
                }

                profile.Validated = true;
                profile.Token = null;
                return true;
            }
        }

        public void SavePreferences(string email, bool emailNotify, bool smsNotify, string mobile)
        {
            lock (_lock)
            {
                var profile = Profile(email) ?? (_profiles[email] = new Profile { Email = email });
                profile.EmailNotify = emailNotify;
                profile.SmsNotify = smsNotify;
                profile.Mobile = mobile ?? string.Empty;
            }
        }

        /// <summary>Records the device for a confirmed address; false when the address is not confirmed.</summary>
        public bool ConfirmDevice(string email, string deviceUuid)
        {
            lock (_lock)
            {
                var profile = Profile(email);
                if (profile == null || !profile.Validated)
                {
                    return false;
                }

                profile.Devices.Add(deviceUuid ?? string.Empty);
                return true;
            }
        }

        #endregion

        #region Videos

        public Video CreateVideo(string filename, string contentType, int blobLength, int totalBlobs, int size)
        {
            var video = new Video
            {
                Id = Guid.NewGuid(),
                Filename = filename,
                ContentType = contentType,
                BlobLength = blobLength,
                TotalBlobs = totalBlobs,
                Size = size
            };
            lock (_lock)
            {
                _videos[video.Id] = video;
            }

            return video;
        }

        /// <summary>False for an unknown video or an index outside its blobs.</summary>
        public bool AddBlob(Guid videoId, int index, byte[] blob)
        {
            lock (_lock)
            {
                if (!_videos.TryGetValue(videoId, out var video) || index < 0 || index >= video.TotalBlobs)
                {
                    return false;
                }

                video.Blobs[index] = blob;
                return true;
            }
        }

        /// <summary>
        /// Joins the blobs once all have come; returns the video (null if unknown) and the blob
        /// numbers still missing.
        /// </summary>
        public Video Complete(Guid videoId, out int[] missing)
        {
            lock (_lock)
            {
                missing = new int[0];
                if (!_videos.TryGetValue(videoId, out var video))
                {
                    return null;
                }

                missing = Enumerable.Range(0, video.TotalBlobs).Where(i => !video.Blobs.ContainsKey(i)).ToArray();
                if (missing.Length == 0 && video.Content == null)
                {
                    video.Content = Enumerable.Range(0, video.TotalBlobs).SelectMany(i => video.Blobs[i]).ToArray();
                }

                return video;
            }
        }

        public Video CompletedVideo(Guid videoId)
        {
            lock (_lock)
            {
                return _videos.TryGetValue(videoId, out var video) && video.Content != null ? video : null;
            }
        }

        #endregion

        public void AddAdvertEvent(int advertId, string action)
        {
            lock (_lock)
            {
                AdvertEvents.Add((advertId, action));
            }
        }
    }
}
