/*
 * Holds a startup-image flag, applies an image id to a report in progress, and resets the image.
 */
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.Services.Interfaces
{
    public interface IStartupImage
    {
        void SetInProgressImage(string imageId, IProgressReport report);

        bool HasStartUpImage { get; set; }

        void ResetStartUpImage();
    }
}
