/*
 * Gets a video from the library or camera, and for a video checks it exists, reads its bytes or
 * deletes its temporary copy.
 */
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Infrastructure
{
    public interface IVideoChooser
    {
        Task<Video> ChooseVideoFromLibrary();

        Task<Video> TakeVideo();

        void DeleteTemp(Video video);

        byte[] GetByteArray(Video video);

        bool VideoExists(Video video);
    }
}
