/*
 * A startup image handler that records nothing: setting an in-progress image ignores both
 * arguments and clears HasStartUpImage, exactly as ResetStartUpImage does.
 */
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;

namespace DradaTra.Mobile.Core.Services
{
    public class DefaultStartupImageProcessor : IStartupImage
    {
        public void SetInProgressImage(string imageId, IProgressReport report)
        {
            HasStartUpImage = false;
        }

		public bool HasStartUpImage { get; set; }

        public void ResetStartUpImage()
        {
            HasStartUpImage = false;
        }
    }
}
