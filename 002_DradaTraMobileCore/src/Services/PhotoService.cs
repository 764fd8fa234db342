/*
 * Gets photos and videos from the device camera or library, but only after the photo permission
 * check succeeds. Pictures are scaled to a maximum dimension, from configuration or 400 pixels by
 * default, at JPEG quality 95, and then handed to the caller's stream callback. Videos come from
 * the injected IVideoChooser, which this service also uses to delete temporary copies, read bytes
 * and check whether a video exists. When permission is denied, no callback is ever invoked.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Infrastructure;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.PictureChooser;

namespace DradaTra.Mobile.Core.Services
{
    public class PhotoService : IPhotoService
    {
        private const int MaxPixelDimension = 400;
        private const int DefaultJpegQuality = 95;
        private readonly IConfiguration _configuration;
        private readonly IPhotoHelper _photoHelper;
        private readonly IVideoChooser _videoChooser;

        public PhotoService(IConfiguration configuration, IPhotoHelper photoHelper, IVideoChooser videoChooser)
        {
            _configuration = configuration;
            _photoHelper = photoHelper;
            _videoChooser = videoChooser;
        }

        private int GetMaxPixelDimension()
        {
            // A configured MaxPixelDimension overrides the 400 pixel default; null falls back to
            // it.
            return _configuration.MaxPixelDimension ?? MaxPixelDimension;
        }

        public async Task TakePicture(Action<Stream> onPicture)
        {       
			// When permission is refused the method returns without calling onPicture. The empty
			// cancel action also means a cancelled capture never calls back.
			if (await _photoHelper.CheckPhotoPermissions())
				CreatePictureChooserTask()
					.TakePicture(GetMaxPixelDimension(), DefaultJpegQuality, onPicture, () => { });
        }

        public async Task ChoosePicture(Action<Stream> onPicture)
        {
            if (await _photoHelper.CheckPhotoPermissions())
				CreatePictureChooserTask().ChoosePictureFromLibrary(GetMaxPixelDimension(), DefaultJpegQuality, onPicture, () => {});
        }

        public async Task TakeVideo(Action<Video> onVideo)
        {
            if (await _photoHelper.CheckPhotoPermissions())
            {
                // Whatever the chooser returns is passed straight to onVideo without any check.
                var video = await _videoChooser.TakeVideo();
                onVideo(video);
            }
        }

        public async Task ChooseVideo(Action<Video> onVideo)
        {
            if (await _photoHelper.CheckPhotoPermissions())
            {
                var video = await _videoChooser.ChooseVideoFromLibrary();
                onVideo(video);
            }
        }

        public void DeleteTempVideo(Video video)
        {
            _videoChooser.DeleteTemp(video);   
        }

        public byte[] GetByteArray(Video video)
        {
           return _videoChooser.GetByteArray(video);
        }

        public bool VideoExists(Video video)
        {
            return _videoChooser.VideoExists(video);
        }

        private IMvxPictureChooserTask CreatePictureChooserTask()
        {
            // The picture chooser is resolved from the MvvmCross container on each call, not
            // injected through the constructor.
            return MvvmCross.Platform.Mvx.Resolve<IMvxPictureChooserTask>();
        }      
    }
}
