/*
 * Manages the photo and video attachments of a report in progress, keeping the image list and the
 * one optional video on the shared IProgressReport so the report sees each change. Take and choose
 * commands go through IPhotoService, which returns a stream or a video through a callback; an
 * image is then appended and the selection moves to the new item. Selection uses one combined
 * index: when a video exists it takes slot 0 and the images follow from 1. Every command that
 * touches Images therefore subtracts one when a video is present. Changing SelectedImageIndex also
 * recomputes AllowRotate and AllowDelete for the view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Messages;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class PhotoViewModel : BaseViewModel
    {
		/// <summary>
		/// Navigation parameters received in Init and passed unchanged to the details screen by
		/// NextPageCommand.
		/// </summary>
		private ReportUpdateDetails reportUpdateDetails;
        private readonly IConfiguration _configuration;
        private readonly IMvxMessenger _messenger;
        private readonly IProgressReport _progressReport;
        private readonly IImageRotator _imageRotator;
        private readonly IPhotoService _photoService;
        private readonly IMvxTextProviderBuilder _builder;
        /// <summary>
        /// Holds the same list instance as _progressReport.Images, because the Images setter writes
        /// both.
        /// </summary>
        private List<byte[]> _images;
        private Video _video;
        private int _selectedImageIndex;
		private byte[] _currentImage;
		private bool _showVideo;
		private bool _allowRotate;
		private bool _allowDelete;
		private bool _allowVideo;

        public IMvxCommandCollection Commands { get; private set; }
        

		public string Language_AppBar_Clear
		{
			get { return TextSource.GetText("Language_AppBar_Clear"); }
		}
		
		public string Language_AppBar_Choose
		{
			get { return TextSource.GetText("Language_AppBar_Choose"); }
		}
		
		public string Language_AppBar_Rotate
		{
			get { return TextSource.GetText("Language_AppBar_Rotate"); }
		}
		
		public string Language_AppBar_Take
		{
			get { return TextSource.GetText("Language_AppBar_Take"); }
		}
		
		public string Language_MaximumExceeded
		{
			get { return TextSource.GetText("Language_MaximumExceeded"); }
		}
		
		public string Language_AlreadyAttachedVideo
		{
			get { return TextSource.GetText("Language_AlreadyAttachedVideo"); }
		}
		
		public string Language_DeleteAreYouSure
		{
			get { return TextSource.GetText("Language_DeleteAreYouSure"); }
		}
		
		public string Language_AddPhoto
		{
			get { return TextSource.GetText("Language_AddPhoto"); }
		}
		
		public string Language_TakePhoto
		{
			get { return TextSource.GetText("Language_TakePhoto"); }
		}
		
		public string Language_ChoosePhoto
		{
			get { return TextSource.GetText("Language_ChoosePhoto"); }
		}
		

        public PhotoViewModel(
            IConfiguration configuration,
            IMvxMessenger messenger,
            IProgressReport inprogressReport,
            IImageRotator imageRotator,
            IPhotoService photoService,
            IMvxTextProviderBuilder builder)
        {
            _builder = builder;
            _configuration = configuration;
            _messenger = messenger;
            _progressReport = inprogressReport;
            _imageRotator = imageRotator;
            _photoService = photoService;
            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            AllowVideo = _configuration.CaptureVideoReports;
            Images = _progressReport.Images ?? new List<byte[]>(0);
            // If the stored video fails the existence check in the Video setter, it is refused and
            // _video stays null.
            Video = _progressReport.Video;
            // Must come after Images and Video are set, because the SelectedImageIndex setter
            // reads both to decide AllowRotate and AllowDelete. Images is not null here because of
            // the empty-list fallback above.
            SelectedImageIndex = 0;
        }

        public void Init(ReportUpdateDetails parameters)
		{
			reportUpdateDetails = parameters;
		}

        public List<byte[]> Images
        {
            get { return _images; }
            set
            {
                _images = value;
                // Writes the list back to the shared report so it stays in step with what the view
                // shows.
                _progressReport.Images = _images;
                RaisePropertyChanged(() => Images);
            }
        }

        public Video Video
        {
            get { return _video; }
            set {
                // A null value skips the check, which is how a video is cleared. A non-null video
                // that IPhotoService cannot find is refused with a toast, and neither _video nor
                // the report changes.
                if (value != null && !_photoService.VideoExists(value))
                {
                    _messenger.Publish(new ToastMessage(this, "There was a problem loading the video, it has been removed from local storage."));
                    return;
                }
                _video = value;

                _progressReport.Video = _video;
                RaisePropertyChanged(() => Video);
            }
        }

        public int SelectedImageIndex
        {
            get
            {
                return _selectedImageIndex;
            }
            set
            {
                _selectedImageIndex = value;
                RaisePropertyChanged(() => SelectedImageIndex);
	            // With a video, index 0 is the video, which can be deleted but not rotated. Any
	            // other index, or any index when there is no video, is an image, and both actions
	            // then depend only on whether any images exist.
	            if (Video != null && value == 0)
	            {
		            AllowRotate = false;
		            AllowDelete = true;
	            }
				else
				{
					if (Images.Any())
					{
						AllowRotate = true;
						AllowDelete = true;
					}
					else
					{
						AllowRotate = false;
						AllowDelete = false;
					}
				}
            }
        }

	    public bool HasCurrentImage => CurrentImage != null;

		public byte[] CurrentImage
		{
			get { return _currentImage; }
			set
			{
				_currentImage = value;

				RaisePropertyChanged(() => CurrentImage);
				RaisePropertyChanged(() => HasCurrentImage);

			}
		}

		public bool ShowVideo
		{
			get { return _showVideo; }
			set
			{
				_showVideo = value;
				RaisePropertyChanged(() => ShowVideo);
			}
		}

	    public bool AllowRotate
	    {
		    get { return _allowRotate; }
		    set
		    {
				_allowRotate = value;

			    RaisePropertyChanged(() => AllowRotate);
		    }
	    }

	    public bool AllowDelete
	    {
		    get { return _allowDelete; }
		    set
		    {
				_allowDelete = value;

			    RaisePropertyChanged(() => AllowDelete);
		    }
	    }

	    public bool AllowVideo
	    {
		    get { return _allowVideo; }
		    set
		    {
			    _allowVideo = value;

			    RaisePropertyChanged(() => AllowVideo);
		    }
	    }

		public async Task TakePictureCommand()
		{
			// Checks the attachment limit before the camera opens, so a full report never starts a
			// capture.
			if (CheckImageCountCommand())
			{
				await _photoService.TakePicture(OnPicture);
			}
		}

		public async Task ChoosePictureCommand()
		{
			if (CheckImageCountCommand())
			{
				await _photoService.ChoosePicture(OnPicture);
			}
		}

		public async Task TakeVideoCommand()
	    {
		    if (CheckVideoCountCommand())
		    {
			    // A null video from the callback leaves everything unchanged. Otherwise the new
			    // video takes slot 0, the images shift up by one, and index 0 is selected to show
			    // the video.
			    await _photoService.TakeVideo(video =>
			    {
					if (video != null)
					{
						Video = video;
						SelectedImageIndex = 0;
					}
			    });
		    }
	    }

	    public async Task ChooseVideoCommand()
	    {
		    if (CheckVideoCountCommand())
		    {
			    await _photoService.ChooseVideo(video =>
			    {
					if (video != null)
					{
						Video = video;
						SelectedImageIndex = 0;
					}
				});
		    }
	    }

        /// <summary>
        /// Appends the image, then rebuilds the list through SetImages so the Images setter stores
        /// it on the report and raises the change. The new item's combined index is Images.Count -
        /// 1 without a video and Images.Count with one; for example, a video plus two images gives
        /// index 2.
        /// </summary>
        public void AddPicture(byte[] image)
        {
			Images.Add(image);
			SetImages(Images);
			SelectedImageIndex = Images.Count - (Video == null ? 1 : 0);
        }

        private void OnPicture(Stream stream)
        {
            var ms = new MemoryStream();
            // Copies the stream from its current position to the end into a byte array, which
            // becomes the stored image.
            stream.CopyTo(ms);
            AddPicture(ms.ToArray());
        }

        private void SetImages(IList<byte[]> source)
        {
            // Builds a new list instance holding the same byte arrays, so Images gets a new
            // reference each time it is reassigned.
            var newImages = new List<byte[]>(source.Count());
            newImages.AddRange(source);
            Images = newImages;
        }

        public bool CheckImageCountCommand()
        {
            // Allows at most three items: two images alongside a video, or three images without
            // one. When full, the user is told by a message box and the method returns false.
            if (Video != null && Images.Count >= 2 || (Video == null && Images.Count >= 3))
            {
                _messenger.Publish(new MessageBoxMessage(this, Language_MaximumExceeded));
                return false;
            }

            return true;
        }

        public bool CheckVideoCountCommand()
        {
            // The image limit is checked first, so a full report shows the maximum-exceeded
            // message rather than the already-attached-video message.
            if (!CheckImageCountCommand())
            {
                return false;
            }
            if (Video != null)
            {
                _messenger.Publish(new MessageBoxMessage(this, Language_AlreadyAttachedVideo));
                return false;
            }

            return true;
        }

        public void RotatePictureCommand()
        {
            // There is nothing to rotate when no images exist or when the video slot is selected.
            if (!Images.Any() || (Video != null && SelectedImageIndex == 0)) return;
            // Maps the combined index to a position in Images; for example, with a video and index
            // 2 selected, Images[1] is rotated.
            var selectedIndex = SelectedImageIndex - (Video == null ? 0 : 1);
            var image = Images[selectedIndex];
            if (image != null)
            {
                // Replaces the array in place, then SetImages publishes the list again.
                Images[selectedIndex] = _imageRotator.Rotate(image);
                SetImages(Images);
            }
        }

        public void ClearPictureCommand()
        {
            if (Video != null && SelectedImageIndex == 0)
            {
                // Keeps the reference so it can still be passed to DeleteTempVideo after the
                // property is cleared.
                var currentVideo = Video;
                Video = null;
                _photoService.DeleteTempVideo(currentVideo);
            }
            else
            {
                if (!Images.Any()) return;
                // Same index mapping as in RotatePictureCommand; the video slot was already
                // handled by the branch above.
                var selectedIndex = SelectedImageIndex - (Video == null ? 0 : 1);
                Images.RemoveAt(selectedIndex);
                SetImages(Images);
            }

            // Keeps the selection inside the remaining items. Example: video plus one photo with
            // index 1 selected; after the photo is removed, the total is 1 and the index becomes
            // 0. With nothing left it is 0, as on a new report.
            if (SelectedImageIndex >= Images.Count + (Video == null ? 0 : 1))
            {
                SelectedImageIndex = Math.Max(0, Images.Count + (Video == null ? 0 : 1) - 1);
            }
        }

        public void NextPageCommand()
        {
	        // Forwards the parameters stored by Init to the details screen.
	        ShowViewModel<DetailsViewModel>(reportUpdateDetails);
        }

		public void ShowImageCommand()
		{
			// Either flags the video for display when slot 0 is selected, or copies the selected
			// image into CurrentImage. The count checks skip indexes past the end of Images; for
			// example, with a video and two images, index 2 maps to Images[1].
			if (Video != null)
			{
				if (SelectedImageIndex == 0)
				{
					ShowVideo = true;
					return;
				}

				if (Images.Count >= SelectedImageIndex)
				{
					CurrentImage = Images[SelectedImageIndex - 1];
				}
			}
			else if (Images.Count >= SelectedImageIndex + 1)
			{
				CurrentImage = Images[SelectedImageIndex];
			}
		}

    }
}
