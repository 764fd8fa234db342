/*
 * Takes or chooses pictures and videos, handing each result to a callback instead of returning it:
 * pictures as streams, videos as Video objects.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IPhotoService
    {
        Task TakePicture(Action<Stream> onPicture);
        Task ChoosePicture(Action<Stream> onPicture);
        Task TakeVideo(Action<Video> onVideo);
        Task ChooseVideo(Action<Video> onVideo);
        /// <summary>
        /// Video helpers delete temporary files, read bytes and check existence.
        /// </summary>
        void DeleteTempVideo(Video video);
        byte[] GetByteArray(Video video);
        bool VideoExists(Video video);
    }
}
