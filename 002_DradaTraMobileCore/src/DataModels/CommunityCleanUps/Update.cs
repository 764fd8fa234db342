/*
 * Models one community clean-up update as it moves through its statuses. It stays Loading until a
 * location arrives, then moves among EnterEmail, InProgress and Ready as the user edits, then goes
 * to Sending and, after a failed upload, TryAgain. Initialize must succeed before Send, because
 * Send reads the location that Initialize stores. Each setter raises its change notification and
 * then recomputes Status, so bindings see the value before the status that depends on it. Email is
 * not held here; it is read from and written to the shared profile's page profile.
 */
using System;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using DradaTra.Mobile.Core.Enums;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using System.Collections.Generic;
using System.Linq;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public class Update : NotifyPropertyChanged
    {
        private readonly IProfile _profile;
        private readonly ILocationService _locationService;
        private readonly IRestService _restService;
        private readonly int _communityCleanUpId;
        private Location _location;
        private string _description;
        private byte[] _image;
        private UpdateStatus _status;

        public Update(IProfile profile, ILocationService locationService, IRestService restService, int communityCleanUpId)
        {
            _profile = profile;
            _locationService = locationService;
            _restService = restService;
            _communityCleanUpId = communityCleanUpId;

            _description = string.Empty;
            _image = null;
            // Loading stays in place until Initialize finds a location; no status is computed
            // before then.
            Status = UpdateStatus.Loading;
        }

        public async Task<bool> Initialize()
        {
            _location = await _locationService.RequestLocation();

            // A null location makes Initialize return false and leaves Status at Loading.
            if (_location != null)
            {
                SetUpdateStatus();
                return true;
            }

            return false;
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
                SetUpdateStatus();
            }
        }

        public byte[] Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
                SetUpdateStatus();
            }
        }

        public UpdateStatus Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public string Email
        {
            get
            {
                return _profile.PageProfile.Email;
            }

            // Writing through to the profile makes the new address visible to any other code
            // holding the same profile, and the email check in SetUpdateStatus reads that same
            // profile.
            set
            {
                _profile.PageProfile.Email = value;
                RaisePropertyChanged(() => Email);
                SetUpdateStatus();
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and a failed email check wins over everything. A user
        /// with an image and a description but a bad email still sees EnterEmail. With a good
        /// email, a null or empty image or an empty description gives InProgress; only when all
        /// three are present is the status Ready.
        /// </summary>
        private void SetUpdateStatus()
        {
            if (!_profile.IsPageProfileEmailWellFormed())
            {
                Status = UpdateStatus.EnterEmail;
                return;
            }

            if (Image == null || !Image.Any() || string.IsNullOrEmpty(Description))
            {
                Status = UpdateStatus.InProgress;
                return;
            }

            Status = UpdateStatus.Ready;
        }

        /// <summary>
        /// Expects the Ready conditions: Image must be non-null for Convert.ToBase64String, and the
        /// location from Initialize must be set. On success Status stays Sending. On a failed
        /// response it becomes TryAgain and false is returned.
        /// </summary>
        public async Task<bool> Send()
        {
            Status = UpdateStatus.Sending;

            // The clean-up id is sent as the report's CategoryId, and the image becomes the
            // report's only entry in Images, as a Base64 string.
            var report = new V2Report
            {
                DateTimeRecorded = DateTime.UtcNow,
                Description = Description,
                NotifyEmail = false,
                Id = Guid.Empty,
                ResponseRequired = false,
                Tags = new List<string>(0),
                CategoryId = _communityCleanUpId,
                StatusId = (int)EStatus.NEW,
                Completed = false,
                AssignedTo = string.Empty,
                Email = Email,
                Images = new List<V2Image>() { new V2Image { Data = Convert.ToBase64String(Image) } },
                Answers = new List<V2Answer>(0)
            };

            report.Latitude = _location.Latitude;
            report.Longitude = _location.Longitude;

            var response = await _restService.Post<string>(new PostJsonHttpRequestOptions<V2Report>(Constants.SendReport(), report));
            if (response.Success)
            {
                return true;
            }

            Status = UpdateStatus.TryAgain;
            return false;
        }

        /// <summary>
        /// Moves away from TryAgain or Sending by recomputing the status from the current email,
        /// image and description.
        /// </summary>
        public void ResetSend()
        {
            SetUpdateStatus();
        }
    }
}
